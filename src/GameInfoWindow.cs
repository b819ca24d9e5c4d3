using UnityEngine;

public class GameInfoWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
	}

	public override string PrefabName
	{
		get { return "GameInfoWindow"; }
	}
}

/// <summary>
/// Game information window opened from the options: shows the client version. Made from its prefab
/// under MenuContentsUI2's middle anchor on first use (as LicenseInfo); it closes through the shared
/// closer stack like the other menu panels.
/// </summary>
public class GameInfoWindow : GHSingleton<GameInfoWindow, GameInfoWindowAttribute>
{
	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	public void Init()
	{
		gameObject.SetActive(true);
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null && ServerMessage.instance != null)
			label.text = string.Format("{0} {1}", GetLoc.Get("_ClientVersion"), ServerMessage.instance.GetGameVersion());
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
