/*
 * Hides the intro background on Awake and polls each frame until BundleManager.instance exists,
 * then shows it.
 */
using UnityEngine;
using System.Collections;

public class IntroUI : MonoBehaviour 
{
	GameObject bgImage;

	void Awake()
	{
		bgImage = transform.Find("Camera/Anchor/Panel/BgImage").gameObject;
		bgImage.SetActive(false);
	}

	IEnumerator Start ()
	{
		while(BundleManager.instance == null)
		{
			yield return null;
		}
		bgImage.SetActive(true);
	}
}
