using UnityEngine;

/// <summary>
/// Game information window opened from the options: shows the client version.
/// </summary>
public class GameInfoWindow : MonoBehaviour
{
	public static GameInfoWindow instance;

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
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null && ServerMessage.instance != null)
			label.text = string.Format("{0} {1}", GetLoc.Get("_ClientVersion"), ServerMessage.instance.GetGameVersion());
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
