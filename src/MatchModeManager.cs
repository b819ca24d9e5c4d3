/*
 * Runs one guardian-versus-guardian match for the monster arena, crusader and guild war modes, and
 * also handles the camera's touch pan and pinch zoom during the fight. Start waits for bundles or
 * login data and for the stage to start, then looks up the UI it needs. MessageStageStart asks the
 * server to enter the arena, and its callback charges stamina or a crystal before starting
 * StageStartCo, which calls StageStart. StageStart runs the branch for the current mode: it spawns
 * the enemy team into enemyGuardianIcons and enemyGuardians, fills the ally icons, loads the ally
 * guardians into myGuardians, and starts FightTimeCal. FightTimeCal ticks once a second, reads
 * both guardian lists, and decides or reports the result when time runs out or the enemy team is
 * wiped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchModeManager : MonoBehaviour
{
    /// <summary>
    /// These values are saved as ints under the PlayerPrefs key "AutoControllMode" and cast back in
    /// SettingPrefabs, so the numbers must stay stable. A missing key reads as 0, which is Auto.
    /// </summary>
    public enum CameraPanModeType
    {
        Auto = 0,
        ManualPan = 1,
    }
    /// <summary>
    /// The countdown length in seconds. FightTimeCal starts both fightTime and showMaxPlayTime from
    /// this value and ticks once per one-second wait.
    /// </summary>
    public const int MaxPlayTime = 150;
    private const int LogTimeUnit = 10;
    /// <summary>
    /// After any two-finger frame, single-finger panning is blocked for this many real-time seconds
    /// through nextEnableClickTime. Lifting one finger of a pinch therefore does not jerk the
    /// camera.
    /// </summary>
    private const float DoubleClickTime = 0.3f;

    /// <summary>
    /// Set in Awake. OnDestroy clears it only while it still points to this component. The static
    /// CameraPanMode property reads and writes through it.
    /// </summary>
    public static MatchModeManager instance = null;

    /// <summary>
    /// Finger spacing in screen pixels on the previous pinch frame. Its difference from the current
    /// spacing gives that frame's zoom step.
    /// </summary>
    private float lastZoomDistance = 0f;

    /// <summary>
    /// Clamped to [zoomMinValue, zoomMaxValue] and multiplied by zoomScale along the camera's
    /// forward axis. With the defaults -100, 50 and 0.1, the camera moves between 10 units back and
    /// 5 units forward from its pan position.
    /// </summary>
    public float currentZoomDistance = 0f;
    public float zoomMinValue = -100f;
    public float zoomMaxValue = 50f;
    public float zoomScale = 0.1f;
    /// <summary>
    /// Captured once in SettingPrefabs. Both pan and zoom rebuild the camera position as
    /// originalPosition + currentMovePos + forward * currentZoomDistance * zoomScale, rather than
    /// nudging the current position.
    /// </summary>
    public Vector3 originalPosition = Vector3.zero;
    public Vector3 currentMovePos = Vector3.zero;

    public bool isMatchClear = false;
    private bool isFindNextMatch = false;

    /// <summary>
    /// Pan clamps: x stays in [minX, maxX]. For z, minZ is used as the upper bound and maxZ as the
    /// lower one, so with the defaults z stays in [-20, 5].
    /// </summary>
    public float minX = -13;
    public float maxX = 11;
    public float maxZ = -20;
    public float minZ = 5;

    /// <summary>
    /// Assigned in Start only when GHGlobal.instance exists. OnDestroy, MessageStageStart, the load
    /// coroutines and the regen methods read it without checking.
    /// </summary>
    private GHGlobal gHGlobal;
    public MatchModeMonsterSpawner[] normalAndEliteSpawners;
    public MatchModeMonsterSpawner[] bossSpawners;

    public float regenRandomRadius = 5f;
    public List<RandomRegenOrderMonster> regenOnBossHpGuardianList;

    public int limitBossRegenTime = 60;
    public float bossAppearRatio = 0.5f;

    /// <summary>
    /// FightTimeCal ends quietly when gameState becomes BossDie. Otherwise it sets TimeOver once
    /// its loop finishes.
    /// </summary>
    public enum GameState
    {
        None = 0,
        BossLive = 1,
        BossDie = 2,
        GemTowerBroken = 3,
        TimeOver = 4
    }

    public GameState gameState = GameState.BossLive;

    [SerializeField] public int killMonsterCount = 0;
    public int allMaonsterCount = 0;

    public int takeGem = 0;

    public int attackerMonsterAp2 = 0;

    public float maxAttackedDamageDefendeOnHPMultiply;

    public float enemyBossGuardianHPRate = 0;

    public int sumEnarnedMoneyByPickupGem = 0;

    /// <summary>
    /// Remaining seconds shown on screen, computed as showMaxPlayTime - playTime. It is not
    /// recomputed while the arena result popup is open, so the loop keeps running on the last
    /// value.
    /// </summary>
    private int fightTime = 0;
    /// <summary>
    /// Whole seconds elapsed, raised by one after each one-second wait in FightTimeCal.
    /// </summary>
    public int playTime = 0;

    /// <summary>
    /// The five enemy icon slots Monster1 to Monster5 under MatchDefenderMosnter. The StartRegen
    /// methods look them up and fill them, and at most five enemy guardians can have an icon.
    /// </summary>
    private MatchAttackMonster[] enemyGuardianIcons = new MatchAttackMonster[5];

    /// <summary>
    /// Set by StopTimer to the seconds since matchStartTime, which StageStart records from
    /// Time.time.
    /// </summary>
    public float floatPlayTime = 0f;
    public float matchStartTime = 0f;

    /// <summary>
    /// Makes Start run SettingPrefabs only once for this component.
    /// </summary>
    bool isSettingPrefabs = false;

    /// <summary>
    /// Snapshot of the user's two attack guardian UIDs taken in Start.
    /// CheckChangeMatchAttackGuardianInfo compares against it so the server is told only when one
    /// of them changed.
    /// </summary>
    private long startAttackGuardianUID1;
    private long startAttackGuardianUID2;

    /// <summary>
    /// Static. It is chosen in MessageStageStart, and OnMonsterArenaStartResultCB reads it to
    /// decide whether to subtract one crystal locally.
    /// </summary>
    public static bool useCrystalEnterArena = false;
    /// <summary>
    /// Lets OnMonsterArenaStartResultCB act only on the first reply in a stage. An action
    /// registered with StagePropertie.OnUnLoadExcuteOnlyOnce resets it.
    /// </summary>
    private bool receiveResultMessage = false;

    private Vector3 touchBeginPosition;
    private Vector3 touchIngMovePosition;
    private Vector3 touchEndPosition;
    private Vector3 touchLastPosition;
    /// <summary>
    /// While true, drag moves do not pan or zoom, and a touch end logs the drag length. Every touch
    /// end resets it to false.
    /// </summary>
    private bool isSelectedGuardianTouchBegin = false;

    public List<MonsterFSM> myGuardians = new List<MonsterFSM>(4);
    public List<MonsterFSM> enemyGuardians = new List<MonsterFSM>(4);

    /// <summary>
    /// The horizontal plane y = 0. Touch rays are cast onto it so that screen drags become world
    /// X/Z offsets.
    /// </summary>
    private Plane cameraPanPlane = new Plane(Vector3.up, 0);
    private CameraPanModeType cameraPanMode = CameraPanModeType.Auto;

    /// <summary>
    /// Fetched in SettingPrefabs. When this component exists, Update returns at once and this class
    /// handles no touch input.
    /// </summary>
    private GHScreenTouchZoom gHScreenTouchZoom;

    private float nextEnableClickTime = 0;

    public float berserkMultiply = 1f;
    public float berserkSum = 0;

    public int addAttackPoint = 0;

    public float bloodsuckingMultiply = 0;

    private TextMesh enemyName;
    private TextMesh userName;

    /// <summary>
    /// The countdown's total. DecreaseShowMaxPlayTime lowers it, which cuts the remaining time
    /// without touching playTime.
    /// </summary>
    private int showMaxPlayTime = MaxPlayTime;
    /// <summary>
    /// FightTimeCal resets this at the start of each run and sets it after the first one-second
    /// tick. DecreaseShowMaxPlayTimeCo waits on it, so a time cut asked for before the first tick
    /// is held back until then.
    /// </summary>
    private bool isTimeDecrease = false;

    /// <summary>
    /// Set on the frame a second finger begins. The next pinch frame then uses a zoom step of 0,
    /// because lastZoomDistance still holds the spacing from the previous gesture.
    /// </summary>
    private bool isStartTwoMulti = false;


    /// <summary>
    /// Waits until the timer has ticked, lowers the total, plays the time effect, and shows the new
    /// total one frame later. FightTimeCal's next tick derives the remaining time from it; for
    /// example, a total of 150 cut by 10 with playTime at 30 shows 110.
    /// </summary>
    IEnumerator DecreaseShowMaxPlayTimeCo(int _value)
    {
        while (!isTimeDecrease) yield return null;
        showMaxPlayTime -= _value;
        FightTime.instance.PlayTimeEffect();
        yield return null;
        FightTime.instance.ShowTime(showMaxPlayTime);
    }

    /// <summary>
    /// Hosts the time-cut coroutine on this component, so StopTimer's StopAllCoroutines also
    /// cancels a cut that is still waiting.
    /// </summary>
    public void DecreaseShowMaxPlayTime(int _value)
    {
        StartCoroutine(DecreaseShowMaxPlayTimeCo(_value));
    }

    /// <summary>
    /// When set to true, the next OnDestroy skips reloading league info. OnDestroy then clears the
    /// flag again.
    /// </summary>
    public void Change_isFindNextMatch(bool B)
    {
        isFindNextMatch = B;
    }

    /// <summary>
    /// Releases the static instance and hides the enemy icon panel. Unless another match is being
    /// searched, it reloads league info. It then picks the next top menu from the global clear
    /// flags, with crusader checked before guild war.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }

        // The defender panel the regens showed goes with the match's field (StageUIRoot is kept across scenes).
        if (enemyGuardianIcons[0] != null) enemyGuardianIcons[0].transform.parent.gameObject.SetActive(false);

        if (isFindNextMatch == false)
        {
            if (GHGlobal.instance)
            {
                GHGlobal.instance.LoadLeagueInfo(); // LeagueInfo 초기화
            }
        }

        isFindNextMatch = false;

        if (gHGlobal.isCrusaderMatchClear)
        {
            MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.Crusader;
        }

        else if (gHGlobal.isGuildWarMatchClear)
        {
            MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.GuildWar;
        }
    }

    /// <summary>
    /// Registers the instance before Start and SettingPrefabs need it for the CameraPanMode setter.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Records the camera's starting position, resets the gem earnings sum, and hides the
    /// Gem/GemSphere2 object if it exists. It then loads and instantiates SelectHelperUIRoot,
    /// restores the saved pan mode, and waits until the stage has started.
    /// </summary>
    private IEnumerator SettingPrefabs()
    {
        originalPosition = GHCameraMove.instance.transform.position;

        sumEnarnedMoneyByPickupGem = 0;

        GameObject gemStoneInable = GameObject.Find("Gem/GemSphere2");
        if (gemStoneInable)
        {
            gemStoneInable.SetActive(false);
        }
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("SelectHelperUIRoot"));
        GHStage.InstantiateSingletonObject("SelectHelperUIRoot");

        int cumpModemer = PlayerPrefs.GetInt("AutoControllMode");
        // The setter writes through instance, which Awake has already set; otherwise the value
        // would be dropped.
        CameraPanMode = (CameraPanModeType)cumpModemer;
        gHScreenTouchZoom = GetComponent<GHScreenTouchZoom>();

        while (StagePropertie.instance.StageStart == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Puts the pan mode back to Auto through the static property, which ignores the value when no
    /// instance is registered.
    /// </summary>
    private void Destroy()
    {
        CameraPanMode = CameraPanModeType.Auto;
    }

    /// <summary>
    /// Runs as a coroutine. Under ArenaTest it waits only for bundles; otherwise it waits for
    /// GHGlobal and its login data. It then sets up prefabs once, hides the HUD, resets the mode
    /// clear flags, snapshots the attack guardians, and finds the nickname texts once the stage has
    /// started.
    /// </summary>
    private IEnumerator Start()
    {
        if (ArenaTest.instance)
        {
            while (BundleManager.LoadComplete == false)
            {
                yield return null;
            }
        }    
        else
        {
            while (GHGlobal.instance == null)
            {
                yield return null;
            }
            while (GHGlobal.instance.initLoginData == false)
            {
                yield return null;
            }
        }

		if (isSettingPrefabs == false)
        {
            yield return StartCoroutine(SettingPrefabs());
            isSettingPrefabs = true;
        }

        while (HUDController.instance == null)
        {
            yield return null;
        }
        HUDController.instance.Hide();
       
        // Under ArenaTest without a GHGlobal, gHGlobal stays unassigned here. The flags and UID
        // snapshot are then skipped as well.
        if (GHGlobal.instance)
        {
            gHGlobal = GHGlobal.instance;
            // All three clear flags start false, so OnDestroy changes the next menu only if this
            // match's give-up or result code sets one of them.
            gHGlobal.isArenaMatchClear = false;
            gHGlobal.isCrusaderMatchClear = false;
            gHGlobal.isGuildWarMatchClear = false;

            startAttackGuardianUID1 = gHGlobal.userInfo.attackGuardianUID;
            startAttackGuardianUID2 = gHGlobal.userInfo.subAttackGuardianUID;
        }

        CharacterSlot.SetActiveFalseWithArena();

        // SettingPrefabs has already waited on this flag the first time, so this loop normally
        // passes at once.
        while (StagePropertie.instance.StageStart == false)
        {
            yield return null;
        }

        Transform uiroot = GameObject.Find("StageUIRoot").transform;
        enemyName = uiroot.Find("Camera/NoneStaticPanel/TopAnchor/FightTime/EnamyNickName").GetComponent<TextMesh>();
        userName = uiroot.Find("Camera/NoneStaticPanel/TopAnchor/FightTime/UserNickName").GetComponent<TextMesh>();

        // The nickname texts stay hidden until StageStart fills them in and turns them on.
        enemyName.gameObject.SetActive(false);
        userName.gameObject.SetActive(false);

        uiroot.ActiveFalse("Camera/NoneStaticPanel/TopLeftAnchor/comboText").GetComponent<ComboAnimation>().InitInstance();

        MatchInfoUI.instance.Init();
    }

    /// <summary>
    /// Turns only the icon image of each enemy slot on or off and leaves the slot objects alone.
    /// Slots not yet looked up, or without a guardianIcon, are skipped.
    /// </summary>
    public void OpenNCloseEnemyGuardianIcons(bool _boolen)
    {
        for (int i = 0; i < enemyGuardianIcons.Length; i++)
        {
            if (enemyGuardianIcons[i] != null && enemyGuardianIcons[i].guardianIcon != null)
            {
                enemyGuardianIcons[i].guardianIcon.enabled = _boolen;
            }
        }
    }

    /// <summary>
    /// Sends the server the current pair of attack guardian UIDs only when either one differs from
    /// the snapshot taken in Start.
    /// </summary>
    public void CheckChangeMatchAttackGuardianInfo()
    {
        if (startAttackGuardianUID1 != gHGlobal.userInfo.attackGuardianUID
            || startAttackGuardianUID2 != gHGlobal.userInfo.subAttackGuardianUID)
        {
            ServerMessage.instance.SetMatchAttackGuardianInfo(gHGlobal.userInfo.attackGuardianUID, gHGlobal.userInfo.subAttackGuardianUID);
        }
    }

    /// <summary>
    /// StageStart wires the arena's BtnGiveUp button to this name. Nothing happens unless a fight
    /// is running; otherwise a modal confirm opens and GiveUpStageCB handles the answer.
    /// </summary>
    public void MatchClear()
    {
        if (GHStage.IsFight)
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpStageCB, GetLoc.Get("_경기포기"), GetLoc.Get("기권_질의"),
                Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
        }
    }
	/// <summary>
	/// The crusader give-up button target. It uses its own round-give-up question text, and
	/// GiveUpCrusaderCB handles the answer.
	/// </summary>
	public void CrusaderMatchClear()
	{
		if (GHStage.IsFight)
		{
			ConfirmUI.confirmUIMap[
				ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpCrusaderCB, GetLoc.Get("_경기포기"), GetLoc.Get("_라운드포기질의"),
			Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
		}
	}

	/// <summary>
	/// The guild war give-up button target, handled by GiveUpGuildWarCB.
	/// </summary>
	public void GuildWarMatchClear()
	{
		if (GHStage.IsFight) 
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpGuildWarCB, GetLoc.Get("_경기포기"), GetLoc.Get("기권_질의"), 
				Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
		}
	}

	/// <summary>
	/// A Yes answer opens the arena result window as a loss; any other answer leaves the fight
	/// running.
	/// </summary>
	private void GiveUpStageCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            MatchResultUI.instance.MatchResultOpen(false);
        }
    }

	/// <summary>
	/// On Yes it hides the enemy icons and marks only the crusader flag, so OnDestroy sets the next
	/// menu to Crusader. It then loads the main menu directly, without sending a round result from
	/// here.
	/// </summary>
	private void GiveUpCrusaderCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes) 
		{
			OpenNCloseEnemyGuardianIcons(false);
			
			GHGlobal.instance.isArenaMatchClear = false;
			GHGlobal.instance.isCrusaderMatchClear = true;
			GHGlobal.instance.isGuildWarMatchClear = false;
			SceneLoader.LoadScene (StageKind.MenuMain);
		}
	}

	/// <summary>
	/// On Yes it marks only the guild war flag for OnDestroy and sends the server a result with the
	/// enemy not wiped. No scene is loaded in this method.
	/// </summary>
	private void GiveUpGuildWarCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes) 
		{
			GHGlobal.instance.isArenaMatchClear = false;
			GHGlobal.instance.isCrusaderMatchClear = false;
			GHGlobal.instance.isGuildWarMatchClear = true;

			GuildWarManager.instance.GuildWarAttackResultUpdateSend_Server (false);
		}
	}

	/// <summary>
	/// Resets the global time scale to 1, hides every enemy icon, and returns to the main menu. The
	/// loop dereferences all five slots, so a StartRegen method must have looked them up first.
	/// </summary>
	private void LoadMain()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("LoadMain :: Time.timeScale = 1");
        GHGlobal.TimeScale = 1;

        for (int ii = 0; ii < enemyGuardianIcons.Length; ii++)
        {
            enemyGuardianIcons[ii].gameObject.SetActive(false);
        }
        SceneLoader.LoadScene(StageKind.MenuMain);
    }

    /// <summary>
    /// Enters for free while the arena stamina count is above 0; otherwise it asks to enter with a
    /// crystal. For example, with a stamina of 0 the flag is true, and the callback subtracts one
    /// crystal after a successful reply.
    /// </summary>
    public void MessageStageStart()
    {
        if (GHGlobal.instance.userInfo.MAStaminaCount > 0)
        {
            useCrystalEnterArena = false;
            ServerMessage.instance.MonsterArenaStart(useCrystalEnterArena, gHGlobal.matchPlayerInfo.matchUserInfo.userUID,
                Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA, OnMonsterArenaStartResultCB);
            return;
        }

        useCrystalEnterArena = true;
        ServerMessage.instance.MonsterArenaStart(useCrystalEnterArena, gHGlobal.matchPlayerInfo.matchUserInfo.userUID,
            Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA, OnMonsterArenaStartResultCB);
    }

    /// <summary>
    /// Switches between Auto and ManualPan and saves the choice under the key that SettingPrefabs
    /// reads back at the next match.
    /// </summary>
    private void TogglePanMode()
    {
        if (CameraPanMode == CameraPanModeType.Auto)
        {
            CameraPanMode = CameraPanModeType.ManualPan;
        }
        else
        {
            CameraPanMode = CameraPanModeType.Auto;
        }

        PlayerPrefs.SetInt("AutoControllMode", (int)CameraPanMode);

        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format(" isManualPanMode = {0}", CameraPanMode));
    }

    /// <summary>
    /// Handles the server's reply to the arena entry request. It acts on the first reply per stage,
    /// hides every open confirm dialog, and stops if the result is an error. Otherwise it charges
    /// the crystal, updates stamina with the server's value and refresh time, and starts the match.
    /// </summary>
    private void OnMonsterArenaStartResultCB(byte[] receiveByte)
    {
        if (receiveResultMessage == true) return;
        receiveResultMessage = true;
        // The reset is queued to run once when the stage unloads, so the next stage accepts a
        // reply again.
        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() =>
        {
            receiveResultMessage = false;
        });

        Server.MsgStruct.SMESSAGE_RESULT_ENTER_MONSTER_ARENA resultMessage = new Server.MsgStruct.SMESSAGE_RESULT_ENTER_MONSTER_ARENA(receiveByte);
        int result = resultMessage.nResult;

        // Every registered confirm dialog is closed, skipping entries whose component or object is
        // gone.
        foreach (var item in ConfirmUI.confirmUIMap)
        {
            if (item.Value && item.Value.gameObject)
            {
                item.Value.gameObject.SetActive(false);
            }
        }

        // When the result is an error, the shared error handler returns true and the method stops
        // here. receiveResultMessage stays true, so further replies in this stage are ignored.
        if (ErrorDefinition.ShowErrorConfirmMessage(result, null))
        {
            return;
        }

        ServerMessage.instance.RemoveTriggerMessage(resultMessage.cmdCommand);

        if (useCrystalEnterArena)
        {
            gHGlobal.UserCrystal -= 1;
        }
        // The stamina count comes from the server's reply, not from a local decrement; only the
        // crystal is deducted locally.
        gHGlobal.userInfo.UpdateMonsterArenaStamina(resultMessage.nUpdateStamina, TG.GetDateTimeFromSystemTime(resultMessage.timeRefresh));

        StartCoroutine(StageStartCo());
    }

    /// <summary>
    /// Fills the ally icon row from the saved match guardians in the arena. Each guardian goes to
    /// the slot given by the rank of its saved index; for example, indices {5, 2, 9} sort to {2, 5,
    /// 9}, so the guardian with index 9 gets slot 2. Guardians are added in map order until their
    /// star grades exceed the league cost for the user's max level.
    /// </summary>
    private void InitMyGuardianIcon()
    {
        int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        int useCurrentCost = 0;

        int[] myMatchGuardianOrder = new int[gHGlobal.userInfo.myMatchGuardianInfoMap.Count];
        int myMatchGuardianOrderIndex = 0;
        foreach (Client.MyMatchGuardianInfo matchGuardianInfo in gHGlobal.userInfo.myMatchGuardianInfoMap.Values)
        {
            myMatchGuardianOrder[myMatchGuardianOrderIndex] = matchGuardianInfo.index;
            myMatchGuardianOrderIndex++;
        }
        // Sorting makes each guardian's slot its position in ascending index order. If two entries
        // share an index, the inner search keeps the later position.
        System.Array.Sort(myMatchGuardianOrder);

        int activeCount = 0;

        for (int ii = 0; ii < GHStage.instance.helperGuardians.Length; ii++)
        {
            GHStage.instance.helperGuardians[ii].CloseUI();
        }

        foreach (Client.MyMatchGuardianInfo matchGuardianInfo in gHGlobal.userInfo.myMatchGuardianInfoMap.Values)
        {
            useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[matchGuardianInfo.guardianID].StarGrade;
            // Budget check: with a LeagueCost of 10 and star grades 4, 4 and 3, the running sums
            // are 4, 8 and 11, so the third guardian and every later one are not placed.
            if (useCurrentCost > leagueCost) break;

            Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(matchGuardianInfo.itemUID);

            int targetIndex = 0;
            for (int ii = 0; ii < myMatchGuardianOrder.Length; ii++)
            {
                if (myMatchGuardianOrder[ii] == matchGuardianInfo.index)
                {
                    targetIndex = ii;
                }
            }
            GHStage.instance.helperGuardians[targetIndex].SetIconByFriendGuardianID(
                matchGuardianInfo.guardianID, guardianInfo.lev, guardianInfo.skillLev, guardianInfo.awakeLev, true, guardianInfo.itemUID);

            activeCount++;
        }
        // After the loop, activeCount is the number of placed guardians plus one. With two placed,
        // slots 0 to 2 keep whatever state they had and slots 3 and up are hidden.
        activeCount++;

        for (int ii = activeCount; ii < GHStage.instance.helperGuardians.Length; ii++)
        {
            GHStage.instance.helperGuardians[ii].gameObject.SetActive(false);
        }

        if (GHStage.instance != null && GHStage.instance.helperGuardians[0] != null && GHStage.instance.helperGuardians[0].transform.parent != null)
        {
            // Sets the icon row's parent to a fixed local height of 65 whenever that parent
            // exists.
            GHStage.instance.helperGuardians[0].transform.parent.localPosition = new Vector3(0f, 65, 0);
        }
    }

	/// <summary>
	/// The crusader version fills the icons in list order from the crusader battle infos, using the
	/// same star-grade budget. Slots past the end of the list are hidden. When the budget stops the
	/// loop, the remaining slots keep only the CloseUI call.
	/// </summary>
	private void InitCrusaderMyGuardianIcon()
	{
		int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		int useCurrentCost = 0;

		for (int ii = 0; ii < GHStage.instance.helperGuardians.Length; ii++)
		{
			GHStage.instance.helperGuardians[ii].CloseUI();
		}

		for (int ii = 0; ii < GHStage.instance.helperGuardians.Length; ii++) 
		{
			if (CrusaderModeManager.instance._GuardianBattleInfos.Count > ii) 
			{
				CRUSADE_GUARDIAN matchGuardianInfo = CrusaderModeManager.instance._GuardianBattleInfos[ii];
				// The grade is looked up by the entry's cid, while the icon data comes from the
				// user's own guardian found by its eid.
				useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[matchGuardianInfo.cid].StarGrade;
				if (useCurrentCost > leagueCost)
				{
					break;
				}
				Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(matchGuardianInfo.eid);
				GHStage.instance.helperGuardians[ii].SetIconByFriendGuardianID(
					guardianInfo.guardianID, guardianInfo.lev, guardianInfo.skillLev, guardianInfo.awakeLev, true, guardianInfo.itemUID);
			}
			else 
			{
				GHStage.instance.helperGuardians[ii].gameObject.SetActive(false);
			}
		}

		if (GHStage.instance != null && GHStage.instance.helperGuardians[0] != null && GHStage.instance.helperGuardians[0].transform.parent != null)
		{
			GHStage.instance.helperGuardians[0].transform.parent.localPosition = new Vector3(0f, 65, 0);
		}
	}

	/// <summary>
	/// The guild war version works like the crusader one but reads our side's guardian infos from
	/// GuildWarManager.
	/// </summary>
	private void InitGuildWarMyGuardianIcon()
	{
		int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		int useCurrentCost = 0;

		for (int ii = 0; ii < GHStage.instance.helperGuardians.Length; ii++)
		{
			GHStage.instance.helperGuardians[ii].CloseUI();
		}

		for (int ii = 0; ii < GHStage.instance.helperGuardians.Length; ii++) 
		{
			if (GuildWarManager.instance._OurGuardianInfos.Count > ii) 
			{
				GUILDWAR_GUARDIAN matchGuardianInfo = GuildWarManager.instance._OurGuardianInfos[ii];
				useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[matchGuardianInfo.cid].StarGrade;
				if (useCurrentCost > leagueCost)
				{
					break;
				}
				Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(matchGuardianInfo.eid);
				GHStage.instance.helperGuardians[ii].SetIconByFriendGuardianID(
					guardianInfo.guardianID, guardianInfo.lev, guardianInfo.skillLev, guardianInfo.awakeLev, true, guardianInfo.itemUID);
			}
			else 
			{
				GHStage.instance.helperGuardians[ii].gameObject.SetActive(false);
			}
		}

		if (GHStage.instance != null && GHStage.instance.helperGuardians[0] != null && GHStage.instance.helperGuardians[0].transform.parent != null)
		{
			GHStage.instance.helperGuardians[0].transform.parent.localPosition = new Vector3(0f, 65, 0);
		}
	}


	/// <summary>
	/// Waits for the match info window's animation, closes it, and starts the fight. It then shows
	/// READY and, when that title finishes, FIGHT. Only at FIGHT is IsArenaReady set back to true
	/// after StageStart cleared it, and in guild war the card play starts at the same moment.
	/// </summary>
	public IEnumerator StageStartCo()
    {
        while (MatchInfoUI.instance.IsMatchUiAnimation)
        {
            yield return null;
        }
        MatchInfoUI.instance.CloseWindow();

        StageStart();

        SceneTitleAnimation.instance.gameObject.SetActive(true);
        SceneTitleAnimation.instance.SetTitle("READY", string.Empty, 1.3f, () =>
        {
            SceneTitleAnimation.instance.SetTitle("FIGHT", string.Empty, 1.3f, null);
            SceneTitleAnimation.instance.animationSpeed = 8;
            GHStage.IsArenaReady = true;
            switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
            {
                case Server.MatchGameType.MonsterArenaMatch:
                    break;

                case Server.MatchGameType.GuildWar:
                    GuildWarManager.instance.PlayCard();
                    break;

            }
        });

        StagePropertie.RegisteUnload(this, false);
    }

    /// <summary>
    /// The one-second countdown for all modes. It waits three frames, plus one second in guild war,
    /// before counting. With a total of 150 the display runs 150 down to 0, and the loop ends one
    /// more second after 0 is shown, so time over is judged after 151 ticks. It ends early when the
    /// boss dies, silently, or when the enemy team's hit points sum to zero.
    /// </summary>
    private IEnumerator FightTimeCal()
    {
        yield return null;
        yield return null;
        yield return null;

        switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
        {
            case Server.MatchGameType.GuildWar:
                yield return new WaitForSeconds(1f);
                break;
        }

        fightTime = MaxPlayTime;
        showMaxPlayTime = MaxPlayTime;

        float enemysHP = 0f;
        bool isEnemyHPEnd = false;
        isTimeDecrease = false;
        do
        {
            if (MatchResultUI.instance.isPopup == false)
            {
                // While the arena result popup is open, fightTime stays at its last value, but
                // playTime keeps increasing.
                fightTime = showMaxPlayTime - playTime;
            }
            FightTime.instance.ShowTime(fightTime);

            yield return new WaitForSeconds(1f);

            // The first completed tick releases any pending DecreaseShowMaxPlayTimeCo.
            if (isTimeDecrease == false) isTimeDecrease = true;
            playTime++;

            if (gameState == GameState.BossDie)
            {
                yield break;
            }

            // A guardian for which GetIsRevive is true adds 10000 to the sum, so it keeps the team
            // alive even at 0 HP. An empty enemyGuardians list sums to 0, which counts as the
            // enemy being wiped.
            enemysHP = 0;
            for (int ii = 0; ii < enemyGuardians.Count; ii++)
            {
                if (enemyGuardians[ii] != null)
                {
                    enemysHP += enemyGuardians[ii].HitPoint;
                    if(enemyGuardians[ii].GetIsRevive())
                    {
                        enemysHP += 10000;
                    }
                }
            }
            if (enemysHP <= 0)
            {
                isEnemyHPEnd = true;
                break;
            }
        }
        while (fightTime > 0);

        // A result is decided only if no result popup of any mode is already open, for example one
        // opened by giving up. gameState is set to TimeOver even when the loop ended because the
        // enemy was wiped.
        if (MatchResultUI.instance.isPopup == false
            && CrusaderMatchResultUI.instance.isPopup == false
            && GuildWarMatchResultUI.instance.isPopup == false)
        {
            // Time Over
            gameState = GameState.TimeOver;

            float enemyLastHitpoint = 0f;
            float allyLastHitpoint = 0f;

            for (int ii = 0; ii < myGuardians.Count; ii++)
            {
                if (myGuardians[ii] != null)
                {
                    allyLastHitpoint += myGuardians[ii].HitPoint;
                }
            }

            for (int ii = 0; ii < enemyGuardians.Count; ii++)
            {
                if (enemyGuardians[ii] != null)
                {
                    enemyLastHitpoint += enemyGuardians[ii].HitPoint;
                }
            }

            switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
            {
                case Server.MatchGameType.MonsterArenaMatch:
                    // In the arena, a wipe wins. Otherwise, remaining ally HP at least equal to
                    // the enemy's wins, so a tie of 1200 against 1200 is a win.
                    if (isEnemyHPEnd == true)
                    {
                        MatchResultUI.instance.MatchResultOpen(true);
                    }
                    else if (allyLastHitpoint >= enemyLastHitpoint)
                    {
                        MatchResultUI.instance.MatchResultOpen(true);
                    }
                    else
                    {
                        MatchResultUI.instance.MatchResultOpen(false);
                    }
                    break;

                // Crusader and guild war send only whether the enemy was wiped; the HP sums are
                // not used for them.
                case Server.MatchGameType.Crusader:
                    CrusaderModeManager.instance.CrusaderResultUpdateSend_Server(isEnemyHPEnd);
                    break;

				case Server.MatchGameType.GuildWar:
					GuildWarManager.instance.GuildWarAttackResultUpdateSend_Server(isEnemyHPEnd);
					break;

            }
        }
    }

    /// <summary>
    /// Starts the fight for the current mode. It returns at once if this object is inactive in the
    /// hierarchy, since Unity cannot start coroutines on an inactive object. Otherwise it marks the
    /// fight as on, records the start time, resets the boss HP rate to 1, swaps the defence castle
    /// for the start trigger, and restarts the timer. The mode branch then spawns enemies, fills
    /// and loads allies, and wires the give-up button.
    /// </summary>
    public void StageStart()
    {
        {
            bool aniActive = this.gameObject.activeInHierarchy;
            if (aniActive == false)
            {
                return;
            }
        }

        GHStage.IsFight = true;

        matchStartTime = Time.time;
        enemyBossGuardianHPRate = 1f;

        if (DefenceCastle.instance)
        {
            DefenceCastle.instance.gameObject.SetActive(false);
            DefenceCastle.instance.RemovePreviewMonster();
        }

        if (MatchModeStartTrigger.instance)
        {
            MatchModeStartTrigger.instance.gameObject.SetActive(true);
        }

        // The timer is started by name so that this StopCoroutine call can stop an earlier run. A
        // repeated StageStart therefore never leaves two timers counting.
        StopCoroutine("FightTimeCal");
        StartCoroutine("FightTimeCal");

        switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
        {
            case Server.MatchGameType.MonsterArenaMatch:
                {
                    // Stays false until the FIGHT title callback in StageStartCo sets it.
                    GHStage.IsArenaReady = false;
                    StartRegenEnemyGuardian();
                    // The icons must be filled before the load coroutine starts, because
                    // LoadBattleAttackerGuardian reads the guardian IDs and levels from these same
                    // helper icons.
                    InitMyGuardianIcon();
                    StartCoroutine(LoadBattleAttackerGuardian());
                    enemyName.text = GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName;
                    userName.text = GHGlobal.instance.userInfo.nickName;

                    Transform uiRoot = GameObject.Find("StageUIRoot").transform;
                    GHButtonMessage eButton = uiRoot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/BtnGiveUp").GetComponent<GHButtonMessage>();
                    // The button calls the method with this name on this object, so renaming
                    // MatchClear breaks the give-up button.
                    eButton.functionName = "MatchClear";
                    eButton.target = gameObject;
                    break;
                }

            case Server.MatchGameType.Crusader:
                {
                    GHStage.IsArenaReady = false;
                    StartCrusaderRegenEnemyGuardian();
                    InitCrusaderMyGuardianIcon();
                    StartCoroutine(LoadCrusaderBattleAttackerGuardian());
                    enemyName.text = CrusaderModeManager.instance._EnemyName;
                    userName.text = GHGlobal.instance.userInfo.nickName;
                    CrusaderModeManager.instance.isFinish = false;
                    Transform uiRoot = GameObject.Find("StageUIRoot").transform;
                    GHButtonMessage eButton = uiRoot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/BtnGiveUp").GetComponent<GHButtonMessage>();
                    eButton.functionName = "CrusaderMatchClear";
                    eButton.target = gameObject;
                    break;
                }

            case Server.MatchGameType.GuildWar:
                {
                    GHStage.IsArenaReady = false;
                    StartGuildWarRegenEnemyGuardian();
                    InitGuildWarMyGuardianIcon();
                    StartCoroutine(LoadGuildWarBattleAttackerGuardian());
                    enemyName.text = GuildWarManager.instance._enemyInfo.strNickname;
                    userName.text = GHGlobal.instance.userInfo.nickName;
                    GuildWarManager.instance.isFinish = false;
                    
                    Transform uiRoot = GameObject.Find("StageUIRoot").transform;
                    GHButtonMessage eButton = uiRoot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/BtnGiveUp").GetComponent<GHButtonMessage>();
                    eButton.functionName = "GuildWarMatchClear";
                    eButton.target = gameObject;
                    break;
                }
        }

        enemyName.gameObject.SetActive(true);
        userName.gameObject.SetActive(true);
        FightTime.instance.ShowTimeBG(true);
    }

    /// <summary>
    /// Spawns the arena ally guardians, one per helper icon that has a non-zero guardian ID. It
    /// applies the same star-grade budget as InitMyGuardianIcon, waits for each bundle, and spawns
    /// at ally spawn point ii. Each spawned guardian is appended to myGuardians. It then warns
    /// about guardians whose active skill ID has no entry in the skill table.
    /// </summary>
    public IEnumerator LoadBattleAttackerGuardian()
    {
        MatchAttackMonster[] helperGuardians = GHStage.instance.helperGuardians;
        bool initSelectGuardian = false;

        int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        int useCurrentCost = 0;

        for (int ii = 0; ii < helperGuardians.Length; ii++)
        {
            if (helperGuardians[ii].attackGuardianID == 0) continue;

            useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[helperGuardians[ii].attackGuardianID].StarGrade;
            if (useCurrentCost > leagueCost) break;

            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(helperGuardians[ii].attackGuardianID).GuardianBaseID];

            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));

            if (helperGuardians.Length <= ii) break;
            GlobalData.MonsterAttribute monsterAttributeLoad = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(helperGuardians[ii].attackGuardianID).GuardianBaseID];
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttributeLoad.GuardianName));

            // The user's own guardian record is looked up by the icon's UID and attached only when
            // found.
            Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(helperGuardians[ii].attackGuardianUID);

            MonsterFSM goblinFSM = LoadAttackGuardian(helperGuardians[ii].attackGuardianID, helperGuardians[ii].attackGuardianLevel,
                helperGuardians[ii].attackGuardianSkillLevel, helperGuardians[ii], GuardianSpawnPoint.GuardianSpawnPointMap[ii].transform.position, true);

            if (guardianInfo != null)
            {
                goblinFSM.SetcGuardianInfo(guardianInfo);
            }

            if (goblinFSM == null)
            {
                continue;
            }

            myGuardians.Add(goblinFSM);

            if (initSelectGuardian == false)
            {
                initSelectGuardian = true;
            }
        }

        yield return null;

        // Logs a warning for each loaded guardian whose ActiveID is missing from the active skill
        // table; it does not change the guardian.
        for (int ii = 0; ii < myGuardians.Count; ii++)
        {
            if (helperGuardians[ii] == null) continue;

            MonsterFSM monsterFSM = myGuardians[ii];
            GlobalData.GuardianAttribute guardianAttribute = monsterFSM.guardianAttribute;
            if (guardianAttribute.ID == 0) continue;

            if (GlobalData.instance.guardianActiveSkillAttributeMap.ContainsKey(guardianAttribute.ActiveID) == false)
            {
                Debug.LogWarning(string.Format("guardianAttribute.ActiveID invailedkey {0}, {1}, {2}", guardianAttribute.ActiveID, guardianAttribute.ID, ii));

                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("액티브스킬ID가 없습니다. {0} :: {1}", guardianAttribute.ActiveID, name));
            }
        }
    }

	/// <summary>
	/// The crusader version also stops at the first slot with no matching battle info entry. Each
	/// guardian starts at that entry's stored hp rate, and no active skill check is done
	/// afterwards.
	/// </summary>
	public IEnumerator LoadCrusaderBattleAttackerGuardian()
	{
		MatchAttackMonster[] helperGuardians = GHStage.instance.helperGuardians;
		int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		int useCurrentCost = 0;

		for (int ii = 0; ii < helperGuardians.Length; ii++)
		{
			if (helperGuardians[ii].attackGuardianID == 0) continue;

			useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[helperGuardians[ii].attackGuardianID].StarGrade;
			if (useCurrentCost > leagueCost) break;

			if (CrusaderModeManager.instance._GuardianBattleInfos.Count <= ii) break;

			GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(helperGuardians[ii].attackGuardianID).GuardianBaseID];

			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));

			Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(helperGuardians[ii].attackGuardianUID);

			MonsterFSM monsterFSM = LoadAttackGuardian (
				helperGuardians [ii].attackGuardianID, 
			    helperGuardians [ii].attackGuardianLevel,
				helperGuardians [ii].attackGuardianSkillLevel, 
			    helperGuardians [ii], 
			    GuardianSpawnPoint.GuardianSpawnPointMap [ii].transform.position, true);

			monsterFSM.StartHPRate = CrusaderModeManager.instance._GuardianBattleInfos [ii].hp;

			if (guardianInfo != null)
			{
				monsterFSM.SetcGuardianInfo(guardianInfo);
			}

			if (monsterFSM == null)
			{
				continue;
			}

			myGuardians.Add(monsterFSM);

		}
	}

	/// <summary>
	/// The guild war version stops at the first slot with no entry in our side's guardian infos. It
	/// does not set a starting HP rate.
	/// </summary>
	public IEnumerator LoadGuildWarBattleAttackerGuardian()
	{
		MatchAttackMonster[] helperGuardians = GHStage.instance.helperGuardians;
		int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		int useCurrentCost = 0;

		for (int ii = 0; ii < helperGuardians.Length; ii++)
		{
			if (helperGuardians[ii].attackGuardianID == 0) continue;

			useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[helperGuardians[ii].attackGuardianID].StarGrade;
			if (useCurrentCost > leagueCost) break;

			if (GuildWarManager.instance._OurGuardianInfos.Count <= ii) break;

			GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(helperGuardians[ii].attackGuardianID).GuardianBaseID];

			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));

			Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(helperGuardians[ii].attackGuardianUID);
			MonsterFSM goblinFSM = LoadAttackGuardian (
				helperGuardians [ii].attackGuardianID, 
				helperGuardians [ii].attackGuardianLevel,
				helperGuardians [ii].attackGuardianSkillLevel, 
				helperGuardians [ii], 
				GuardianSpawnPoint.GuardianSpawnPointMap [ii].transform.position, true);

			if (guardianInfo != null)
			{
				goblinFSM.SetcGuardianInfo(guardianInfo);
			}

			if (goblinFSM == null)
			{
				continue;
			}

			myGuardians.Add(goblinFSM);
		}
	}

	/// <summary>
	/// Starts the death of every guardian in myGuardians, including those from earlier loads that
	/// are still in the list.
	/// </summary>
	public void DieMyGuardian()
    {
        foreach(MonsterFSM monster in myGuardians)
        {
            monster.BeginDie();
        }
    }

    /// <summary>
    /// Spawns one guardian of either side from its guardian ID and returns its MonsterFSM, or null
    /// when the ID is 0 or there is no GHGlobal. Outside the MonsterArena game mode, an ally's
    /// level is capped at the start class's level; for example, a class level of 30 and a guardian
    /// level of 45 give 30. The caller must have loaded the guardian's bundle first.
    /// </summary>
    public static MonsterFSM LoadAttackGuardian(int matchAttackGuardianID, int guardianLevel, int guardianSkillLevel,
        MatchAttackMonster matchAttackMonster, Vector3 spawnPosition, bool isAlly, Client.GuardianInfo _guardianinfo = null)
    {
        if (matchAttackGuardianID == 0)
        {
            Debug.LogWarning("matchAttackGuardianID == 0");
            return null;
        }
         
        if (GHGlobal.instance == null)
        {
            Debug.LogWarning("gHGlobal == null");
            return null;
        }

        int level = guardianLevel;
        if (StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena)
        {
            if (isAlly)
            {
                level = System.Math.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level, guardianLevel);
            }
        }
        // Guardian ID maps to its base ID, which maps to a monster attribute. That attribute's
        // GuardianName is both the resource loaded here and the bundle callers wait for.
        GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(matchAttackGuardianID).GuardianBaseID];
        GameObject monsterObject = (GameObject)MonsterList.LoadResource(monsterAttribute.GuardianName, spawnPosition);
        MonsterFSM goblinFSM = monsterObject.GetComponent<MonsterFSM>();

        goblinFSM.isAlly = isAlly;
        // Both sides get the MyGuardian tag; isAlly is the field that tells them apart.
        goblinFSM.tag = TagKind.MyGuardian;
        goblinFSM.GuardianLevel = level;
        goblinFSM.guardianSkillLevel = guardianSkillLevel;
        goblinFSM.HpBarPrefabName = isAlly ? "HPbarMyGuardianP" : "HPbarMeshP";
        goblinFSM.monsterID = monsterAttribute.Id;
        goblinFSM.GuardianID = matchAttackGuardianID;

        if (_guardianinfo != null)
        {
            goblinFSM.SetcGuardianInfo(_guardianinfo);
        }

        // When an icon is passed, the icon and the guardian are linked both ways. The enemy regen
        // coroutines pass null and make this link themselves.
        if (matchAttackMonster)
        {
            matchAttackMonster.guardian = goblinFSM;
            goblinFSM.MatchAttackMonster = matchAttackMonster;
        }

        switch (StagePropertie.GameMode)
        {
            // In the MonsterArena mode, allies get a black toon edge and enemies a red one with
            // the plain HP bar mesh.
            case GHGlobal.GameMode.MonsterArena:
                if (isAlly)
                {
                    goblinFSM.toonEdgeColor = Color.black;
                }
                else
                {
                    goblinFSM.HpBarPrefabName = "HPbarMeshP";
                    goblinFSM.toonEdgeColor = Color.red;
                }
                break;

            default:
                break;
        }
        NGUITools.SetLayer(goblinFSM.gameObject, 0);
        return goblinFSM;
    }

    /// <summary>
    /// Only refills the guardian's HP to its maximum.
    /// </summary>
    public void SetDefencePassiveSkillState(MonsterFSM goblinFSM)
    {
        goblinFSM.SetHP(goblinFSM.HpMax);
    }

    /// <summary>
    /// Spawns the arena opponent's guardians. It looks up the five icon slots and shows their
    /// panel, then walks the opponent's guardian list. Entries with ID 0 or an unknown base ID are
    /// skipped. Each accepted entry gets the next consecutive index, which picks both its spawn
    /// point and its icon, and unused icons are hidden at the end.
    /// </summary>
    public void StartRegenEnemyGuardian()
    {
        Transform uiroot = GameObject.Find("StageUIRoot").transform;

        enemyGuardianIcons[0] = uiroot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster1").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[1] = uiroot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster2").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[2] = uiroot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster3").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[3] = uiroot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster4").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[4] = uiroot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster5").GetComponent<MatchAttackMonster>();

        int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        int useCurrentCost = 0;

        enemyGuardianIcons[0].transform.parent.gameObject.SetActive(true);

        int spawnIndex = 0;
        for (int ii = 0; ii < gHGlobal.matchPlayerInfo.matchGuardianInfos.Count; ii++)
        {
            Client.MatchGuardianInfo matchGuardianInfo = gHGlobal.matchPlayerInfo.matchGuardianInfos[ii];

            if (matchGuardianInfo.guardianID == 0)
            {
                continue;
            }

            int kk = GlobalData.GetGuardianAttributeByGuardianID(matchGuardianInfo.guardianID).GuardianBaseID;
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(kk) == false)
            {
                Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", kk));
                continue;
            }
            
            // The budget uses the local user's MaxLevel league cost, even though these are the
            // opponent's guardians. The first entry that goes over it ends the spawning.
            useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[matchGuardianInfo.guardianID].StarGrade;
            if (useCurrentCost > leagueCost) break;

            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[kk];

            int level = matchGuardianInfo.lev;
            int skillLevel = matchGuardianInfo.skillLev;
            int _awakeLevel = matchGuardianInfo.awakeLev;

            int guardianID = matchGuardianInfo.guardianID;

            StartCoroutine(RegenNormalandEliteMonster(monsterAttribute, level, skillLevel, _awakeLevel, guardianID, spawnIndex, false, matchGuardianInfo));
            spawnIndex++;
        }

        // For example, with three guardians spawned, icons 3 and 4 are hidden.
        for (int ii = spawnIndex; ii < 5; ii++)
        {
            enemyGuardianIcons[ii].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns one arena enemy. It reads spawn point spawnIndex and drops it to height 0, and stops
    /// if no fight is on. After waiting for the bundle, it spawns, fills and links icon spawnIndex,
    /// and adds the guardian to enemyGuardians. Rune and awakening data are applied only when the
    /// match info is given.
    /// </summary>
    public IEnumerator RegenNormalandEliteMonster(GlobalData.MonsterAttribute regenMonster, int level, int skillLevel, int _awakeLevel, int guardianID, int spawnIndex, bool isAlly, Client.MatchGuardianInfo _runeEnemy)
    {
        int spawnerIndex = spawnIndex;
        Vector3 randomPos = EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnerIndex].transform.position;
        randomPos.y = 0;

        // The spawn point is read before this check, so spawnIndex must be a valid spawn point key
        // even when no fight is running.
        if (GHStage.IsFight == false)
            yield break;
        GlobalData.MonsterAttribute monsterAttributeLoad = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(guardianID).GuardianBaseID];
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttributeLoad.GuardianName));

        MonsterFSM monsterFsm = LoadAttackGuardian(guardianID, level, skillLevel, null, randomPos, false);
        enemyGuardianIcons[spawnIndex].SetIconByFriendGuardianID(guardianID, level, skillLevel, _awakeLevel, isAlly, 0);
        enemyGuardianIcons[spawnIndex].guardian = monsterFsm;
        monsterFsm.MatchAttackMonster = enemyGuardianIcons[spawnIndex];

        enemyGuardians.Add(monsterFsm);
        // The first active skill use is held back by one full cooldown from spawn; for example, a
        // coolTime of 8 allows it 8 seconds later.
        monsterFsm.activeSkill.nextEnableTime = Time.time + monsterFsm.activeSkill.coolTime;

        if (_runeEnemy != null)
        {
            monsterFsm.SetArenaEnemyGuardianRuneInfo(_runeEnemy.nEquipRuneID1, _runeEnemy.nEquipRuneLev1,
                _runeEnemy.nEquipRuneID2, _runeEnemy.nEquipRuneLev2,
                _runeEnemy.nEquipRuneID3, _runeEnemy.nEquipRuneLev3,
                _runeEnemy.nEquipRuneID4, _runeEnemy.nEquipRuneLev4);

            monsterFsm.SetactivationAwakeningPoint(_awakeLevel);
        }
    }


    /// <summary>
    /// The crusader overload takes the spawn point and the icon slot as separate indices: the
    /// deploy index and the running icon counter. It sets runes and awakening for every entry,
    /// starts the guardian at the stored hp rate, and adds it to enemyGuardians only after all that
    /// setup.
    /// </summary>
    public IEnumerator RegenNormalandEliteMonster(GlobalData.MonsterAttribute regenMonster,
    CRUSADE_GUARDIAN _EnemyInfo, int level, int skillLevel, int _awakeLevel, int guardianID, int spawnIndex, int IconIndex, bool isAlly)
    {
        int spawnerIndex = spawnIndex;
        Vector3 randomPos = EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnerIndex].transform.position;
        randomPos.y = 0;

        if (GHStage.IsFight == false)
            yield break;

        GlobalData.MonsterAttribute monsterAttributeLoad = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(guardianID).GuardianBaseID];
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttributeLoad.GuardianName));

        MonsterFSM monsterFsm = LoadAttackGuardian(guardianID, level, skillLevel, null, randomPos, false);
        enemyGuardianIcons[IconIndex].SetIconByFriendGuardianID(guardianID, level, skillLevel, _awakeLevel, isAlly, 0);
        enemyGuardianIcons[IconIndex].guardian = monsterFsm;
        monsterFsm.MatchAttackMonster = enemyGuardianIcons[IconIndex];
        monsterFsm.activeSkill.nextEnableTime = Time.time + monsterFsm.activeSkill.coolTime;

        monsterFsm.SetArenaEnemyGuardianRuneInfo(_EnemyInfo.nEquipRuneID1, _EnemyInfo.nEquipRuneLev1,
          _EnemyInfo.nEquipRuneID2, _EnemyInfo.nEquipRuneLev2,
          _EnemyInfo.nEquipRuneID3, _EnemyInfo.nEquipRuneLev3,
          _EnemyInfo.nEquipRuneID4, _EnemyInfo.nEquipRuneLev4);
        monsterFsm.SetactivationAwakeningPoint(_awakeLevel);
        monsterFsm.StartHPRate = _EnemyInfo.hp;

        enemyGuardians.Add(monsterFsm);
    }

    /// <summary>
    /// The guild war overload matches the crusader one but does not set a starting HP rate.
    /// </summary>
    public IEnumerator RegenNormalandEliteMonster(GlobalData.MonsterAttribute regenMonster,
    GUILDWAR_GUARDIAN _EnemyInfo, int level, int skillLevel, int _awakeLevel, int guardianID, int spawnIndex, int IconIndex, bool isAlly)
    {
        int spawnerIndex = spawnIndex;
        Vector3 randomPos = EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnerIndex].transform.position;
        randomPos.y = 0;

        if (GHStage.IsFight == false)
            yield break;

        GlobalData.MonsterAttribute monsterAttributeLoad = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(guardianID).GuardianBaseID];
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttributeLoad.GuardianName));

        MonsterFSM monsterFsm = LoadAttackGuardian(guardianID, level, skillLevel, null, randomPos, false);
        enemyGuardianIcons[IconIndex].SetIconByFriendGuardianID(guardianID, level, skillLevel, _awakeLevel, isAlly, 0);
        enemyGuardianIcons[IconIndex].guardian = monsterFsm;
        monsterFsm.MatchAttackMonster = enemyGuardianIcons[IconIndex];
        monsterFsm.activeSkill.nextEnableTime = Time.time + monsterFsm.activeSkill.coolTime;

        monsterFsm.SetArenaEnemyGuardianRuneInfo(_EnemyInfo.nEquipRuneID1, _EnemyInfo.nEquipRuneLev1,
          _EnemyInfo.nEquipRuneID2, _EnemyInfo.nEquipRuneLev2,
          _EnemyInfo.nEquipRuneID3, _EnemyInfo.nEquipRuneLev3,
          _EnemyInfo.nEquipRuneID4, _EnemyInfo.nEquipRuneLev4);
        monsterFsm.SetactivationAwakeningPoint(_awakeLevel);

        enemyGuardians.Add(monsterFsm);
    }

    /// <summary>
    /// Loads the target marker bundle, places the marker on the monster, makes it follow the
    /// monster, and destroys it after 1 second. The marker is scaled to a tenth of the monster's
    /// shadow width; for example, a shadow x scale of 5 gives 0.5.
    /// </summary>
    private static IEnumerator LandMarkTergetCo(MonsterFSM monster)
    {
        yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("landMarkTerget"));

        GameObject targetSelectEffect = BundleManager.InstantiateObject("landMarkTerget", monster.transform.position, Quaternion.identity) as GameObject;

        MoveToTarget moveToParentTarget = targetSelectEffect.AddComponent<MoveToTarget>();

        moveToParentTarget.target = monster.transform;

        GameObject.Destroy(targetSelectEffect, 1);

        float scale = monster.fakeShadow.transform.localScale.x * 0.1f;

        targetSelectEffect.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Stores the enemy boss HP ratio as given; StageStart resets it to 1 at the start of each
    /// fight.
    /// </summary>
    public void SetPlayerGemByMatchModeEnemyGuardianHP(float enemyGuardianHpRatio)
    {
        this.enemyBossGuardianHPRate = enemyGuardianHpRatio;
    }

    public void SetPlayerGemByMatchModePickupGem(float pickupGemRatio)
    {
        this.sumEnarnedMoneyByPickupGem += this.sumEnarnedMoneyByPickupGem;
    }

    /// <summary>
    /// Sets the user's main attack guardian and refreshes helper icon 0 when the UID is non-zero. A
    /// null argument changes nothing. CheckChangeMatchAttackGuardianInfo later compares this UID
    /// with the Start snapshot.
    /// </summary>
    internal void SetAttackGuardian(Client.GuardianInfo selectGuardianInfo)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(this);
        }
        if (selectGuardianInfo == null)
        {
            return;
        }
        gHGlobal.userInfo.attackGuardianUID = selectGuardianInfo.itemUID;

        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning("gHGlobal.userInfo.attackGuardianUID=" + gHGlobal.userInfo.attackGuardianUID);
        }

        if (gHGlobal.userInfo.attackGuardianUID != 0)
        {
            GHStage.instance.helperGuardians[0].SetIconUID(gHGlobal.userInfo.attackGuardianUID);
        }
    }

    /// <summary>
    /// Records the elapsed match seconds and stops every coroutine on this component. That includes
    /// the timer, pending time cuts, and any guardian loads or regens still waiting on bundles.
    /// </summary>
    internal void StopTimer()
    {
        floatPlayTime = Time.time - matchStartTime;
        StopAllCoroutines();
    }

    public void AccrueDieMonsterPopulation(int monsterID)
    {
    }

    /// <summary>
    /// Static access to the pan mode. It reads as Auto when no instance exists, and writes are
    /// ignored in that case.
    /// </summary>
    public static CameraPanModeType CameraPanMode
    {
        get
        {
            return instance == null ? CameraPanModeType.Auto : instance.cameraPanMode;
        }
        set
        {
            if (instance == null) return;

            instance.cameraPanMode = value;
        }
    }

    /// <summary>
    /// Touch handling runs only during a fight and only when no GHScreenTouchZoom component is on
    /// this object.
    /// </summary>
    private void Update()
    {
        if (gHScreenTouchZoom)
        {
            return;
        }

        if (GHStage.IsFight == false) return;
        InputCheckProcess();
    }
    /// <summary>
    /// Reads the newest touch each frame. A two-finger move pinches to zoom, and a one-finger move
    /// pans the camera over the ground plane, both within fixed limits. A touch end clears the
    /// guardian-selection flag.
    /// </summary>
    private void InputCheckProcess()
    {
        #region 입력처리

        bool begin = false;
        bool ingMove = false;
        bool end = false;


        if (Input.touchCount > 0)
        {
            // The highest index is treated as the active finger; its phase alone sets begin, move
            // or end for this frame.
            Touch touch = Input.GetTouch(Input.touchCount - 1);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    begin = true;
                    touchBeginPosition = touch.position;
                    touchLastPosition = touchBeginPosition;
                    break;

                case TouchPhase.Moved:
                    ingMove = true;
                    touchIngMovePosition = touch.position;
                    break;

                case TouchPhase.Ended:
                    end = true;
                    touchEndPosition = touch.position;
                    break;
            }

            // When any finger lifts during multi-touch, the pan anchor jumps to the newest
            // finger's position. The next move delta then starts from there instead of from the
            // lifted finger.
            if (Input.touchCount > 1)
            {
                for (int ii = 0; ii < Input.touchCount; ii++)
                {
                    Touch tmpTouch = Input.GetTouch(ii);

                    if (tmpTouch.phase == TouchPhase.Ended)
                    {
                        touchLastPosition = touch.position;
                        break;
                    }
                }
            }
        }

        if (ingMove && isSelectedGuardianTouchBegin == false)
        {
            float distance;
            // Both the previous and the current touch points are projected onto the y = 0 plane.
            // The delta is previous minus current, so the camera moves against the drag and the
            // ground follows the finger.
            Ray ray = Camera.main.ScreenPointToRay(touchLastPosition);
            cameraPanPlane.Raycast(ray, out distance);
            Vector3 lastPoint = ray.GetPoint(distance);

            ray = Camera.main.ScreenPointToRay(touchIngMovePosition);
            cameraPanPlane.Raycast(ray, out distance);
            Vector3 thisPoint = ray.GetPoint(distance);

            Vector3 direction = lastPoint - thisPoint;

            // A pinch zooms by the change in finger spacing, limited to ±10 per frame. For
            // example, a spacing of 200 then 230 gives -30, clamped to -10, so currentZoomDistance
            // rises by 10 and the camera moves 1 unit forward. Spreading the fingers zooms in.
            if (Input.touchCount == 2)
            {
                Touch tempTouch = Input.GetTouch(Input.touchCount - 2);
                Vector3 agreInDirection = tempTouch.position;
                // On a frame where a touch begins, only the flag is set, so the next frame's step
                // is 0 and the stale spacing is replaced.
                if (begin)
                {
                    isStartTwoMulti = true;
                }
                else
                {
                    float distnace = Vector3.Distance(agreInDirection, touchIngMovePosition);
                    float newCameraDistance = (lastZoomDistance - distnace);

                    if (isStartTwoMulti)
                    {
                        newCameraDistance = 0f;
                        isStartTwoMulti = false;
                    }

                    if (newCameraDistance > 10)
                    {
                        newCameraDistance = 10;
                    }
                    if (newCameraDistance < -10)
                    {
                        newCameraDistance = -10;
                    }

                    lastZoomDistance = distnace;
                    currentZoomDistance -= newCameraDistance;
                    currentZoomDistance = System.Math.Min(currentZoomDistance, zoomMaxValue);
                    currentZoomDistance = System.Math.Max(currentZoomDistance, zoomMinValue);
                    GHCameraMove.instance.transform.position = originalPosition + currentMovePos +
                        GHCameraMove.instance.transform.forward * currentZoomDistance * zoomScale;
                }
                // Each two-finger move frame pushes back the time before one-finger panning is
                // allowed again.
                nextEnableClickTime = Time.realtimeSinceStartup + DoubleClickTime;
            }

            else if (begin == false)
            {
                // A one-finger move inside the block window is dropped, and the anchor is not
                // updated either.
                if (nextEnableClickTime > Time.realtimeSinceStartup)
                {
                    Debug.LogWarning("nextEnableClickTime > Time.realtimeSinceStartup");
                    return;
                }
                // For example, a pan x of 10 plus a drag of 3 gives 13, which is clamped to maxX
                // 11.
                currentMovePos.x += direction.x;
                currentMovePos.z += direction.z;

                currentMovePos.x = System.Math.Min(currentMovePos.x, this.maxX);
                currentMovePos.x = System.Math.Max(currentMovePos.x, this.minX);

                currentMovePos.z = System.Math.Min(currentMovePos.z, this.minZ);
                currentMovePos.z = System.Math.Max(currentMovePos.z, this.maxZ);

                GHCameraMove.instance.transform.position = originalPosition + currentMovePos +
                    GHCameraMove.instance.transform.forward * currentZoomDistance * zoomScale;
            }

            // The current point becomes the anchor, so each frame pans only by its own movement.
            touchLastPosition = touchIngMovePosition;
        }

        if (end == true)
        {
            if (isSelectedGuardianTouchBegin)
            {
                float dragDistace = Vector3.Distance(touchBeginPosition, touchEndPosition);
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(string.Format("dragDistace = {0}", dragDistace));
                }
            }
            isSelectedGuardianTouchBegin = false;
        }

        #endregion 입력처리
    }

    /// <summary>
    /// Shows the target marker on the given monster; null is ignored. The coroutine runs on
    /// BundleManager's instance, not on this component, so StopTimer does not cut it short.
    /// </summary>
    public static void SelectGuardianLockAttackTarget(MonsterFSM monster)
    {
        if (monster == null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("SelectAttackTarget::monster == null");
            }
            return;
        }

        BundleManager.instance.StartCoroutine(LandMarkTergetCo(monster));
    }

    /// <summary>
    /// Holds a guardian to spawn with its levels and a random order key. The key is drawn from
    /// Random.value, in [0, 1], when the struct is constructed.
    /// </summary>
    public struct RandomRegenOrderMonster
    {
        public GlobalData.MonsterAttribute monsterAttribute;
        public int lev;
        public int skillLev;
        public float order;
        public int guardianID;

        public RandomRegenOrderMonster(GlobalData.MonsterAttribute monsterAttribute, int lev, int skillLev, int guardianID)
        {
            this.monsterAttribute = monsterAttribute;
            this.lev = lev;
            this.skillLev = skillLev;
            order = UnityEngine.Random.value;
            this.guardianID = guardianID;
        }
    }

    /// <summary>
    /// Flips the global auto-skill setting for the stage.
    /// </summary>
    private void MessageToggleAutoSkill()
    {
        GHStage.useAutoSkill = !GHStage.useAutoSkill;
    }

	/// <summary>
	/// Spawns the crusader enemy team. It shows the icon panel, hides all five icons, and then
	/// spawns each enemy entry with a non-zero cid, hp above 0 and a known base ID. The spawn point
	/// comes from the entry's deploy index, and icons fill from slot 0 upward as enemies are
	/// accepted. Unlike the arena, no star-grade budget applies.
	/// </summary>
	public void StartCrusaderRegenEnemyGuardian()
    {
        Transform uiroot = GameObject.Find("StageUIRoot").transform;
        enemyGuardianIcons[0] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster1").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[1] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster2").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[2] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster3").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[3] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster4").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[4] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster5").GetComponent<MatchAttackMonster>();

        
        int cc = 0;

        // The panel (hidden until a match shows it) is shown before its icons are filled, as in
        // StartRegenEnemyGuardian: SetIconByFriendGuardianID needs the icons' Awake to have run.
        enemyGuardianIcons[0].transform.parent.gameObject.SetActive(true);
        for (int ii = 0; ii < enemyGuardianIcons.Length; ii++) 
        {
            enemyGuardianIcons[ii].gameObject.SetActive(false);
        }   

        for (int ii = 0; ii < CrusaderModeManager.instance._GuardianEnemyInfos.Count; ii++)
        {
            CRUSADE_GUARDIAN regenMonster = CrusaderModeManager.instance._GuardianEnemyInfos[ii];

            if (regenMonster.cid == 0)
            {
                continue;
            }

			if(regenMonster.hp <= 0)			//HP 있는것만 스폰
			{
				continue;
			}


            int monsterindex = GlobalData.GetGuardianAttributeByGuardianID(regenMonster.cid).GuardianBaseID;
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterindex) == false)
            {
                Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", monsterindex));
                continue;
            }

            // An exception in this block is logged and the loop moves on to the next entry. cc is
            // raised only after StartCoroutine returns, so an entry that throws does not use up an
            // icon slot.
            try
            {
                GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterindex];

                StartCoroutine(RegenNormalandEliteMonster(monsterAttribute, regenMonster,
                    regenMonster.nLev, regenMonster.nSkillLev, regenMonster.nAwakeLev, regenMonster.cid, regenMonster.deployIndex, cc, false));

                enemyGuardianIcons[cc++].gameObject.SetActive(true);


            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }
        }
    }
        
    /// <summary>
    /// Spawns the guild war enemy team the same way as the crusader version. Entries are not
    /// filtered by hp here; only a zero cid or an unknown base ID is skipped.
    /// </summary>
    public void StartGuildWarRegenEnemyGuardian()
    {
        Transform uiroot = GameObject.Find("StageUIRoot").transform;
        enemyGuardianIcons[0] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster1").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[1] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster2").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[2] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster3").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[3] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster4").GetComponent<MatchAttackMonster>();
        enemyGuardianIcons[4] = uiroot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/Monster5").GetComponent<MatchAttackMonster>();


        int cc = 0;

        // The panel (hidden until a match shows it) is shown before its icons are filled, as in
        // StartRegenEnemyGuardian: SetIconByFriendGuardianID needs the icons' Awake to have run.
        enemyGuardianIcons[0].transform.parent.gameObject.SetActive(true);
        for (int ii = 0; ii < enemyGuardianIcons.Length; ii++) 
        {
            enemyGuardianIcons[ii].gameObject.SetActive(false);
        }   

        for (int ii = 0; ii < GuildWarManager.instance._EnemyGuardianInfos.Count; ii++)
        {
            GUILDWAR_GUARDIAN regenMonster = GuildWarManager.instance._EnemyGuardianInfos[ii];

            if (regenMonster.cid == 0)
            {
                continue;
            }


            int monsterindex = GlobalData.GetGuardianAttributeByGuardianID(regenMonster.cid).GuardianBaseID;
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterindex) == false)
            {
                Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", monsterindex));
                continue;
            }

            try
            {
                GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterindex];

                StartCoroutine(RegenNormalandEliteMonster(monsterAttribute, regenMonster,
                    regenMonster.nLev, regenMonster.nSkillLev, regenMonster.nAwakeLev, regenMonster.cid, regenMonster.deployIndex, cc, false));

                enemyGuardianIcons[cc++].gameObject.SetActive(true);


            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }
        }
    }
}
