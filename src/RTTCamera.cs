using UnityEngine;

/// <summary>
/// The render-to-texture camera that draws 3D models into the menu UI; hidden while a window
/// covers them.
/// </summary>
public class RTTCamera : MonoBehaviour
{
	private static RTTCamera instance;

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

	public static void Show(bool show)
	{
		if (instance != null)
		{
			instance.gameObject.SetActive(show);
		}
	}
}
