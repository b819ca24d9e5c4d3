using UnityEngine;

/// <summary>
/// The reconnect window of the server UI (ServerUI/.../ReConnectWindow). ServerMessage shows and
/// hides it; while it is showing, back means retry.
/// </summary>
public class ReConnectWindow : MonoBehaviour
{
	public static ReConnectWindow instance;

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
}
