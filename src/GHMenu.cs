/*
 * Runs the in-stage pause menu. It freezes time, shows the stage's quest progress, number, name
 * and difficulty, and shows icons for the guardians taken in the stage. InitValue has to run
 * first: InitPrefab caches every child object by path and sets the flag that ShowMenu checks
 * before doing anything. ShowMenu saves the selected player's look and action locks and HideMenu
 * puts them back. Both check UIManager's current menu type, so the menu opens only when no menu is
 * current and closes only when Menu is current. Party raid, infinite war and boss raid modes hand
 * the pause screen to their own UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GHMenu : MonoBehaviour
{
	/// <summary>
	/// Set by InitInstance. OnDestroy clears it only when it still points at this object, so a
	/// newer instance is not wiped.
	/// </summary>
	public static GHMenu instance;

	public GameObject[] debugButtons;
	public bool hideDebugButton;

	// 메뉴에 관련된 것들
	private GameObject mainMenu;
	/// <summary>
	/// True while ShowMenu has paused the game. ToggleVisible uses it to choose between hiding and
	/// showing.
	/// </summary>
	private bool pauseEnabled;

	// 스테이지 퀘스트에 관한 정보
	private GameObject stageQuest;
	private QuestInfoUI[] questInfoUI;
	private UILabel allClearCount;
	private UITexture allClearCrystalIcon;

	// 스테이지에 관한 정보
	private TextMesh stageIndex;
	private TextMesh stageName;
	private TextMesh stageDifficulty;

	private Transform MenuBtns;	// 버튼들 전체 위치를 움직이기 위해서
	/// <summary>
	/// Its local position is the stage layout for MenuBtns. WindowDungeon and Event stages move the
	/// buttons to the origin instead.
	/// </summary>
	private Transform MenuBtnsNormalPos;

	/// <summary>
	/// Makes InitPrefab run only once. ShowMenu does nothing while this is still false.
	/// </summary>
	bool isSettingPrefabs = false;

	/// <summary>
	/// Taken from the selected player when the menu opens and written back in HideMenu.
	/// </summary>
	private GHMouseMove.LookAtType keepLookAtLockState;
	private bool keepActionLockState;

	/// <summary>
	/// ShowMenu returns at once while this is false.
	/// </summary>
	private bool canStageMenu = true;

	// guardians
	private GameObject takeStageGuardiansParent;
	private GameObject takeStageGuardianIcon;
	private TextMesh takeStageGuardiansCount;
	/// <summary>
	/// Sized from the static maxTakeStageGuardianNumber. Static initializers run before any
	/// instance exists, so this always has five slots even though the constant is declared below.
	/// </summary>
	private GameObject[] takeStageGuardianIcons = new GameObject[maxTakeStageGuardianNumber];
	private GameObject textTakeMonster;
	public static readonly int maxTakeStageGuardianNumber = 5;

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

	public void InitValue()
	{
		// 다른 씬에서의 GHMenu의 설정을 위한 부분
		InitPrefab();

		StagePropertie.RegisteUnload(this, false, HideMenu);

		// The menu starts hidden until ShowMenu turns it on.
		mainMenu.SetActive(false);
	}

	void InitPrefab()
	{
		if (isSettingPrefabs) { return; }
		
		foreach (GameObject button in debugButtons)
		{
			if (button)
			{
				button.SetActive(!hideDebugButton);
			}
		}

		stageQuest = transform.FindChild("UI/StageQuest").gameObject;
		stageQuest.SetActive(false);

		// quest..
		questInfoUI = new QuestInfoUI[3];
		// Three quest rows, bound to the children ClearCondition1 to ClearCondition3 (index i +
		// 1).
		for (int i = 0; i < 3; ++i)
		{
			questInfoUI[i] = new QuestInfoUI();

			Transform questForm = transform.FindChild(string.Format("UI/StageQuest/StageQuest/ClearCondition{0}", i + 1));

			questInfoUI[i].title = questForm.FindChild("ClearCondition").GetComponent<TextMesh>();
			questInfoUI[i].titeMaterial = questForm.FindChild("ClearCondition").GetComponent<MaterialConfig>();
			questInfoUI[i].starIcon = questForm.FindChild("completeIcon").GetComponent<UISprite>();
			questInfoUI[i].rewardType = questForm.FindChild("RewardIcon").GetComponent<UITexture>();
			questInfoUI[i].staticText = questForm.FindChild("StaticText").gameObject;
			questInfoUI[i].rewardedIcon = questForm.FindChild("RewardGet").gameObject;
			questInfoUI[i].rewardCount = questForm.FindChild("RewardCount").GetComponent<UILabel>();
		}
		
		allClearCount = transform.FindChild("UI/StageQuest/StageQuest/AllClearCount").GetComponent<UILabel>();
		allClearCrystalIcon = transform.FindChild("UI/StageQuest/StageQuest/AllClearCrystal").GetComponent<UITexture>();

		// 스테이지 정보
		stageIndex = transform.FindChild("UI/StageQuest/StageIndex").GetComponent<TextMesh>();
		stageName = transform.FindChild("UI/StageQuest/StageName").GetComponent<TextMesh>();
		stageDifficulty = transform.FindChild("UI/StageQuest/StageDifficulty").GetComponent<TextMesh>();

		allClearCrystalIcon.shader = StagePropertie.AlphaTest;

		mainMenu = transform.Find("UI").gameObject;
		MenuBtns = transform.FindChild("UI/MenuBtns");
		MenuBtnsNormalPos = transform.FindChild("UI/MenuBtnsNormalPos");

		SettingTakeGuardianIconPrefab();

		isSettingPrefabs = true;
	}

	public void DebugButtonToggle()
	{
		hideDebugButton = !hideDebugButton;
		foreach (GameObject button in debugButtons)
		{
			if (button)
			{
				button.SetActive(!hideDebugButton);
			}
		}
	}

	//모드타입이 상점인지 확인용 변수
	private bool shopUIOpen;
	public bool ShopUIOpen { get { return shopUIOpen; } }
	/// <summary>
	/// Only toggles GHGlobal's debug info visibility. Nothing here changes the screen mode.
	/// </summary>
	public void ToggleFullscreen()
	{
		GHGlobal.instance.ToggleVisibleDebugInfo();
	}

	/// <summary>
	/// Closing re-enables character switching and the controller. Opening passes true, so the stage
	/// name and quest rows are revealed after a delay. The SetCurrentMenu call after ShowMenu
	/// leaves the current menu as Menu even if ShowMenu returned early, so a later HideMenu can
	/// still run.
	/// </summary>
	public void ToggleVisible()
	{
		if (pauseEnabled)
		{
			HideMenu();
			CharacterSlotManager.enableChange = true;
			ShowController();
		}
		else
		{
			ShowMenu(true);
			CharacterSlotManager.enableChange = false;
			UIManager.instance.SetCurrentMenu(UIManager.MenuType.Menu);
			HideController();
		}
	}

	public void HideController()
	{
		HUDController.instance.Hide();
	}

	public void ShowController()
	{
		HUDController.SetSelectCharacterButton();
	}

	public void HideMenu()
	{
		if (UIManager.instance.GetCurrentMenu() != UIManager.MenuType.Menu) // open menu가 설정된 후에만 초기화 할 수 있습니다
		{
			return;
		}

		pauseEnabled = false;
		UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
		// Undoes the pause that ShowMenu applied to time and audio.
		GHGlobal.TimeScale = 1;
		AudioListener.pause = false;
		mainMenu.SetActive(false);

		// The saved locks are restored only when a player is selected.
		if (Player.SelectPlayer)
		{
			Player.SelectPlayer.moveControll.LockLookAt = keepLookAtLockState;
			Player.SelectPlayer.LockAction = keepActionLockState;
		}

		if (ReviveUI.Instante != null && ReviveUI.Instante.gameObject.activeInHierarchy)
		{
			ReviveUI.Instante.RefreshInfo();
		}
	}

	public bool Get_isLiveShowMenu()
	{
		return mainMenu.activeInHierarchy;
	}

	/// <summary>
	/// StageRaid and StageRaidBoss open the give-up dialog instead of the pause menu. Every other
	/// mode shows the menu without the delayed reveal.
	/// </summary>
	public void ShowMenu()
	{
		var gameMode = StagePropertie.GameMode;

		if (gameMode == GHGlobal.GameMode.StageRaid || gameMode == GHGlobal.GameMode.StageRaidBoss)
		{
			PartyPlayGiveUpUI.instance.OpenUI();
		}
		else
		{
			ShowMenu(false);
		}
	}

	/// <summary>
	/// The guards are checked in order: a live result screen, InitPrefab not yet run, canStageMenu,
	/// another menu already current, and an open chat. After that, Menu is claimed before the mode
	/// branches, so InfiniteWar and BossRaid leave Menu current without touching pauseEnabled or
	/// the time scale here.
	/// </summary>
	void ShowMenu(bool isStageMenuOn = false)
	{
		bool liveStageResultUI = StageResultUI.instance != null && StageResultUI.instance.gameObject.activeInHierarchy && StageResultUI.instance.IsLiveStageReustUI;

		if (liveStageResultUI)
		{
			return;
		}

		if (!isSettingPrefabs) { return; }

		if (canStageMenu == false) { return; }

		if (UIManager.instance.GetCurrentMenu() != UIManager.MenuType.None)
		{
			return;
		}

		if (GHGlobal.instance.IsLiveChattingUI)
		{
			return;
		}

		UIManager.instance.SetCurrentMenu(UIManager.MenuType.Menu);

		if (Player.SelectPlayer)
		{
			keepLookAtLockState = Player.SelectPlayer.moveControll.LockLookAt;
			keepActionLockState = Player.SelectPlayer.LockAction;
		}

		// menu info
		// 무한 대전의 경우 따로 설정
		if (StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar)
		{
			InfiniteMatchPause.instance.Init();
			return;
		}

		// 보스 레이드의 경우 예외 처리
		if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.LogWarning("보스 레이드 멈췄을때 보여줄 정보를 초기화 한다");
			}

			RaidPauseUI.instance.Init();
			return;
		}

		if(StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
		{
			MenuBtns.localPosition = new Vector3(0f, 0f, 0f);
			stageQuest.SetActive(false);
			takeStageGuardiansParent.SetActive(false);
			stageIndex.text = string.Empty;

			pauseEnabled = true;
			GHGlobal.TimeScale = 0;
			mainMenu.SetActive(true);

			return;
		}

		// Event dungeons get the same stripped layout as WindowDungeon: buttons at the origin, and
		// no quests, guardians or stage index.
		var dungeonType = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID].DungeonType;
		if(dungeonType == Server.DungeonType.Event)
		{
			MenuBtns.localPosition = new Vector3(0f, 0f, 0f);
			stageQuest.SetActive(false);
			takeStageGuardiansParent.SetActive(false);
			stageIndex.text = string.Empty;

			pauseEnabled = true;
			GHGlobal.TimeScale = 0;
			mainMenu.SetActive(true);

			return;
		}

		// 원래 스테이지 메뉴로 돌려놓음
		MenuBtns.localPosition = MenuBtnsNormalPos.localPosition;
		stageIndex.text = string.Empty;

		pauseEnabled = true;
		GHGlobal.TimeScale = 0;
		mainMenu.SetActive(true);

		// While the tutorial step index is 2300 or lower, the home button's collider is disabled
		// and the button is drawn in inactive colors.
		if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index <= 2300)
		{
			transform.Find("UI/MenuBtns/HomeButton").GetComponent<Collider>().enabled = false;
			transform.Find("UI/MenuBtns/HomeButton/Background").GetComponent<UISlicedSprite>().color = UIColor.tr20;
			MaterialConfig mc = transform.Find("UI/MenuBtns/HomeButton/New Text").GetComponent<MaterialConfig>();
			mc.ChangeFontColor(UIColor.inactiveBtnText);
		}

		// 1. 스테이지 퀘스트 설정
		stageQuest.SetActive(true);

		GlobalData.DungeonAttribute stageInfo = GlobalData.instance.dungeonAttributeMap[GHStage.instance.stageID];
		Client.ClassAttribute classInfo = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
		// The clear flags are read from the hard, elite or normal table of the start character's
		// class, indexed by stage number. Any other dungeon type falls back to the normal table.
		byte clearState;
		if (stageInfo.DungeonType == Server.DungeonType.StageHard || stageInfo.DungeonType == Server.DungeonType.PremiumHard)
		{
			clearState = classInfo.hardStageQuestInfo[stageInfo.Stagenumber];
		}
		else if (stageInfo.DungeonType == Server.DungeonType.StageElite)
		{
			clearState = classInfo.eliteStageQuestInfo[stageInfo.Stagenumber];
		}
		else
		{
			clearState = classInfo.stageQuestInfo[stageInfo.Stagenumber];
		}
		bool[] questState = new bool[3];
		// Bits 1, 2 and 4 map to quests 0, 1 and 2. For example, clearState 5 marks the first and
		// third quests as cleared and the second as not cleared.
		questState[0] = ByteFlags.IsSet(clearState, 1);
		questState[1] = ByteFlags.IsSet(clearState, 2);
		questState[2] = ByteFlags.IsSet(clearState, 4);

		// Assumes at most three quests, because questInfoUI and questState have only three
		// entries.
		for (int i = 0; i < stageInfo.questInfos.Count; ++i)
		{
			StartCoroutine(questInfoUI[i].Init(questState[i] ? QuestInfoUI.QuestStateType.AlreadyClear : QuestInfoUI.QuestStateType.NotClear, stageInfo.questInfos[i], isStageMenuOn));

		}


		// 2. 스테이지 정보
		switch (stageInfo.DungeonType)
		{
			case Server.DungeonType.StageNormal:
			case Server.DungeonType.StageHard:
			case Server.DungeonType.StageElite:
			case Server.DungeonType.SecondContinentNormal:
			case Server.DungeonType.SecondContinentHard:
			case Server.DungeonType.SecondContinentElite:
			{
				// Remaps the raw stage number before display. For example, 85 becomes 55 and shows
				// as 56, 45 becomes 25 and shows as 26, and 10 shows as 11.
				int number = stageInfo.Stagenumber;
				if (number >= 80)
				{
					number -= 30;
				}
				else if (number >= 40)
				{
					number -= 20;
				}
				stageIndex.text = string.Format(GetLoc.Get("_Stage"), number + 1, GetLoc.Get("스테이지"));
				break;
			}
		}

		allClearCount.text = stageInfo.AllClearCrystal.ToString();

		// With the delayed reveal, the name is set later by isVisbleOn instead.
		if (isStageMenuOn == false)
		{
			stageName.text = string.Format("{0}", GetLoc.Get(stageInfo.DungeonName));
		}

		// dungeonType was looked up by StagePropertie.StageID, while stageInfo above uses
		// GHStage.instance.stageID.
		switch (dungeonType)
		{
			case Server.DungeonType.StageHard:
			case Server.DungeonType.PremiumHard:
			case Server.DungeonType.SecondContinentHard:
				stageDifficulty.text = string.Format("<color=#ff7200>(Hard)</color>");
				break;

			case Server.DungeonType.StageNormal:
			case Server.DungeonType.PremiumNormal:
			case Server.DungeonType.SecondContinentNormal:
				stageDifficulty.text = string.Format("<color=#76df19>(Normal)</color>");
				break;

			case Server.DungeonType.StageElite:
			case Server.DungeonType.SecondContinentElite:
				stageDifficulty.text = string.Format("<color=#76df19>(Elite)</color>");
				break;

			default:
				stageDifficulty.text = string.Empty;
				break;
		}


		if (isStageMenuOn)
		{
			StartCoroutine(isVisbleOn());
		}

		ShowTakeStageGuardiansIcon();
	}

	/// <summary>
	/// Waits one second of real time. realtimeSinceStartup keeps advancing while ShowMenu holds the
	/// time scale at 0. After the wait it sets the stage name and shows each quest row.
	/// </summary>
	IEnumerator isVisbleOn()
	{
		float revealTime = Time.realtimeSinceStartup + 1f;
		while (Time.realtimeSinceStartup < revealTime)
		{
			yield return null;
		}

		GlobalData.DungeonAttribute stageInfo = GlobalData.instance.dungeonAttributeMap[GHStage.instance.stageID];
		stageName.text = string.Format("{0}", GetLoc.Get(stageInfo.DungeonName));
		
		for (int i = 0; i < stageInfo.questInfos.Count; ++i)
		{
			questInfoUI[i].VisibleOn();
		}
	}

	/// <summary>
	/// Reloads the currently loaded level by name, then unpauses time and audio. An error is logged
	/// on every call.
	/// </summary>
	public void Restart()
	{
		GHGlobal.LoadNextScene(Application.loadedLevelName);
		Debug.LogError("::LoadNextScene은 사용되지 않습니다. SceneLoader.LoadScene()을 사용해 주세요", transform);
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("Restart :: Time.timeScale = 1");
		}
		GHGlobal.TimeScale = 1;
		AudioListener.pause = false;
	}

	public void Resume()
	{
		HideMenu();
	}
	
	/// <summary>
	/// Moves from the pause menu to the options screen, but only while Menu is the current menu.
	/// </summary>
	void MessageShowOption()
	{
		if (UIManager.instance.GetCurrentMenu() != UIManager.MenuType.Menu)
		{
			return;
		}

		UIManager.instance.SetCurrentMenu(UIManager.MenuType.Option);
		StageOption.instance.Init();
	}


	void SettingTakeGuardianIconPrefab()
	{
		takeStageGuardiansParent = transform.FindChild("UI/TakeStageGuardiansParent").gameObject;
		takeStageGuardianIcon = transform.FindChild("UI/TakeStageGuardiansParent/TakeStageGuardianIcon").gameObject;
		takeStageGuardiansCount = transform.FindChild("UI/TakeStageGuardiansParent/TakeStageGuardiansCount").GetComponent<TextMesh>();
		textTakeMonster = transform.FindChild("UI/TakeStageGuardiansParent/TextTakeMonster").gameObject;
	}

	/// <summary>
	/// Lays out the five guardian slots. Taken guardians are listed first and empty slots keep ID
	/// 0.
	/// </summary>
	void ShowTakeStageGuardiansIcon()
	{
		int count = 0;
		int[] guardian = new int[maxTakeStageGuardianNumber];
		takeStageGuardiansParent.SetActive( true );
		textTakeMonster.SetActive(false);

		// Each entry is a guardian ID with a count, and the IDs are expanded into the array. For
		// example, {7:2, 9:1} gives [7, 7, 9, 0, 0] and count 3. More than five in total would
		// overrun the array.
		foreach (KeyValuePair<int, int> g in GHStage.instance.getGuardianID)
		{
			for (int i = 0; i < g.Value; ++i)
			{
				guardian[count] = g.Key;
				++count;
			}
		}

		takeStageGuardiansCount.text = string.Format("({0}/{1})", count, maxTakeStageGuardianNumber);

		float keepPositionForCount = 0f;
		// The offset shifts the row of 96-unit-spaced icons by count. For example, count 3 gives
		// -94, which places icons at -94, 2, 98, 194 and 290 relative to the template. Count 0
		// instead shows the "no monster" text.
		switch (count)
		{
			case 0:
				textTakeMonster.SetActive(true);
				break;
			case 1:
				keepPositionForCount = 0f;
				break;
			case 2:
				keepPositionForCount = -44f;
				break;
			case 3:
				keepPositionForCount = -(44 * 2f + 6f);
				break;
			case 4:
				keepPositionForCount = -(44 * 3f + 6 * 2f);
				break;
			case 5:
				keepPositionForCount = -(44 * 4f + 6 * 3f);
				break;
			default:
				keepPositionForCount = 0f;
				break;
		}

		// All five slots are always positioned and activated, whatever the count. Icons are
		// created once from the template and reused each time the menu opens.
		for (int i = 0; i < maxTakeStageGuardianNumber; ++i)
		{
			// find icon or create..
			if (takeStageGuardianIcons[i] == null)
			{
				takeStageGuardianIcons[i] = (GameObject)TG.Instantiate(takeStageGuardianIcon);
			}

			// set texture
			if (guardian[i] != 0)
			{
				int monsterNumber = GlobalData.GetMonsterAttributeByGuardianID(guardian[i]).Id;
				UITexture iconTexture;
				if (takeStageGuardianIcons[i].GetComponent<UITexture>() != null)
				{
					iconTexture = takeStageGuardianIcons[i].GetComponent<UITexture>();
				}
				else
				{
					iconTexture = takeStageGuardianIcons[i].AddComponent<UITexture>();
				}

				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(iconTexture, GlobalData.instance.monsterAttributeMap[monsterNumber].IconIndex, StagePropertie.UnlitTransparent, false));
			}

			takeStageGuardianIcons[i].transform.parent = takeStageGuardianIcon.transform.parent;
			Vector3 newPos = takeStageGuardianIcon.transform.localPosition + new Vector3(keepPositionForCount + i * 96, 0, 0);
			takeStageGuardianIcons[i].transform.localPosition = newPos;
			// The scale is set to 88 on every opening, whatever the template's own scale is.
			takeStageGuardianIcons[i].transform.localScale = new Vector3(88, 88, 1);
			takeStageGuardianIcons[i].SetActive(true);
		}
	}
}
