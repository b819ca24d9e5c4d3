/*
 * Shows a level-up effect: the shared instance hides itself on Awake, and TurnOn shows it, fades
 * two wing children to opaque white, then hides it and its root after five seconds. The on flag
 * re-hides it if enabled any other way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpEffect : MonoBehaviour
{
	public GameObject animatObject1;
	public GameObject animatObject2;
	private UITexture textLevelup;
	public static LevelUpEffect instance;
	private bool on = false;
	public float appearTime = 0.5f;
	public float hideTime = 0.5f;
	private float m_ShowTime = 5.0f;

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}	

	void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
		textLevelup = this.transform.FindChild("levelUp").GetComponent<UITexture>();
		textLevelup.shader = StagePropertie.AlphaTest;
	}

	void OnEnable()
	{
		// on is true only from TurnOn until Disable finishes.
		if(!on)
		{
			gameObject.SetActive(false);
		}
	}

	public void TurnOn()
	{
		on = true;
		// Activation must come before StartCoroutine, which cannot run on an inactive object.
		gameObject.SetActive(true);
		animatObject1 = transform.FindChild("wing").gameObject;
		animatObject2 = transform.FindChild("wingL").gameObject;
		TweenColor.Begin(animatObject1,appearTime,new Color (1f,1f,1f,1f));
		TweenColor.Begin(animatObject2,appearTime,new Color (1f,1f,1f,1f));
		StartCoroutine(Disable());

	}

	IEnumerator Disable()
	{
		yield return new WaitForSeconds (m_ShowTime);
		on = false;
		gameObject.SetActive(false);

		// Hides the whole hierarchy from its root.
		this.transform.root.gameObject.SetActive(false);
	}

}
