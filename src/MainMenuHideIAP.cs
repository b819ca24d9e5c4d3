using UnityEngine;

/// <summary>
/// The collapsible package (IAP) menu of the main menu. It is registered by the menu contents
/// UI (InitInstance); the event icons count themselves in while they are shown, and the menu
/// toggles open and closed.
/// </summary>
public class MainMenuHideIAP : MonoBehaviour
{
	public static MainMenuHideIAP instance;

	public static bool IsInitInstance
	{
		get { return instance != null; }
	}

	public int iconCount;

	public void InitInstance()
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

	/// <summary>
	/// Opens the menu, or closes it when it is open.
	/// </summary>
	public void Init()
	{
		if (gameObject.activeSelf)
		{
			MessageClose();
			return;
		}
		gameObject.SetActive(true);
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
	}

	public void PlusIconCount()
	{
		iconCount++;
	}

	public void ClearIconCount()
	{
		iconCount = 0;
	}
}
