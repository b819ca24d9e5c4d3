using UnityEngine;

/// <summary>
/// Root of the menu scene's UI ("MenuUI"); the confirm UI and the anchors hang under it. It is
/// destroyed when the menu scene is left.
/// </summary>
public class MenuUI : MonoBehaviour
{
	public static MenuUI instance;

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
