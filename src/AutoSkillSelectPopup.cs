using UnityEngine;

/// <summary>
/// Popup choosing which skills run automatically (none, hunter, guardian or all). Opened from
/// the option window for one game mode, or from a stage pause window; the choice goes back to
/// the window that opened it, which shows and stores it.
/// </summary>
public class AutoSkillSelectPopup : GHSingleton<AutoSkillSelectPopup, AutoSkillSelectPopupAttribute>
{
	public enum SelectAutoMode
	{
		None,
		Hunter,
		Guardian,
		All,
	}

	private bool fromOption;
	private SelectAutoMode currentMode;
	private GHGlobal.GameMode gameMode;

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

	/// <summary>
	/// Opened from a stage pause window.
	/// </summary>
	public void Init(StageOption.SelectAutoMode _selectAutoMode)
	{
		fromOption = false;
		currentMode = (SelectAutoMode)_selectAutoMode;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Opened from the option window, for the mode tab selected there.
	/// </summary>
	public void Init(SelectAutoMode _selectAutoMode, GHGlobal.GameMode _gameMode)
	{
		fromOption = true;
		currentMode = _selectAutoMode;
		gameMode = _gameMode;
		gameObject.SetActive(true);
	}

	void MessageSelectNone()
	{
		Select(SelectAutoMode.None);
	}

	void MessageSelectHunter()
	{
		Select(SelectAutoMode.Hunter);
	}

	void MessageSelectGuardian()
	{
		Select(SelectAutoMode.Guardian);
	}

	void MessageSelectAll()
	{
		Select(SelectAutoMode.All);
	}

	void Select(SelectAutoMode mode)
	{
		currentMode = mode;
		if (fromOption)
		{
			NewOptionGV.instance.SelectSkill(mode);
		}
		else
		{
			StageOption.SelectAutoMode stageMode = (StageOption.SelectAutoMode)mode;
			if (InfiniteMatchPause.instance != null && InfiniteMatchPause.instance.gameObject.activeInHierarchy)
				InfiniteMatchPause.instance.SelectSkill(stageMode);
			else if (RaidPauseUI.instance != null && RaidPauseUI.instance.gameObject.activeInHierarchy)
				RaidPauseUI.instance.SelectSkill(stageMode);
			else if (WindowDungeonPause.instance != null && WindowDungeonPause.instance.gameObject.activeInHierarchy)
				WindowDungeonPause.instance.SelectSkill(stageMode);
			else if (StageOption.instance != null)
				StageOption.instance.SelectSkill(stageMode);
		}
		MessageClose();
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
