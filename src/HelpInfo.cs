using UnityEngine;

/// <summary>
/// Help window of the top menu, opened from the guardian menu, the raid info, evolution or
/// awakening. Each tab shows the help entries (SubCategoryInfo) that list the tab's Title;
/// closing goes back to the menu the help was opened from.
/// </summary>
public class HelpInfo : GHSingleton<HelpInfo, HelpInfoAttribute>
{
	public enum FromMenu
	{
		Guardian,
		Raid,
		Evolution,
		Awake,
	}

	public enum Title
	{
		Train,
		Raid,
		Evolution,
		Awake,
	}

	public FromMenu FromMenuM;

	private SubCategoryInfo[] subCategoryInfos;

	void OnEnable()
	{
		// The top bar hides its back button in help mode, so the back key closes the help through
		// the closer stack, as its close button does; OnDisable removes the entry by instance id.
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
		if (subCategoryInfos == null)
		{
			subCategoryInfos = GetComponentsInChildren<SubCategoryInfo>(true);
		}
		gameObject.SetActive(true);
	}

	public void MessageTabHelpInfoTrain()
	{
		ShowTab(Title.Train);
	}

	public void MessageTabHelpInfoRaid()
	{
		ShowTab(Title.Raid);
	}

	public void MessageTabHelpInfoEvolution()
	{
		ShowTab(Title.Evolution);
	}

	public void MessageTabHelpInfoAwake()
	{
		ShowTab(Title.Awake);
	}

	void ShowTab(Title title)
	{
		Init();
		foreach (SubCategoryInfo info in subCategoryInfos)
		{
			if (info == null)
				continue;
			bool show = info.SubCategorysType != null && System.Array.IndexOf(info.SubCategorysType, title) >= 0;
			info.gameObject.SetActive(show);
		}
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
		if (MenuBtnTopUI.instance == null)
			return;

		if (FromMenuM == FromMenu.Raid)
			MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.BossRaidInfo);
		else
			MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
	}
}
