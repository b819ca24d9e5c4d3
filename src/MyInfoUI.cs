/*
 * Shows the local player's rating and profile icon once login data is ready. It releases the icon
 * texture when destroyed and opens the profile screen on click.
 */
using System.Collections;
using UnityEngine;

public class MyInfoUI : MonoBehaviour
{
	public TextMesh nickname;

	public UILabel ratingPoint;

	public UITexture profileIcon;

	private void OnDestroy()
	{
		GHGlobal.Release(profileIcon);
	}

	private IEnumerator Start()
	{
		// Polls every frame because the global instance and its login data can arrive after this
		// component starts.
		while (GHGlobal.instance == null || !GHGlobal.instance.initLoginData)
		{
			yield return null;
		}
		GHGlobal instance = GHGlobal.instance;
		ratingPoint.text = instance.userInfo.mAPoint.ToString();
		yield return StartCoroutine(GHGlobal.DownLoadProfileIcon(GHGlobal.UserUID, profileIcon));
	}

	private void OnClick()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("OnClick");
		}
		HSPUiUri uiUri = HSPUgalleLix.GetUiUri("profile.myprofile");
		if (uiUri != null)
		{
			HSPUiLauncher.GetInstance().Launch(uiUri);
		}
	}
}
