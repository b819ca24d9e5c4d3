using UnityEngine;

/// <summary>
/// Asks, on the title screen, before the bundle download starts. Agreeing lets the title scene
/// go on with the download (TitleScene.isReadyDownloading).
/// </summary>
public class ReadyToDownload : MonoBehaviour
{
	public static ReadyToDownload instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void Init()
	{
		gameObject.SetActive(true);
	}

	void MessageAgree()
	{
		gameObject.SetActive(false);
		if (TitleScene.instance != null)
		{
			TitleScene.instance.isReadyDownloading = true;
		}
	}
}
