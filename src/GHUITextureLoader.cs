using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the icon named textureName into the UITexture of its object when the object is
/// enabled. Code that puts its own texture on the UITexture sets isActive to false first, so a
/// load still running does not overwrite it.
/// </summary>
public class GHUITextureLoader : MonoBehaviour
{
	public string textureName;
	public bool isActive = true;

	void OnEnable()
	{
		if (isActive && !string.IsNullOrEmpty(textureName))
			StartCoroutine(LoadCo());
	}

	IEnumerator LoadCo()
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(textureName));
		if (!isActive)
			yield break;

		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture != null)
			uiTexture.mainTexture = TG.GetIcon(textureName);
	}
}
