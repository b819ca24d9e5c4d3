/*
 * Runs one play session of a stage as a scene singleton. Awake claims the static instance, and a
 * second copy destroys itself. The Start coroutine then waits for class data, bundles, login data
 * and StagePropertie's start flag; after that it wires the guardian HUD slots, preloads hero,
 * monster and sound resources, spawns the player characters and attack guardians, and plans which
 * spawned monsters carry guardian drops. Much per-run state is static (combo, earned gold, potion
 * counts, the yield-load table), so other code reads it through GHStage without the instance, and
 * Start zeroes it for each run. During play the class spawns coins that fly to the player, applies
 * timed buffs, queues guardian pickup alerts and fades boss music. On giving up it reports the run
 * to the server, and OnDestroy releases the instance and its lists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Server;
using System.Collections;
using static TG;

public class GHStage : MonoBehaviour
{
    public static readonly float HellModeAttackedEnableTimeRatio = 0.1f;

    /// <summary>
    /// maxCount follows the real entries, so its value equals their number (2).
    /// </summary>
    public enum DropItemType
    {
        hpPotionSmall,
        hpPotionMiddle,
        maxCount
    }

    /// <summary>
    /// Backing counter for GeneratPolyMorphID. It is raised before being returned, so the first
    /// call gives 1, the next 2, and so on. It belongs to the instance and is never reset here, so
    /// IDs are unique only within one GHStage.
    /// </summary>
    private int generatedPolyMorphID;
    public int GeneratPolyMorphID()
    {
        generatedPolyMorphID++;
        return generatedPolyMorphID;
    }

    /// <summary>
    /// startLevel and startExp are copied from the start character in Start, before any play, and
    /// handed out by GetStartLevelExp. Until Start reaches that point they are 0.
    /// </summary>
    private int startLevel;
    private int startExp;
    /// <summary>
    /// Bundle name of the boss track. StartBossBGM readies the bundle, loads the clip and plays it
    /// looping on the BGMPlayer's AudioSource.
    /// </summary>
    public string bossBgm;
    public float bossBgmStartVolume = 1f;
    /// <summary>
    /// FadeOutVolume scales its ramp by this value and sets the volume to it once the fade time has
    /// passed.
    /// </summary>
    public float bossBgmEndVolume = 0.5f;
    /// <summary>
    /// Length in seconds of the fade that StageClear starts through OnDieChangeBossBGM.
    /// </summary>
    public float bossBgmFadeOutTime = 3.0f;
    [System.Serializable]
    public class BgmConfig
    {
        public int minStageID;
        public int maxStageID;
        public string bgmResourcePath = "Sound/soundFilename";
        public float volume = 1f;
    }
    /// <summary>
    /// Static per-run usage counters. Start zeroes them once the buff bundles are ready, so they
    /// describe only the current stage even though they outlive the instance.
    /// </summary>
    public static int useHpPotionCount = 0;
    public static int useMpPotionCount = 0;
    public static int useRevivePlayerCount = 0;
    public static int useReviveGuardianCount = 0;
    public static bool useAutoSkill = false;
    public GHSoundType stageDoorOpenSound;
    public GHSoundType dungeonDoorOpenSound;
    /// <summary>
    /// Bundle names of buff effects. StartBuffTimer picks the defence or the critical one by skill
    /// option, and OnInstanceBuffCo picks the HP or the SP recovery one. Start readies all four
    /// bundles before it resets the run counters.
    /// </summary>
    public string defenceBuffEffect = "WarriorBuff";
    public string criticalBuffEffect = "ArcherBuff";
    public string hpRecoveryEffect = "MagicianBuff";
    public string spRecoveryEffect;
    /// <summary>
    /// Overwritten by InitStageAttribute from StagePropertie.StageID during Start, so an inspector
    /// value would have no effect.
    /// </summary>
    [HideInInspector]
    public int stageID;
    public static int gCurrentStage = 1;
    /// <summary>
    /// Set by InitStageAttribute for Stage and WindowDungeon only. Other modes, or IDs that match
    /// no case, leave it at the enum's default value.
    /// </summary>
    private DungeonDifficult difficult;
    public DungeonDifficult Difficult { get { return difficult; } }
    /// <summary>
    /// The live stage. Awake sets it on the first GHStage, and OnDestroy of that same object clears
    /// it. Static wrappers such as IsFight read it.
    /// </summary>
    public static GHStage instance = null;
    /// <summary>
    /// Scene chosen by the last give-up request. SendStageGiveUpRequest stores it before it sends
    /// the message.
    /// </summary>
    public static StageKind nextScene = StageKind.MenuMain;
    /// <summary>
    /// Reset to false when a new instance claims the singleton. LoadAttackerGuardian sets it true 2
    /// seconds after it has spawned the guardians.
    /// </summary>
    public static bool useableGuardianRevival = false;
    /// <summary>
    /// Latch for SendIsJungSang. Once it is true, later calls send nothing.
    /// </summary>
    private bool sendState = false;
    /// <summary>
    /// Gold from coins picked up in this run. MoveToPlayerCo adds to it when a coin is flagged to
    /// count. The give-up request moves it into its nGold field and zeroes it.
    /// </summary>
    public static int stageEarnedMoney;
    public static int rankMuliplyGiftGold;

    /// <summary>
    /// First MaxCombo quest of the stage's dungeon, picked in Start in Stage mode. The
    /// MaxComboCount setter clears it once the combo reaches its target, so the notice shows once.
    /// </summary>
    private DungeonQuestInfo maxComboQuest = null;
    public static int maxComboCount = 0;
    /// <summary>
    /// Run statistics that the give-up request narrows to short and sends as combo, attack count
    /// and technical values.
    /// </summary>
    public static int playerAttackedNumber = 0;
    public static int sumSkillDamage = 0;
    public static int helperDieCount = 0;
    /// <summary>
    /// Maps an ID to a count. GetGuardianCount adds up the counts, so {7:2, 9:1} gives 3. It is
    /// created in Awake and cleared and dropped in OnDestroy.
    /// </summary>
    public Dictionary<int, int> getGuardianID;

    /// <summary>
    /// Preload progress table shared by the gather coroutines. Each load adds a key with false and
    /// later sets it to true, and LoadUsingMonster polls until no value is false. Awake clears it
    /// for each new stage.
    /// </summary>
    public static Dictionary<int, bool> yieldLoadState = new Dictionary<int, bool>();
    /// <summary>
    /// Next key for yieldLoadState. It is never reset, so keys keep rising across stages while the
    /// table itself is cleared.
    /// </summary>
    public static int yieldLoadIndex = 0;
    public Player player;
    public GameObject breakRewardItemSmall;
    public GameObject breakRewardItemMiddle;
    /// <summary>
    /// Created in Awake when null and released in OnDestroy.
    /// </summary>
    public BetterList<MonsterFSM> bossMonsters;
    public List<int> getItemID = new List<int>();

	/// <summary>
	/// Filled in Start from every object tagged WarpGate, after the heroes and guardians are
	/// loaded, and released in OnDestroy.
	/// </summary>
	public BetterList<WarpGate> warpGateList;

    /// <summary>
    /// Nine formation offsets on a 2-unit grid in x and z, with slot 0 at the spawn point itself.
    /// Party members use the slot of their index in PartyPlayManager's UserInfoList, so index 4
    /// lands at (-4,0,2). Indexes past 8 are either skipped or wrapped with a modulo, depending on
    /// the caller.
    /// </summary>
    public static Vector3[] networkActorPos = new Vector3[] 
    {
        new Vector3(0f,0f,0f), //1
        new Vector3(-2f,0f,0f),  //2
        new Vector3(0f,0f,2f),  //3
        new Vector3(-2f,0f,2f),  //4
        new Vector3(-4f,0f,2f),  //5
        new Vector3(-4f,0f,0f),  //6
        new Vector3(0f,0f,-2f),  //7
        new Vector3(-2f,0f,-2f),  //8
        new Vector3(-4f,0f,-2f)}; //9

    public int spawnTriggerCount;
    /// <summary>
    /// While true, SendStageGiveUpRequest returns without sending anything.
    /// </summary>
    public bool isSendStageResultRequest;

    public int limitGoblinCount = 100;
    /// <summary>
    /// Cleared by StageClear.
    /// </summary>
    public bool spawnMonster = true;
    /// <summary>
    /// Experience earned per class, indexed by the integer value of the class type. The give-up
    /// request reads the start character's slot, so class types must be 0 to 2 to fit the three
    /// slots.
    /// </summary>
    public ObscuredInt[] getExp = new ObscuredInt[3];
    public ClickTargetType previousClickTargetType = ClickTargetType.Player;

    private bool isStageClear;
    public bool IsStageClear { get { return isStageClear; } set { isStageClear = value; } }
    /// <summary>
    /// Chat messages for high-grade guardian drops that come in before the clear result.
    /// OnReceiveStageClearResult sends them all.
    /// </summary>
    private List<string> getGuardianStringList;

    // 네트워킹
    public static bool isControlCharacter = true;
    /// <summary>
    /// HUD guardian slots, created with five entries in Start. In BossRaid and WindowDungeon the
    /// fifth slot stays null because that panel has only four. Guardian loaders link spawned
    /// guardians to these slots by index.
    /// </summary>
    public MatchAttackMonster[] helperGuardians;
    /// <summary>
    /// False while Start runs and true once the monster gold and exp ratios are summed, or at the
    /// end of Start in modes that do no drop planning. GetisSetEndMonsterRatio exposes it.
    /// </summary>
    private bool isSetEndMonsterRatio;
    /// <summary>
    /// Set from outside through Get_Loding_UI. Start waits for its UI to go inactive before it
    /// plans drops.
    /// </summary>
    private LoadingAnimatiion LoadingAnimation;

    /// <summary>
    /// Set to true only at the end of GatherPreLoadHero. Start waits on it before it hands control
    /// to the player.
    /// </summary>
    private bool isokPreLoadHero = false;

    // 네트워킹
    private Vector3 spawnPosition;

    /// <summary>
    /// Filled only in Stage mode. InitStageAttribute reads its DungeonType, so it must be set
    /// before that call.
    /// </summary>
    public GlobalData.DungeonAttribute dungeonAttribute;

    private GHGlobal gHGlobal;
    /// <summary>
    /// Time before which no new guardian pickup alert may show. GetGuardian moves it forward after
    /// each alert.
    /// </summary>
    private float getGuardianNextEnableTime;
    /// <summary>
    /// When true, Start launches the hero, monster and resource preload coroutines.
    /// </summary>
    private bool preLoadResource = true;

    // The preload is done once the heroes are gathered, or at once when nothing is preloaded.
    public bool CompletePreloadResource
    {
        get { return !preLoadResource || isokPreLoadHero; }
    }

    // Whether monsters are restored when the warp gate is entered; a network restore of the
    // stage raid turns it off.
    public static bool MonsterRestoreOnWarpGate = true;

    /// <summary>
    /// Sends ServerMessage.SendIsJungSang() at most once per stage instance. sendState latches true before the
    /// send, so later calls from OnDestroy or the delayed coroutine do nothing.
    /// </summary>
    public static void SendIsJungSang()
    {
        if (instance == null)
        {
            return;
        }
        if (instance.sendState)
        {
            return;
        }
        instance.sendState = true;
        if (ServerMessage.instance != null)
        {
            ServerMessage.instance.SendIsJungSang();
        }
    }

    /// <summary>
    /// Total gold of the run: the rank gift plus the coins picked up. A gift of 200 and 1000 earned
    /// gives 1200. Negative parts are logged as errors but are still added in.
    /// </summary>
    public static int StageEarnedGold()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("GHStage.rankMuliplyGiftGold = {0}, GHStage.stageEarnedMoney = {1}", rankMuliplyGiftGold, stageEarnedMoney));
        }
        if (rankMuliplyGiftGold < 0)
        {
            Debug.LogError(string.Format("GHStage.rankMuliplyGiftGold < 0 :: {0}", rankMuliplyGiftGold));
        }
        if (stageEarnedMoney < 0)
        {
            Debug.LogError(string.Format("GHStage.stageEarnedMoney < 0 :: {0}", stageEarnedMoney));
        }
        return rankMuliplyGiftGold + stageEarnedMoney;
    }

    /// <summary>
    /// Works out to rankMuliplyGiftGold, the part beyond the coins picked up. With the numbers
    /// above, 1200 - 1000 = 200. It goes through StageEarnedGold, so that method's logging also
    /// runs.
    /// </summary>
    public static int AddResultGold()
    {
        return StageEarnedGold() - stageEarnedMoney;
    }

    /// <summary>
    /// The setter reads instance, so it needs a live stage. It shows the max-combo notice the first
    /// time a value reaches the quest target and then drops the quest so it never shows again. A
    /// target of 50 fires on 50, or on a jump from 48 to 53. Start's reset to 0 fires only for a
    /// target of 0 or below.
    /// </summary>
    public static int MaxComboCount
    {
        get
        {
            return maxComboCount;
        }
        set
        {
            if (instance.maxComboQuest != null && instance.maxComboQuest.questValue <= value)
            {
                if (StageNoticeUI.instance != null)
                {
                    StageNoticeUI.instance.ShowMessage(string.Format(GetLoc.Get("GHStage_최대콤보달성"), instance.maxComboQuest.questValue));
                }
                instance.maxComboQuest = null;
            }
            maxComboCount = value;
        }
    }

    public int GetGuardianCount()
    {
        int count = 0;
        foreach (int guardianCount in getGuardianID.Values)
        {
            count += guardianCount;
        }
        return count;
    }

    // 2013.11.02 현재 온라인/오프라인 상관없이 GiveUp Request함수를 호출하고있기 때문에 false기본값이 필요해짐.
    public void SendStageGiveUpRequest(StageKind _nextScene, bool applicationEnd = false)
    {
        // For raid and boss games the room is exited even when RoomInfo is missing; that case is
        // only logged.
        if (StagePropertie.IsStageRaidOrBoss)
        {
            if (PartyPlayManager.instance.RoomInfo == null)
            {
                Debug.LogError("PartyPlayManager.instance.RoomInfo == null");
            }
            ServerMessage.SendExitRoom();

            StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo = false;

            SceneLoader.LoadScene(StageKind.MenuMain);
            return;
        }

        // Without a server connection object nothing is sent and no run state changes.
        if (ServerMessage.instance == null)
        {
            return;
        }

        // && binds tighter than ||. Nothing is sent once a result request went out. Outside Stage
        // mode nothing is sent unless the application is ending, so a closing app still reports a
        // non-Stage run.
        if (isSendStageResultRequest || !applicationEnd && StagePropertie.GameMode != GHGlobal.GameMode.Stage)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("isSendStageResultRequest == true || StagePropertie.GameMode != GHGlobal.GameMode.Stage, {0}, {1}",
                    isSendStageResultRequest == true, !(StagePropertie.GameMode == GHGlobal.GameMode.Stage)
                ));
            }
            return;
        }

        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("CancelBtnCB :: Time.timeScale = 1");
        }

        // Game time goes back to normal speed, fighting stops and the helper user info is cleared
        // before the request is built. All of this happens only on the paths that send.
        GHGlobal.TimeScale = 1f;
        nextScene = _nextScene;
        IsFight = false;
        GHGlobal.instance.HelperUserInfo = null;

        var req = new Server.MsgStruct.SMESSAGE_REQUEST_STAGE_GIVEUP();

        // The earned gold moves into the request and the static total is zeroed, so it is not
        // reported again by a later request in the same run.
        req.nGold = stageEarnedMoney;
        stageEarnedMoney = 0;
        // With no live stage the request carries -1 as the stage ID.
        req.nStageID = instance == null ? -1 : instance.stageID;
        // The rank is recalculated on the result UI and stored there before it is narrowed to
        // short with the play time. On application end both keep the request's default values.
        if (StageResultUI.instance != null && !applicationEnd)
        {
            StageResultUI.instance.rankNumber = StageResultUI.instance.calculateResult();
            req.sRank = (short)StageResultUI.instance.rankNumber;
            req.sPlayTime = (short)StageResultUI.instance.playTime;
        }
        // Each statistic is narrowed to short for the message.
        req.sCombo = (short)MaxComboCount;
        req.sAttackCount = (short)playerAttackedNumber;
        req.sTechnical = (short)sumSkillDamage;

        req.eCharacter = new CHARACTER.ENTITY();
        // The reported character is the start character. Its entity ID is characterUID and its
        // experience is the getExp slot for its class type.
        Client.ClassAttribute classAttribute = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
        req.eCharacter.cid = (int)classAttribute.classType;
        req.eCharacter.eid = classAttribute.characterUID;
        req.eCharacter.iExp = (int)getExp[(int)classAttribute.classType];

        // On application end the request goes out with NULL_REQUEST and no callback, and the quest
        // sync flag is not set.
        if (applicationEnd)
        {
            ServerMessage.instance.SendStageGiveUpRequest(req, Definition.Protocol.NULL_REQUEST, null);
            return;
        }

        // The normal path registers OnReceiveStageGiveUpResult for the reply and then sets
        // GHGlobal.SyncQeust.
        ServerMessage.instance.SendStageGiveUpRequest(req, Definition.Protocol.CGNETMESSAGE_RESULT_STAGE_GIVEUP, ServerMessage.instance.OnReceiveStageGiveUpResult);

        GHGlobal.SyncQeust = true;
    }

    public void SendStageGiveUpRequestWindowDungeon()
    {
        GHMenu.instance.HideMenu();
    }

    /// <summary>
    /// Returns the scene object with exactly this name, or else one with the lower-case name. Only
    /// if neither exists does it load the bundle object and instantiate it. The new copy is renamed
    /// to resourceName, so the first lookup finds it on the next call, and it is taken out of
    /// StagePropertie.destroyOnUnloadObjects. If the bundle has no such object it warns and returns
    /// null.
    /// </summary>
    public static UnityEngine.GameObject InstantiateSingletonObject(string resourceName)
    {
        UnityEngine.GameObject item = GameObject.Find(resourceName);

        if (item != null)
        {
            return item;
        }

        item = GameObject.Find(resourceName.ToLower());

        if (item == null)
        {
            UnityEngine.Object bundleObject = BundleManager.Load(resourceName, typeof(UnityEngine.GameObject));
            if (bundleObject == null)
            {
                Debug.LogWarning(string.Format("{0} bundleObject == null", resourceName));
                return null ;
            }
            item = (GameObject)ResourceManager.Instantiate(bundleObject);
            item.name = resourceName;
            StagePropertie.destroyOnUnloadObjects.Remove(item);
        }
        return item;
    }

    /// <summary>
    /// 각각 4,9스테이지별 클리어할 때 Mat에 이벤트를 넘기기 위한 상태변수.
    /// </summary>
    private enum MatStageClear
    {
        NotInit,
        SendComplete,
    }
    /// <summary>
    /// Static, so each measurement key is sent at most once per process. StageClear also checks a
    /// PlayerPrefs flag, which limits it to once per device.
    /// </summary>
    private static MatStageClear sendMatClear5Stage = MatStageClear.NotInit;
    private static MatStageClear sendMatClear10Stage = MatStageClear.NotInit;

    /// <summary>
    /// Only the object that is the live instance clears the static reference and its lists. A
    /// duplicate returns early, logging an error on PC unless the mode is StageRaidBoss, and leaves
    /// the live stage untouched.
    /// </summary>
    void OnDestroy()
    {
        // SendIsJungSang() runs before the duplicate check, so even a duplicate being destroyed may trigger the
        // send for the live instance.
        SendIsJungSang();
        
        if (instance != null && instance.gameObject != gameObject)
        {
            if (Is.PcsPC && StagePropertie.GameMode != GHGlobal.GameMode.StageRaidBoss)
            {
                Debug.LogError(string.Format("StageRaidBoss 가 아니다: {0}", StagePropertie.GameMode));
            }
            return;
        }

        // instance becomes null first, so IsFight, IsArenaReady and IsInitInstance read false from
        // here on, and setting IsFight does nothing.
        instance = null;
        GHGlobal.SyncQeust = true;

        // The lists are released and nulled, so code that still holds this object after
        // destruction sees null rather than stale entries.
        if (getGuardianID != null)
        {
            getGuardianID.Clear();
            getGuardianID = null;
        }

        if (bossMonsters != null)
        {
            bossMonsters.Release();
            bossMonsters = null;
        }

        if (warpGateList != null)
        {
            warpGateList.Release();
            warpGateList = null;
        }
    }

    /// <summary>
    /// Hands out the level and experience that Start recorded before play. They are 0 if Start has
    /// not reached that step.
    /// </summary>
    public void GetStartLevelExp(out int level, out int exp)
    {
        level = startLevel;
        exp = startExp;
    }

    /// <summary>
    /// Coroutine in which each while loop yields one frame until another system is ready, so the
    /// steps below run in this order across frames. The preload coroutines it starts run alongside
    /// it; only the hero preload is awaited, through isokPreLoadHero.
    /// </summary>
    IEnumerator Start()
    {
        isSetEndMonsterRatio = false;
        // AttackMonster mode marks the SendIsJungSang() send as already done, so it is never sent in that mode.
        sendState = StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster;

        // Waits for the class table to be filled, then records the start character's level and
        // experience before play changes them.
        while (GHGlobal.classAttributeMap.Count == 0)
        {
            yield return null;
        }

        Client.ClassAttribute classAttribute = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
        this.startLevel = classAttribute.Level;
        this.startExp = (int)classAttribute.Exp;

        // Waits until the bundle manager has finished loading and the login data is in.
        while(!BundleManager.LoadComplete
            || !GHGlobal.instance.initLoginData
            )
        {
            yield return null;
        }

        helperGuardians = new MatchAttackMonster[5];

        // Nothing below runs until StagePropertie reports that the stage has started.
        while(!StagePropertie.instance.StageStart)
        {
            yield return null;
        }

        string _uiAncherName = string.Empty;

        // BossRaid and WindowDungeon use the boss raid deck panel, with the first slot's skill
        // text moved to a position set per mode. Other modes use the match-attack panel, which is
        // the only one that has a fifth slot.
        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid
            || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon
            )
        {
            _uiAncherName = "Camera/NoneStaticPanel/TopRightAnchor/BossRaidDeck";

            Transform skillTextTransform = StageUIRoot.instance.transform.FindChild("Camera/NoneStaticPanel/TopRightAnchor/BossRaidDeck/Monster1/SkillText").transform;

            if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
            {
                skillTextTransform.localPosition = new Vector3(-46, -10, -10);
            }
            else if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
            {
                skillTextTransform.localPosition = new Vector3(-46, -47, -10);
            }
        }
        else
        {
            _uiAncherName = "Camera/NoneStaticPanel/TopRightAnchor/MatchAttackMosnter";
        }

        // The chosen panel must contain children Monster1 to Monster4, plus Monster5 for the match
        // panel, or the lookups below fail.
        Transform ancherTransform = StageUIRoot.instance.transform.FindChild(_uiAncherName).transform;

        helperGuardians[0] = ancherTransform.Find("Monster1").GetComponent<MatchAttackMonster>();
        helperGuardians[1] = ancherTransform.Find("Monster2").GetComponent<MatchAttackMonster>();
        helperGuardians[2] = ancherTransform.Find("Monster3").GetComponent<MatchAttackMonster>();
        helperGuardians[3] = ancherTransform.Find("Monster4").GetComponent<MatchAttackMonster>();
        if(StagePropertie.GameMode != GHGlobal.GameMode.BossRaid
            && StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon
            )
        {
            helperGuardians[4] = ancherTransform.Find("Monster5").GetComponent<MatchAttackMonster>();
        }
        // The panel is shown before the unused slots inside it are hidden.
        ancherTransform.gameObject.SetActive(true);

        GHMenu.instance.InitValue();

        if (StagePropertie.GameMode != GHGlobal.GameMode.StageRaidBoss)
        {
            // 사용하지 않는 가디언 창 감추기
            for (int i = 0; i < helperGuardians.Length; ++i)
            {
                if (helperGuardians[i] != null)
                {
                    helperGuardians[i].gameObject.SetActive(false);
                }
            }
        }

        // In Stage mode the dungeon row for the stage ID must exist. The first MaxCombo quest in
        // its list becomes the tracked combo quest.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage)
        {
            dungeonAttribute = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID];
            for (int i = 0; i < dungeonAttribute.questInfos.Count; ++i)
            {
                if (dungeonAttribute.questInfos[i].questType == DungeonQuestType.MaxCombo)
                {
                    maxComboQuest = dungeonAttribute.questInfos[i];
                    break;
                }
            }
        }
        else
        {
            // Other modes hide the scene title animation when it exists.
            if (SceneTitleAnimation.instance)
            {
                SceneTitleAnimation.instance.gameObject.SetActive(false);
            }
        }

        // Must come after dungeonAttribute is assigned above, because the Stage branch reads its
        // DungeonType.
        InitStageAttribute();

        // The three preloads run in parallel with the rest of Start. Monster and resource
        // preloading are not waited on here.
        if (preLoadResource)
        {
            StartCoroutine(LoadUsingHero());
            StartCoroutine(LoadUsingMonster());
            StartCoroutine(LoadUsingResource());
        }

        // Each buff effect bundle is readied in turn, unless it is already at the current version.
        if (!BundleManager.IsVersionAssetBundle(defenceBuffEffect))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(defenceBuffEffect));
        }
        if (!BundleManager.IsVersionAssetBundle(criticalBuffEffect))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(criticalBuffEffect));
        }
        if (!BundleManager.IsVersionAssetBundle(hpRecoveryEffect))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(hpRecoveryEffect));
        }
        if (!BundleManager.IsVersionAssetBundle(spRecoveryEffect))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(spRecoveryEffect));
        }

        // The per-run statics are zeroed here. The MaxComboCount setter reads instance, which
        // Awake has already set. The quest sync flag and the kill count are reset too.
        MaxComboCount = 0;
        GHStage.stageEarnedMoney = 0;
        playerAttackedNumber = 0;
        sumSkillDamage = 0;
        helperDieCount = 0;
        useHpPotionCount = 0;
        useMpPotionCount = 0;
        useRevivePlayerCount = 0;
        useReviveGuardianCount = 0;
        gHGlobal = GHGlobal.instance;

        GHGlobal.SyncQeust = false;
        GameInfo.KilledMonster = 0;

        // Player heroes load in these modes. WindowDungeon loads them only when its dungeon has at
        // least one hunter; otherwise no hero is spawned here.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage
            || StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar
            || StagePropertie.GameMode == GHGlobal.GameMode.BossRaid
            || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
        {
            yield return StartCoroutine(LoadPlayer());
        }
        else if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon
            && GHGlobal.windowdungeonData.currentWindowDungeonInfo.HunterCount > 0
            )
        {
            yield return StartCoroutine(LoadPlayer());
        }

        if (GHGlobal.AutoControlMode && Player.IsEnableAutoControllButton() && AutoControlButton.instance)
        {
            if (AutoControlButton.instance)
            {
                AutoControlButton.instance.SetActiveEffect(true);
            }
            else
            {
                Debug.LogWarning("AutoControlButton.instance == null", transform);
            }
        }

        // While the tutorial's current step index is below 2160, auto control is switched off and
        // the auto button's effect is cleared.
        if (TutorialProcess.instance != null)
        {
            if (TutorialProcess.instance.currentStep.Index < 2160)
            {
                GHGlobal.SetAutoControlMode(false, false);
                if (AutoControlButton.instance)
                {
                    AutoControlButton.instance.SetActiveEffect(false);
                }
            }
        }

        // Waits for the hero preload and for a selected player, except in a WindowDungeon with no
        // hunters, where LoadPlayer did not run.
        bool isWaitLoadHero = true;
        if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
        {
            if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.HunterCount < 1)
            {
                isWaitLoadHero = false;
            }
        }

        if (isWaitLoadHero)
        {
            while (!isokPreLoadHero)
            {
                yield return null;
            }

            while (Player.SelectPlayer == null)
            {
                yield return null;
            }
        }

        // In a network game nothing happens here. In a local game auto control is started at once
        // when the auto button is enabled.
        if (PartyPlayManager.IsNetworkGameMode)
        {

        }
        else
        {
            if (Player.IsEnableAutoControllButton()) //오토하이브 첫 시작시키기
            {
                Attackable.StartAutoControllMode();
            }
        }

        // BossRaid starts the raid guardian load without waiting, since that load itself waits for
        // IsFight. Other attacker modes wait until their guardians are spawned.
        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
        {
            BeginLoadRaidGuardian();
        }
        else if (StagePropertie.LoadAttackerStageMode)
        {
            yield return StartCoroutine(LoadAttackerGuardian());
        }

        {
            // Every object tagged WarpGate is expected to carry a WarpGate component; if one does
            // not, null is added to the list.
            GameObject[] game = GameObject.FindGameObjectsWithTag("WarpGate");
            foreach (GameObject obj in game)
            {
                warpGateList.Add(obj.GetComponent<WarpGate>());
            }
        }

        // Waits while the loading animation UI is still active, then one more frame.
        if (LoadingAnimation != null)
        {
            while (LoadingAnimation.Get_is_UIactive() == true)
            {
                yield return null;
            }
        }

        yield return null;

        // Plans which spawned monster carries each drop guardian. It counts the regenerating
        // spawns per monster ID, sums their gold and exp ratios weighted by spawn count, then
        // picks a random spawn index of each guardian's base monster. A monster placed at two
        // points with counts 3 and 2 totals 5, so Random.Range(0, 5) picks 0 to 4.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage && gHGlobal.dropGuardianID.Count > 0)
        {
            Dictionary<int, int> spawnMonsterCounts = new Dictionary<int, int>();
            float sumExpRatio = 0f;
            float sumGoldRatio = 0f;
            foreach (SpawnPoint spawnPoint in SpawnPoint.SpawnMonsterPoints)
            {
                // Points that do not regenerate are left out of the counts and the ratio sums.
                if (!spawnPoint.IsRegenable())
                {
                    continue;
                }
                if (spawnMonsterCounts.ContainsKey(spawnPoint.monsterID))
                {
                    spawnMonsterCounts[spawnPoint.monsterID] += spawnPoint.spawnCount;
                }
                else
                {
                    spawnMonsterCounts[spawnPoint.monsterID] = spawnPoint.spawnCount;
                }
                // Ratios are weighted by spawn count: a GoldRatio of 1.5 at a point spawning 3
                // adds 4.5.
                sumGoldRatio += GlobalData.instance.monsterAttributeMap[spawnPoint.monsterID].GoldRatio * spawnPoint.spawnCount;
                sumExpRatio += GlobalData.instance.monsterAttributeMap[spawnPoint.monsterID].ExpRatio * spawnPoint.spawnCount;
            }
            gHGlobal.sumMobGoldRatio = sumGoldRatio;
            gHGlobal.sumMobExpRatio = sumExpRatio;
            isSetEndMonsterRatio = true;

            // The previous plan is discarded before the new drop guardian list is planned.
            gHGlobal.dropMonsterMap.Clear();
            for (int i = 0; i < gHGlobal.dropGuardianID.Count; i++)
            {
                // Guardian IDs missing from the collect-rate table are skipped with a warning.
                if (!GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(gHGlobal.dropGuardianID[i]))
                {
                    Debug.LogWarning("no containKey");
                    continue;
                }

                int dropMonsterID = GlobalData.instance.guardianCollectRateAttributeMap[gHGlobal.dropGuardianID[i]].GuardianBaseID;
                if (!gHGlobal.dropMonsterMap.ContainsKey(dropMonsterID))
                {
                    gHGlobal.dropMonsterMap[dropMonsterID] = new DropMonserType();
                }

                // If the base monster does not regenerate in this stage, the error lists every
                // regenerating ID and this guardian is not planned.
                if (!spawnMonsterCounts.ContainsKey(dropMonsterID))
                {
                    string errorMessage = string.Format("드랍되는 몬스터 ID가 리젠되는 몬스터 중에 없습니다.\n dropMonsterID={0}, stageID={1}, spawnMonsterCount = {2}",
                        dropMonsterID, StagePropertie.instance.stageID, spawnMonsterCounts.Count);
                    foreach (int regenMonsterID in spawnMonsterCounts.Keys)
                    {
                        errorMessage = string.Format("{0} \n regenMonsterID = {1}", errorMessage, regenMonsterID);
                    }
                    Debug.LogError(errorMessage);
                    continue;
                }

                int spawnCount = spawnMonsterCounts[dropMonsterID];
                int dropIndex = Random.Range(0, spawnCount);
                IntIntData sameIndexData = gHGlobal.dropMonsterMap[dropMonsterID].dropIndexes.Find(x => x.m_int1 == dropIndex);
                // If another guardian already holds the picked index, the pick moves one step and
                // wraps. With 3 spawns a taken index 2 becomes 0 and a taken index 1 becomes 2.
                // With a single spawn there is no other slot, so the guardian is not planned.
                if (sameIndexData != null)
                {
                    if (spawnCount == 1)
                    {
                        continue;
                    }
                    if (dropIndex == spawnCount - 1)
                    {
                        dropIndex = 0;
                    }
                    else
                    {
                        dropIndex++;
                    }
                }
                // Each entry pairs the spawn index with the drop guardian ID.
                gHGlobal.dropMonsterMap[dropMonsterID].dropIndexes.Add(new IntIntData(dropIndex, gHGlobal.dropGuardianID[i]));
            }
        }

        // Unless the send already happened (sendState starts true in AttackMonster mode), SendIsJungSang() is
        // sent once at a random time within the first 180 seconds of the stage.
        if (!sendState)
        {
            StartCoroutine(StartSendIsJungSang());
        }
        // Set again so that modes which skipped the planning also report the ratios as done.
        isSetEndMonsterRatio = true;

        // A network game waits for the fight to start, marks the load as complete, begins sending
        // load status, and in StageRaid shows the list of users still waiting.
        if (PartyPlayManager.IsNetworkGameMode)
        {
            while (!GHStage.IsFight)
            {
                yield return null;
            }

            PartyPlayManager.GameStatus = GameState.LoadComplete;
            ServerMessage.instance.StartSendLoad();

            if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
            {
                ServerMessage.ShowStageRaidWaitingUserList(PartyPlayManager.UserState.StagePlay);
            }
        }
    }

    /// <summary>
    /// Claims the singleton before any Start runs. SpawnPoint.ingSpawnMonsterInfo is cleared even
    /// by a duplicate that is about to destroy itself.
    /// </summary>
    void Awake()
    {
        SpawnPoint.ingSpawnMonsterInfo.Clear();
        if (instance == null)
        {
            // A new stage resets the revival flag and empties the yield-load table. yieldLoadIndex
            // is left as it is, so new keys never clash with old ones.
            useableGuardianRevival = false;

            yieldLoadState.Clear();

            instance = this;
            // The stage is registered in SceneLoader.needStopAllCorutineComponents.
            SceneLoader.needStopAllCorutineComponents.Add(this);

            if (getGuardianID == null)
            {
                this.getGuardianID = new Dictionary<int, int>();
            }
            if( bossMonsters == null)
            {
                bossMonsters = new BetterList<MonsterFSM>();
            }
            if (warpGateList == null)
            {
                warpGateList = new BetterList<WarpGate>();
            }

            // In StageRaid the stage object survives scene loads. The GHStage in a later raid
            // scene then takes the duplicate branch below, which logs no error for the raid modes.
            if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
            {
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        else
        {
            if (StagePropertie.GameMode != GHGlobal.GameMode.StageRaid
                && StagePropertie.GameMode != GHGlobal.GameMode.StageRaidBoss
                )
            {
                Debug.LogError("Already have GHStage, Destroy this gameobject", transform);
            }

            if (Is.PcsPC)
            {
                Debug.LogWarning(string.Format("Already have GHStage, Destroy this gameobject : {0}", StagePropertie.GameMode));
            }
            // return skips the setup below, so a duplicate never touches IsFight or
            // isControlCharacter.
            Destroy(gameObject);
            return;
        }

        // Stage and StageRaid start in the fighting state from Awake. Other modes set IsFight
        // elsewhere; LoadRaidGuardian and Start's network branch wait for it.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
        {
            IsFight = true;
        }
        
        isControlCharacter = true;

        GHGlobal.CheckAudioBufferIndex(3, 2);
    }

    void Update()
    {

    }

    public bool GetisSetEndMonsterRatio()
    {
        return isSetEndMonsterRatio;
    }

    IEnumerator StartSendIsJungSang()
    {
        yield return new WaitForSeconds((Random.value * 60 * 3));
        SendIsJungSang();
    }

    /// <summary>
    /// Started and stopped by name, so StopCoroutine can find it. A repeat call drops a load that
    /// is still running and begins again.
    /// </summary>
    public void BeginLoadRaidGuardian()
    {
        StopCoroutine("LoadRaidGuardian");
        StartCoroutine("LoadRaidGuardian");
    }

    /// <summary>
    /// Rebuilds the boss-raid guardians from the selected deck. Deck slots 0 to 3 and 4 to 7 form
    /// two rows that share HUD slots 0 to 3, and BossRaidWarManager.swapedMonster chooses which row
    /// is on the field. All existing user guardians are destroyed first, and each guardian is
    /// spawned only after the previous one has started.
    /// </summary>
    public IEnumerator LoadRaidGuardian()
    {
        MonsterFSM.DestroyAllUserGuardian();
        yield return null;
        RadeGuardianDeck raidGuardianDeck = GHGlobal.RaidGuardian.deck[GHGlobal.RaidGuardian.CurrentSelectIndex];

        // Before the fight starts, every filled deck slot is recorded in guardianIndexMap under
        // its guardian ID.
        for (int i = 0; i < raidGuardianDeck.guardians.Count; i++)
        {
            if (raidGuardianDeck.guardians[i].eid == 0)
            {
                continue;
            }
            Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(raidGuardianDeck.guardians[i].eid);
            BossRaidWarManager.instance.guardianIndexMap[guardianInfo.guardianID] = i;
        }

        while (!IsFight)
        {
            yield return null;
        }

        for (int i = 0; i < raidGuardianDeck.guardians.Count; i++)
        {
            RadeGuardianInfo raidGuardian = raidGuardianDeck.guardians[i];
            if (raidGuardian.eid == 0)
            {
                continue;
            }

            // Column and partner slot: i=5 gives deployedIndex 1 and otherIndex 1, the same column
            // in the other row; i=2 gives deployedIndex 2 and otherIndex 6.
            int otherIndex = (i < 4) ? i + 4 : i - 4;
            int deployedIndex = (i < 4) ? i : i - 4;

            // When swapped, only the back row (4 to 7) spawns; otherwise only the front row (0 to
            // 3) spawns.
            if (BossRaidWarManager.instance.swapedMonster)
            {
                if (i <= 3)
                    continue;
            }
            else
            {
                if (i >= 4)
                    continue;
            }


            Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(raidGuardian.eid);
            // The HUD icon is set even for a guardian whose raid state is Die, but a dead one is
            // not spawned.
            helperGuardians[deployedIndex].SetIconUID(guardianInfo.itemUID);

            if (BossRaidWarManager.instance.userGuardianInfo[i].state == BossRaidWarManager.RaidGuardianStateType.Die)
            {
                continue;
            }

            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID).GuardianBaseID];
            if (false == BundleManager.IsVersionAssetBundle(monsterAttribute.GuardianName))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));
            }

            // BossRaid is one of the modes in which LoadAttackGuardian keeps the guardian's own
            // level rather than capping it at the hero's.
            MonsterFSM guaridanFSM = LoadAttackGuardian(guardianInfo.guardianID, (int)guardianInfo.lev, guardianInfo.skillLev, helperGuardians[deployedIndex], false, true, guardianInfo, null, false);
            guaridanFSM.SetOwnerPlayer(Player.SelectPlayer);
            
            if (BossRaidWarManager.instance)
            {
                BossRaidWarManager.instance.guardianIndexMap[guaridanFSM.GuardianID] = i;

                MonsterFSM.AddUserGuardian(guaridanFSM);
            }

            // A guardian waiting to load moves to BeginLoad once it has spawned.
            if (BossRaidWarManager.instance.userGuardianInfo[i].state == BossRaidWarManager.RaidGuardianStateType.ReadyToLoad)
            {
                BossRaidWarManager.instance.userGuardianInfo[i].state = BossRaidWarManager.RaidGuardianStateType.BeginLoad;
            }

            // If the partner in the other row is alive but hidden, the new guardian takes its
            // position, so a swap appears in place. Otherwise it goes beside the player: columns 0
            // and 3 at x -7 and +7 with z 2, columns 1 and 2 at x -4 and +4 with z 0.2.
            if (BossRaidWarManager.instance.userGuardianInfo[otherIndex].state == BossRaidWarManager.RaidGuardianStateType.AliveHide)
            {
                guaridanFSM.transform.position = BossRaidWarManager.instance.userGuardianInfo[otherIndex].position;
            }
            else
            {
                Vector3 offsetPosition = Vector3.zero;
                switch (deployedIndex)
                {
                    case 0: offsetPosition = new Vector3(-7f, 0f, 2f); break;
                    case 1: offsetPosition = new Vector3(-4f, 0f, 0.2f); break;
                    case 2: offsetPosition = new Vector3(4f, 0f, 0.2f); break;
                    case 3: offsetPosition = new Vector3(7f, 0f, 2f); break;
                }
                guaridanFSM.transform.position = Player.SelectPlayer.transform.position + offsetPosition;
            }

            // Waits until the guardian has its HP bar mesh and has run its start, then plays the
            // swap effect at its position. The bundle load runs on the BundleManager object.
            while (!guaridanFSM.IsGotHitPointMesh())
            {
                yield return null;
            }

            while (!guaridanFSM.GetisOnStarted())
            {
                yield return null;
            }

            yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("swapGuardianEffect"));
            GameObject bundleObject = BundleManager.Load("swapGuardianEffect", typeof(GameObject)) as GameObject;
            ResourceManager.Instantiate(bundleObject, guaridanFSM.transform.position, Quaternion.identity);
        }

        // Once every guardian is placed, each HUD slot checks its guardian for death and every
        // user guardian is allowed to receive buffs.
        for (int i = 0; i < helperGuardians.Length; ++i)
        {
            if (helperGuardians[i] != null)
            {
                helperGuardians[i].CheckDie();
            }
        }

        for (int i = 0; i < MonsterFSM.userGuardians.Count; i++)
        {
            if (MonsterFSM.userGuardians[i] != null)
            {
                MonsterFSM.userGuardians[i].SetIsAbleBuff(true);
            }
        }
    }

    public void Get_Loding_UI(LoadingAnimatiion LoadingAnimatiioncs)
    {
        LoadingAnimation = LoadingAnimatiioncs;
    }

    /// <summary>
    /// Only Stage and InfiniteWar preload anything here. Stage also pools the spawn effects; both
    /// modes load the special attack text.
    /// </summary>
    IEnumerator LoadUsingResource()
    {
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
                PreLoadGameObject("SpawnEffect", true);
                PreLoadGameObject("SpawnEffectPre", true);
                PreLoadGameObject("MonsterGrave", true);
                if (false == BundleManager.IsVersionAssetBundle(GoblinHunterOption.instance.specialAttackTextName))
                {
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GoblinHunterOption.instance.specialAttackTextName));
                }
                BundleManager.Load(GoblinHunterOption.instance.specialAttackTextName);
                break;
            case GHGlobal.GameMode.InfiniteWar:
                PreLoadGameObject("MonsterGrave", true);
                if (false == BundleManager.IsVersionAssetBundle(GoblinHunterOption.instance.specialAttackTextName))
                {
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GoblinHunterOption.instance.specialAttackTextName));
                }
                BundleManager.Load(GoblinHunterOption.instance.specialAttackTextName);
                break;
        }
    }

    /// <summary>
    /// Static helper that runs on the live instance, so instance must be set before it is called.
    /// </summary>
    static void PreLoadGameObject(string resoruceName, bool isInsertLimitPool)
    {
        instance.StartCoroutine(PreLoadGameObjectCo(resoruceName, isInsertLimitPool));
    }

    /// <summary>
    /// Instantiates one copy, passes it to LimitPool.InsertPoolObject with 5 when asked, and
    /// deactivates it.
    /// </summary>
    static IEnumerator PreLoadGameObjectCo(string resoruceName, bool isInsertLimitPool)
    {
        if (false == BundleManager.IsVersionAssetBundle(resoruceName))
        {
            yield return instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(resoruceName));
        }
        GameObject go = BundleManager.InstantiateObject(resoruceName) as GameObject;
        if (isInsertLimitPool)
        {
            LimitPool.instance.InsertPoolObject(go, 5);
        }
        go.SetActive(false);
    }

    /// <summary>
    /// Hero preloading runs only for the listed modes; MonsterArena and GuildWar skip it.
    /// </summary>
    IEnumerator LoadUsingHero()
    {
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.BossRaid:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
                yield return StartCoroutine(GatherPreLoadHero());
                break;
            case GHGlobal.GameMode.MonsterArena:
            case GHGlobal.GameMode.GuildWar:
                break;
        }
    }

    /// <summary>
    /// Spawns the local player's main and sub attack guardians, plus other users' guardians in
    /// network games, and sets the HUD icons. In Stage mode the sub guardian comes from the friend
    /// helper when one is set, and otherwise from the owned sub guardian UID. WindowDungeon takes
    /// both UIDs from its own dungeon data. If nothing is found, the sub info keeps guardianID 0,
    /// which hides HUD slot 1 and spawns no sub guardian.
    /// </summary>
    public IEnumerator LoadAttackerGuardian()
    {
        Client.GuardianInfo subAttackGuardianInfo = new Client.GuardianInfo();
        long mainAttackGuardianUID = gHGlobal.userInfo.attackGuardianUID;
        long subAttackGuardianUID = gHGlobal.userInfo.subAttackGuardianUID;

        if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
        {
            mainAttackGuardianUID = GHGlobal.windowdungeonData.guardian01UID;
            subAttackGuardianUID = GHGlobal.windowdungeonData.guardian02UID;
        }

        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
                // A friend's guardian leaves itemUID at 0, which later selects the friend icon
                // path for HUD slot 1.
                if (gHGlobal.userInfo.friendInfo != null)
                {
                    subAttackGuardianInfo.guardianID = gHGlobal.userInfo.friendInfo.guardianID;
                    subAttackGuardianInfo.lev = gHGlobal.userInfo.friendInfo.guardianLevel;
                    subAttackGuardianInfo.skillLev = (int)gHGlobal.userInfo.friendInfo.guardianSkillLevel;

                    subAttackGuardianInfo.RuneCid1 = gHGlobal.userInfo.friendInfo.cidRune1;
                    subAttackGuardianInfo.RuneCid2 = gHGlobal.userInfo.friendInfo.cidRune2;
                    subAttackGuardianInfo.RuneCid3 = gHGlobal.userInfo.friendInfo.cidRune3;
                    subAttackGuardianInfo.RuneCid4 = gHGlobal.userInfo.friendInfo.cidRune4;

                    subAttackGuardianInfo.RuneLevel1 = gHGlobal.userInfo.friendInfo.sLevelRune1;
                    subAttackGuardianInfo.RuneLevel2 = gHGlobal.userInfo.friendInfo.sLevelRune2;
                    subAttackGuardianInfo.RuneLevel3 = gHGlobal.userInfo.friendInfo.sLevelRune3;
                    subAttackGuardianInfo.RuneLevel4 = gHGlobal.userInfo.friendInfo.sLevelRune4;
                    subAttackGuardianInfo.awakeLev = (int)gHGlobal.userInfo.friendInfo.guardianAwakeLevel;
                }
                else if (gHGlobal.guardianInfoMap.ContainsUID(subAttackGuardianUID))
                {
                    Client.GuardianInfo subGuardianInfo = gHGlobal.guardianInfoMap.GetByUID(subAttackGuardianUID);
                    subAttackGuardianInfo.itemUID = subGuardianInfo.itemUID;
                    subAttackGuardianInfo.guardianID = subGuardianInfo.guardianID;
                    subAttackGuardianInfo.lev = subGuardianInfo.lev;
                    subAttackGuardianInfo.skillLev = subGuardianInfo.skillLev;
                    subAttackGuardianInfo.runeEid1 = subGuardianInfo.runeEid1;
                    subAttackGuardianInfo.runeEid2 = subGuardianInfo.runeEid2;
                    subAttackGuardianInfo.runeEid3 = subGuardianInfo.runeEid3;
                    subAttackGuardianInfo.runeEid4 = subGuardianInfo.runeEid4;
                    subAttackGuardianInfo.awakeLev = subGuardianInfo.awakeLev;
                }
                break;
            case GHGlobal.GameMode.InfiniteWar:
                if (gHGlobal.guardianInfoMap.ContainsUID(subAttackGuardianUID))
                {
                    Client.GuardianInfo subGuardianInfo = gHGlobal.guardianInfoMap.GetByUID(subAttackGuardianUID);
                    subAttackGuardianInfo.itemUID = subGuardianInfo.itemUID;
                    subAttackGuardianInfo.guardianID = subGuardianInfo.guardianID;
                    subAttackGuardianInfo.lev = subGuardianInfo.lev;
                    subAttackGuardianInfo.skillLev = subGuardianInfo.skillLev;
                    subAttackGuardianInfo.runeEid1 = subGuardianInfo.runeEid1;
                    subAttackGuardianInfo.runeEid2 = subGuardianInfo.runeEid2;
                    subAttackGuardianInfo.runeEid3 = subGuardianInfo.runeEid3;
                    subAttackGuardianInfo.runeEid4 = subGuardianInfo.runeEid4;
                    subAttackGuardianInfo.awakeLev = subGuardianInfo.awakeLev;
                }
                break;

            case GHGlobal.GameMode.WindowDungeon:
                if (gHGlobal.guardianInfoMap.ContainsUID(subAttackGuardianUID))
                {
                    Client.GuardianInfo subGuardianInfo = gHGlobal.guardianInfoMap.GetByUID(subAttackGuardianUID);
                    subAttackGuardianInfo.itemUID = subGuardianInfo.itemUID;
                    subAttackGuardianInfo.guardianID = subGuardianInfo.guardianID;
                    subAttackGuardianInfo.lev = subGuardianInfo.lev;
                    subAttackGuardianInfo.skillLev = subGuardianInfo.skillLev;
                    subAttackGuardianInfo.runeEid1 = subGuardianInfo.runeEid1;
                    subAttackGuardianInfo.runeEid2 = subGuardianInfo.runeEid2;
                    subAttackGuardianInfo.runeEid3 = subGuardianInfo.runeEid3;
                    subAttackGuardianInfo.runeEid4 = subGuardianInfo.runeEid4;
                    subAttackGuardianInfo.awakeLev = subGuardianInfo.awakeLev;
                }
                break;
        }

        // Collects every guardian spawned here so the delayed check below can wait for all of them
        // to start.
        List<MonsterFSM> allUserGuardians = new List<MonsterFSM>(PartyPlayManager.instance.UserInfoList.Count + 2);

        if (PartyPlayManager.IsNetworkGameMode)
        {
            for (int i = 0; i < PartyPlayManager.instance.UserInfoList.Count; ++i)
            {
                CNetUserInfo item = PartyPlayManager.instance.UserInfoList[i];

                // Only other users are handled in this loop; the local user's guardians spawn
                // below.
                if (item.uid == GHGlobal.UserUID)
                    continue;

                // StageRaid loads only each user's first guardian, so that user's list must not be
                // empty. Other network modes load all of them.
                int loadGuardianCount = StagePropertie.GameMode == GHGlobal.GameMode.StageRaid ? 1 : item.guardians.Count;
                for (int j = 0; j < loadGuardianCount; j++)
                {
                    DATA_GUARDIAN_INFO guardianInfo = item.guardians[j];
                    Client.GuardianInfo _guardianInfo = new Client.GuardianInfo(0, guardianInfo.cid, guardianInfo.nLev, guardianInfo.iSkillLev, guardianInfo.iAwakeLev);

                    // A user's guardian goes to the networkActorPos slot of the user's list index,
                    // wrapped modulo 9, plus (1,0,1). This is the same grid slot that
                    // LoadRealTimeOtherPlayer gives that user's hero for indexes below 9.
                    int index = i % networkActorPos.Length;
                    var networkGuardian = LoadAttackGuardian(guardianInfo.cid, guardianInfo.nLev,
                        guardianInfo.iSkillLev, null, false, true, _guardianInfo,
                        (MessageVector3)(spawnPosition + networkActorPos[index] + new Vector3(1f, 0f, 1f)), true);

        // 2014.08.01 네트워킹 : 에이전트 ON
        networkGuardian.SetNetworkActor(item, true);
        // The network ID is the guardian's entity ID, and the user's uid is added to the object
        // name.
        networkGuardian.NetworkID = guardianInfo.eid;
        allUserGuardians.Add(networkGuardian);
        networkGuardian.name = networkGuardian.name + "_" + item.uid;

        // tt is captured by the delegates. The condition is true while that user's player is still
        // null, and the action makes that player the guardian's owner.
        var tt = item;
        GlobalDelegate.instance.DeleayFunctionCall(() => { return tt.player == null; }, () =>
        {
            networkGuardian.SetOwnerPlayer(tt.player, true);
        });
    }
            }
        }

        // HUD slot 1 shows an owned guardian by its item UID, or a friend's guardian from its ID,
        // level, skill and awake level, and is hidden when there is no sub guardian. Slots 2 and 3
        // are hidden.
        helperGuardians[0].SetIconUID(mainAttackGuardianUID);
        if (subAttackGuardianInfo.guardianID != 0)
        {
            if (subAttackGuardianInfo.itemUID != 0)
            {
                helperGuardians[1].SetIconUID(subAttackGuardianInfo.itemUID);
            }
            else
            {
                helperGuardians[1].SetIconByFriendGuardianID(subAttackGuardianInfo.guardianID, (int)subAttackGuardianInfo.lev,
                    subAttackGuardianInfo.skillLev, subAttackGuardianInfo.awakeLev, true, 0L);
            }
        }
        else
        {
            helperGuardians[1].gameObject.SetActive(false);
        }

        helperGuardians[2].gameObject.SetActive(false);
        helperGuardians[3].gameObject.SetActive(false);


        MonsterFSM mainAttackMonsterFSM = null;
        // The main guardian spawns only when its UID is an owned guardian. In a network game it is
        // placed at the local user's grid slot plus (1,0,1); otherwise pos stays null and
        // LoadAttackGuardian places it behind the player.
        if (gHGlobal.guardianInfoMap.ContainsUID(mainAttackGuardianUID))
        {
            Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(mainAttackGuardianUID);
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID).GuardianBaseID];
            if (false == BundleManager.IsVersionAssetBundle(monsterAttribute.GuardianName))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));
            }

            MessageVector3 pos = null;
            if (PartyPlayManager.IsNetworkGameMode)
            {
                var index = PartyPlayManager.instance.UserInfoList.FindIndex(x => x.uid == gHGlobal.userInfo.userUID);
                if (index != -1)
                {
                    pos = (MessageVector3)(spawnPosition + networkActorPos[index] + new Vector3(1f, 0f, 1f));
                }
            }
            mainAttackMonsterFSM = LoadAttackGuardian(guardianInfo.guardianID, (int)guardianInfo.lev,
                guardianInfo.skillLev, helperGuardians[0], false, true, guardianInfo, pos , false);

            allUserGuardians.Add(mainAttackMonsterFSM);
            SetLocalUserMainGuardian(mainAttackMonsterFSM, guardianInfo);
        }

        MonsterFSM subAttackMonsterFSM = null;
        // The sub guardian spawns only when its ID is in the collect-rate table. It is placed
        // ahead of the player as a friend helper and is stored in the player's helper slot 1.
        if (GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(subAttackGuardianInfo.guardianID))
        {
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(subAttackGuardianInfo.guardianID).GuardianBaseID];
            if (false == BundleManager.IsVersionAssetBundle(monsterAttribute.GuardianName))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));
            }

            subAttackMonsterFSM = LoadAttackGuardian(subAttackGuardianInfo.guardianID,
                (int)subAttackGuardianInfo.lev, subAttackGuardianInfo.skillLev, helperGuardians[1], true, true, subAttackGuardianInfo);
            subAttackMonsterFSM.SetOwnerPlayer(Player.SelectPlayer, true);

            allUserGuardians.Add(subAttackMonsterFSM);
            if(Player.SelectPlayer != null && subAttackMonsterFSM != null) 
            {
                Player.SelectPlayer.helperGuardians[1] = subAttackMonsterFSM;
            }
        }

        // A revival item marks both local guardians. The flag is then cleared whether or not any
        // guardian spawned, so the item applies to this load only.
        if (GHGlobal.instance.useGuardianRevivalItem)
        {
            if (mainAttackMonsterFSM != null)
            {
                mainAttackMonsterFSM.haveRevivalItem = true;
            }
            if (subAttackMonsterFSM != null)
            {
                subAttackMonsterFSM.haveRevivalItem = true;
            }
        }
        GHGlobal.instance.useGuardianRevivalItem = false;

        // Every player's helper guardians get their attribute refreshed by guardian ID before the
        // player's upgrade values are set up again.
        foreach (Player item in Player.AllPlayers)
        {
            Player player = item;
            if (player != null)
            {
                for(int i = 0; i < player.helperGuardians.Length; ++i)
                {
                    if(player.helperGuardians[i] == null || player.helperGuardians[i].guardianID == 0)
                    {
                        continue;
                    }
                    player.helperGuardians[i].guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(player.helperGuardians[i].guardianID);
                }

                player.InitUpgradeValue(null);
            }
        }

        // The condition stays true while any spawned guardian has not started yet; the action is
        // empty.
        GlobalDelegate.instance.DeleayFunctionCall(() =>
        {
            for (int i = 0; i < allUserGuardians.Count; i++)
            {
                MonsterFSM fsm = allUserGuardians[i];
                if (fsm == null)
                {
                    continue;
                }

                if (!fsm.GetisOnStarted())
                {
                    return true;
                }
            }
            return false;
        }, () =>
        {
        });

        // Guardian revival becomes usable 2 seconds after this point.
        GlobalDelegate.instance.DeleayFunctionCall(2f, () =>
        {
            useableGuardianRevival = true;
        });
    }

    /// <summary>
    /// Gives the main guardian its item UID as network ID, makes the selected player its owner and
    /// stores it in the player's helper slot 0.
    /// </summary>
    public static void SetLocalUserMainGuardian(MonsterFSM monsterFsm1, Client.GuardianInfo guardianInfo)
    {
        monsterFsm1.NetworkID = guardianInfo.itemUID;
        monsterFsm1.SetOwnerPlayer(Player.SelectPlayer, true);
        if (Player.SelectPlayer != null && monsterFsm1 != null)
        {
            Player.SelectPlayer.helperGuardians[0] = monsterFsm1;
        }
    }

    /// <summary>
    /// Spawns one guardian and sets it up. It returns null without spawning when the ID is 0, when
    /// GHGlobal is missing, or when there is no selected player outside MonsterArena and
    /// WindowDungeon. Callers that go on to use the result need these conditions to hold.
    /// </summary>
    public static MonsterFSM LoadAttackGuardian(int matchAttackGuardianID, int monsterLevel,
        int guardianSkillLevel, MatchAttackMonster matchAttackMonster, bool isSubGuardian,
        bool isAlly, Client.GuardianInfo _guardianinfo, MessageVector3 regenPosition = null, bool networkGuardian = false)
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
        if (Player.SelectPlayer == null && 
            StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena &&
            StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon
            )
        {
            Debug.LogWarning("Player.SelectPlayer == null");
            return null;
        }

        // Local guardians outside MonsterArena and BossRaid are capped at the start character's
        // level: a hero at 30 with a guardian at 45 gives 30, and a guardian at 20 stays 20.
        // Network guardians keep their own level.
        int guardianLevel = monsterLevel;
        if (!networkGuardian &&
            StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena
            && StagePropertie.GameMode != GHGlobal.GameMode.BossRaid)
        {
            guardianLevel = Mathf.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level, monsterLevel);
        }

        GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(matchAttackGuardianID);
        // Without a given position the main guardian goes 3 units behind the player along a base
        // direction and the sub guardian 3 units ahead. The base direction is +x, but in Stage and
        // StageRaid it is the unit vector from the start point, or the nearest high-priority
        // waypoint, to the player. A player at (10,0,0) with the start at the origin puts the main
        // at (7,0,0) and the sub at (13,0,0).
        if (regenPosition == null)
        {
            if (Player.SelectPlayer != null)
            {
                Vector3 positionBaseVector = new Vector3(1f, 0f, 0f);
                if (StagePropertie.GameMode == GHGlobal.GameMode.Stage || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
                {
                    // Player 캐릭터와 Guardian 등장좌표는 평행선에 놓여있어야 자연스러움
                    // positionBaseVector 를 여기서 Player 캐릭터와 동일 평행 축으로 계산합니다.
                    GameObject go = GHStage.GetStartPoint();
                    WayPoint wayPoint = WayPoint.GetHighPriorityNearDistance(go.transform.position);
                    GameObject startPosition = !wayPoint ? go : wayPoint.gameObject;

                    positionBaseVector = Player.SelectPlayer.transform.position - startPosition.transform.position;
                    positionBaseVector.Normalize();
                }
                Vector3 positionVector = Player.SelectPlayer.transform.position + positionBaseVector * -3f;
                if (isSubGuardian)
                {
                    positionVector = Player.SelectPlayer.transform.position + positionBaseVector * 3f;
                }
                regenPosition = (MessageVector3)positionVector;
            }
            else
            {
                Vector3 positionVector = new Vector3(0f, 0f, 0f);
                if (isSubGuardian)
                {
                    positionVector = new Vector3(0f, 0f, 0f);
                }
                regenPosition = (MessageVector3)positionVector;
            }
        }

        GameObject tempMonster = (GameObject)MonsterList.LoadResource(monsterAttribute.GuardianName, (Vector3)regenPosition);
        MonsterFSM monsterFsm = tempMonster.GetComponent<MonsterFSM>();
        monsterFsm.isAlly = isAlly;
        // Every guardian spawned here is tagged MyGuardian, ally or not; only the HP bar prefab
        // differs.
        tempMonster.tag = TagKind.MyGuardian;
        monsterFsm.GuardianLevel = guardianLevel;
        monsterFsm.guardianSkillLevel = (ObscuredInt)guardianSkillLevel;
        if (isAlly)
        {
            monsterFsm.HpBarPrefabName = "HPbarMyGuardianP";
        }
        else
        {
            monsterFsm.HpBarPrefabName = "HPbarMeshP";
        }

        monsterFsm.monsterID = monsterAttribute.Id;
        monsterFsm.GuardianID = matchAttackGuardianID;

        // Network guardians skip the local helper role setup; local ones become a friend helper
        // (sub) or the player's own helper (main).
        if (!networkGuardian)
        {
            if (isSubGuardian)
            {
                monsterFsm.SetFriendHelperGuardian();
            }
            else
            {
                monsterFsm.SetMyHelperGuandian();
            }
        }

        // The guardian and its HUD slot are linked both ways. WindowDungeon also shows the capped
        // level on the slot.
        if (matchAttackMonster)
        {
            if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon )
            {
                matchAttackMonster.attackGuardianLevel = guardianLevel;
            }
            matchAttackMonster.guardian = monsterFsm;
            monsterFsm.MatchAttackMonster = matchAttackMonster;
        }

        if (_guardianinfo != null)
        {
            monsterFsm.SetcGuardianInfo(_guardianinfo);
        }

        return monsterFsm;
    }

    /// <summary>
    /// Sends every living non-boss monster back toward its spawn point. GameOver calls it.
    /// </summary>
    public void EscapeGoblin()
    {
        foreach (MonsterFSM item in MonsterFSM.monsters)
        {
            if (item && !item.isBoss && item.state != Attackable.State.Die)
            {
                item.EscapeResenPoint();
            }
        }
    }

    /// <summary>
    /// Readies the start class's hero prefab and preloads its attacked sound. Then, for each attack
    /// effect that carries a GatherResourceInfo, it loads every listed dependent resource that is
    /// not already kept. The effects are reached through the prefab's own references, and setting
    /// isokPreLoadHero at the end releases Start's wait.
    /// </summary>
    IEnumerator GatherPreLoadHero()
    {
        Client.ClassAttribute classAttribute = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
        string prefabName = ClassTypeToString(classAttribute.classType);
        if (false == BundleManager.IsVersionAssetBundle(prefabName))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
        }
        GameObject prefab = BundleManager.Load(prefabName) as GameObject;
        PlayerAttackBase playerAttackBase = prefab.GetComponent<PlayerAttackBase>();
        Player player = prefab.GetComponent<Player>();

        yield return StartCoroutine(GatherPreLoadSound(player.attackedAudio, true));

        foreach (PlayerAttackBase.CustomAttack customAttack in playerAttackBase.attacks)
        {
            foreach (PlayerAttackBase.CustomEffect customEffect in customAttack.effects)
            {
                // Effects without an object or with an empty name are skipped.
                if (customEffect.effect == null)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(customEffect.effect.name))
                {
                    continue;
                }

                UnityEngine.Object preLoadEffectObject = customEffect.effect;

                GameObject go = preLoadEffectObject as GameObject;

                GatherResourceInfo gatherResourceInfo = go.GetComponent<GatherResourceInfo>();
                if (gatherResourceInfo)
                {
                    foreach (ResourceType resoruceType in gatherResourceInfo.dependentResources)
                    {
                        if (string.IsNullOrEmpty(resoruceType.name))
                        {
                            continue;
                        }
                        if (keepPreLoadMonsterGameObject.ContainsKey(resoruceType.name))
                        {
                            continue;
                        }
                        if (false == BundleManager.IsVersionAssetBundle(resoruceType.name))
                        {
                            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(resoruceType.name));
                        }
                        UnityEngine.Object preLoadDependentObject = BundleManager.Load(resoruceType.name, ResourceType.GetSystemEnum(resoruceType.resourceType));
                        AddKeepPreLoadMonsterGameObject(resoruceType.name, preLoadDependentObject, true);
                    }
                }
            }
        }

        isokPreLoadHero = true;
    }

    public bool Send_IngLoad(bool isBoolen_IngLoad)
    {
        return isBoolen_IngLoad;
    }

    /// <summary>
    /// Collects the monster IDs of every MonsterSpawner, plus the base IDs of boss raid monsters,
    /// and the guardian base IDs the current mode will spawn. It starts one template preload per ID
    /// and the shared monster sounds, then polls yieldLoadState every frame. The HashSets make sure
    /// each ID is preloaded once.
    /// </summary>
    IEnumerator LoadUsingMonster()
    {
        MonsterSpawner[] monsterSpawners = FindObjectsOfType(typeof(MonsterSpawner)) as MonsterSpawner[];
        HashSet<int> regenMonsters = new HashSet<int>();
        HashSet<int> regenGuardians = new HashSet<int>();

        foreach (MonsterSpawner monsterSpawner in monsterSpawners)
        {
            GlobalData.MonsterAttribute mons = monsterSpawner.GetMonsterList();
            if (mons == null)
            {
                yield break;
            }

            {
                // IDs unknown to the attribute table are warned about and not preloaded.
                if (!GlobalData.instance.monsterAttributeMap.ContainsKey(mons.Id))
                {
                    Debug.LogWarning(string.Format("UnUsedMonster OnStage_A, {0} : 스테이지에 사용하지 않는 몬스터 아이디가 배치되어 있습니다.", mons.Id), monsterSpawner.transform);
                } 
                else
                {
                    regenMonsters.Add(mons.Id);
                }
                
            }
        }

        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
        {
            foreach (Data.CBossRaidMonsterInfo monsterInfo in GHGlobal.instance.raidBoss.MonsterInfos)
            {
                if (GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(monsterInfo.m_Monster_ID))
                {
                    regenMonsters.Add(GlobalData.instance.guardianCollectRateAttributeMap[monsterInfo.m_Monster_ID].GuardianBaseID);
                }
            }
        }

        // Templates spawn at the start point, so the scene must have one here.
        Vector3 regenPosition = transform.position;
        GameObject startPointObj = GetStartPoint();
        regenPosition = startPointObj.transform.position;

        gHGlobal = GHGlobal.instance;
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
                // Stage: the main guardian, then the friend's guardian if it is a known guardian,
                // and otherwise the owned sub guardian.
                Client.GuardianInfo attackGuardianValue1 = gHGlobal.guardianInfoMap.GetByUID(gHGlobal.userInfo.attackGuardianUID);
                if (attackGuardianValue1 != null)
                {
                    regenGuardians.Add(attackGuardianValue1.monsterAttribute.Id);
                }

                if (gHGlobal.userInfo.friendInfo != null && GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(gHGlobal.userInfo.friendInfo.guardianID))
                {
                    regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[gHGlobal.userInfo.friendInfo.guardianID].GuardianBaseID);
                }
                else if (gHGlobal.userInfo.subAttackGuardianUID != 0)
                {
                    Client.GuardianInfo attackGuardianValue = gHGlobal.guardianInfoMap.GetByUID(gHGlobal.userInfo.subAttackGuardianUID);
                    regenGuardians.Add(attackGuardianValue.monsterAttribute.Id);
                }
                break;
            case GHGlobal.GameMode.InfiniteWar:
                Client.GuardianInfo attackGuardianValue2 = gHGlobal.guardianInfoMap.GetByUID(gHGlobal.userInfo.attackGuardianUID);
                if (attackGuardianValue2 != null)
                {
                    regenGuardians.Add(attackGuardianValue2.monsterAttribute.Id);
                }
                if (gHGlobal.userInfo.subAttackGuardianUID != 0)
                {
                    Client.GuardianInfo attackGuardianValue = gHGlobal.guardianInfoMap.GetByUID(gHGlobal.userInfo.subAttackGuardianUID);
                    regenGuardians.Add(attackGuardianValue.monsterAttribute.Id);
                }
                break;
            // MonsterArena gathers both sides: crusader battle and enemy lists, guild war lists,
            // or the player's and the opponent's match guardians. Entries with ID 0 are skipped.
            case GHGlobal.GameMode.MonsterArena:
                if (GHGlobal.instance.matchPlayerInfo.matchGameType == MatchGameType.Crusader)
                {
                    foreach (CRUSADE_GUARDIAN item in CrusaderModeManager.instance._GuardianBattleInfos)
                    {
                        if (item.cid == 0)
                            continue;
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[item.cid].GuardianBaseID);
                    }
                    foreach (CRUSADE_GUARDIAN item in CrusaderModeManager.instance._GuardianEnemyInfos)
                    {
                        if (item.cid == 0)
                            continue;
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[item.cid].GuardianBaseID);
                    }
                    // 크루세이더 가디언 깔린 리스트 끝
                }
                else if (GHGlobal.instance.matchPlayerInfo.matchGameType == MatchGameType.GuildWar)
                {
                    for (int i = 0; i < GuildWarManager.instance._OurGuardianInfos.Count; i++)
                    {
                        if (GuildWarManager.instance._OurGuardianInfos[i].cid == 0)
                            continue;
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[GuildWarManager.instance._OurGuardianInfos[i].cid].GuardianBaseID);
                    }
                    for (int i = 0; i < GuildWarManager.instance._EnemyGuardianInfos.Count; i++)
                    {
                        if (GuildWarManager.instance._EnemyGuardianInfos[i].cid == 0)
                            continue;
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[GuildWarManager.instance._EnemyGuardianInfos[i].cid].GuardianBaseID);
                    }
                }
                else
                {
                    foreach (Client.MyMatchGuardianInfo info in gHGlobal.userInfo.myMatchGuardianInfoMap.Values)
                    {
                        if (info.guardianID == 0)
                            continue;
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[info.guardianID].GuardianBaseID);
                    }
                    foreach (Client.MatchGuardianInfo info in gHGlobal.matchPlayerInfo.matchGuardianInfos)
                    {
                        if (info.guardianID == 0)
                            continue;
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[info.guardianID].GuardianBaseID);
                    }
                }
                break;

            // BossRaid gathers every filled deck slot. UIDs that are not owned guardians are
            // warned about and skipped.
            case GHGlobal.GameMode.BossRaid:

                RadeGuardianDeck deck = GHGlobal.RaidGuardian.deck[GHGlobal.RaidGuardian.CurrentSelectIndex];
                foreach (var raidGuardian in deck.guardians)
                {
                    if (raidGuardian.eid == 0)
                    {
                        continue;
                    }
                    var guardianValue = GHGlobal.instance.guardianInfoMap.GetByUID(raidGuardian.eid);
                    if (guardianValue == null)
                    {
                        Debug.LogWarning(string.Format("[가디언덱]  없는 가디언 입니다. {0}, {1}", raidGuardian.eid, deck.deckName));
                    }
                    else
                    {
                        regenGuardians.Add(GlobalData.instance.guardianCollectRateAttributeMap[guardianValue.guardianID].GuardianBaseID);
                    }
                }
                break;

            case GHGlobal.GameMode.WindowDungeon:
                Client.GuardianInfo attackGuardianValue3 = gHGlobal.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian01UID);
                if (attackGuardianValue3 != null)
                {
                    regenGuardians.Add(attackGuardianValue3.monsterAttribute.Id);
                }

                if (gHGlobal.userInfo.subAttackGuardianUID != 0)
                {
                    Client.GuardianInfo attackGuardianValue = gHGlobal.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian02UID);
                    regenGuardians.Add(attackGuardianValue.monsterAttribute.Id);
                }
                break;
        }

        // Monster IDs load their monster prefab and guardian IDs load their guardian prefab, both
        // at the start point. The shared hit, die and idle sounds follow.
        GatherMonsterResource(regenMonsters, regenPosition, false);
        GatherMonsterResource(regenGuardians, regenPosition, true);
        GatherPublicResource();

        // Yields at least one frame and ends in the first frame in which no registered load is
        // still false. An empty table ends after one frame.
        bool ingLoad = true;
        while (ingLoad)
        {
            ingLoad = false;
            foreach (bool state in yieldLoadState.Values)
            {
                if (false == state)
                {
                    ingLoad = true;
                    break;
                }
            }
            yield return null;
        }

        if (false == ingLoad)
        {
            Send_IngLoad(ingLoad);
        }
    }
    /// <summary>
    /// Each ID gets its own coroutine, so the templates load in parallel.
    /// </summary>
    public void GatherMonsterResource(HashSet<int> regenMonsters, Vector3 regenPosition, bool isGuardian)
    {
        foreach (int monsterID in regenMonsters)
        {
            int currMonsterID = monsterID;
            StartCoroutine(GatherMonsterResource(currMonsterID, regenPosition, isGuardian));
        }
    }



    public void GatherPublicResource()
    {
        StartCoroutine(GatherPreLoadSound(GoblinHunterOption.instance.mon_attacked.audioName, true));
        StartCoroutine(GatherPreLoadSound(GoblinHunterOption.instance.mon_die.audioName, true));
        StartCoroutine(GatherPreLoadSound(GoblinHunterOption.instance.mon_idle.audioName, true));
    }

    /// <summary>
    /// Builds a hidden template of one monster so that its prefab, effects and sounds stay loaded.
    /// IDs of 0 or below and unknown IDs are skipped. The prefab name is the lower-cased guardian
    /// or monster prefab, falling back to GuardianName when that name is not a known asset bundle.
    /// A name that is already kept is skipped, so each prefab gets one template.
    /// </summary>
    IEnumerator GatherMonsterResource(int monsterID, Vector3 regenPosition, bool isGuaridan)
    {
        if (monsterID == 0 || monsterID < 0)
        {
            yield break;
        }
        if (!GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID))
        {
            Debug.LogWarning(string.Format("UnUsedMonster OnStage_B, {0} : 스테이지에 사용하지 않는 몬스터 아이디가 배치되어 있습니다.", monsterID));
            yield break;
        }

        GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];

        string monsterPrefabName;
        if (isGuaridan)
        {
            monsterPrefabName = monsterAttribute.GuardianName;
        }
        else
        {
            monsterPrefabName = monsterAttribute.PrefabName;
        }
        monsterPrefabName = monsterPrefabName.ToLower();

        if (false == BundleManager.instance.IsAssetBundle(monsterPrefabName))
        {
            monsterPrefabName = monsterAttribute.GuardianName;
        }

        if (string.IsNullOrEmpty(monsterPrefabName))
        {
            yield break;
        }
        if (keepPreLoadMonsterGameObject.ContainsKey(monsterPrefabName))
        {
            yield break;
        }

        if (false == BundleManager.IsVersionAssetBundle(monsterPrefabName))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterPrefabName));
        }

        // Ends quietly if the stage object was destroyed while the bundle was loading.
        if (transform == null)
        {
            yield break;
        }


        GameObject tempMonster = (GameObject)MonsterList.LoadResource(monsterPrefabName, regenPosition);
        MonsterFSM monsterFSM = tempMonster.GetComponent<MonsterFSM>();

        // The template is made inert: FSM disabled, NavMeshAgent removed, object deactivated, and
        // dropped from MonsterFSM's registry through RemoveItem.
        monsterFSM.enabled = false;
        Destroy(tempMonster.GetComponent<UnityEngine.NavMeshAgent>());
        tempMonster.SetActive(false);
        MonsterFSM.RemoveItem(monsterFSM);

        if (monsterFSM)
        {
            // Every attack slot's effects and sounds are preloaded in separate coroutines. Each
            // registers its own yieldLoadState key, which LoadUsingMonster's poll then waits for.
            StartCoroutine(GatherPreLoadMonsterAttackEffect(monsterFSM.attack1, isGuaridan));
            StartCoroutine(GatherPreLoadMonsterAttackEffect(monsterFSM.attack2, isGuaridan));
            StartCoroutine(GatherPreLoadMonsterAttackEffect(monsterFSM.attack3, isGuaridan));
            StartCoroutine(GatherPreLoadMonsterAttackEffect(monsterFSM.attack4, isGuaridan));
            StartCoroutine(GatherPreLoadMonsterAttackEffect(monsterFSM.activeSkill, isGuaridan));
            StartCoroutine(GatherPreLoadMonsterAttackEffect(monsterFSM.enemyActiveSkill, isGuaridan));

            StartCoroutine(GatherPreLoadSound(monsterFSM.attack1.sound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.attack2.sound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.attack3.sound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.attack4.sound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.activeSkill.sound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.enemyActiveSkill.sound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.idleSound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.attackedSound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.KnockbackSound.audioName, isGuaridan));
            StartCoroutine(GatherPreLoadSound(monsterFSM.dieSound.audioName, isGuaridan));
        }

        // The FSM component is destroyed, but the object is kept under its prefab name and listed
        // in needDestroyGameObject, so ReleaseMonsterResource destroys it later.
        Destroy(monsterFSM);
        AddKeepPreLoadMonsterGameObject(monsterPrefabName, tempMonster, isGuaridan, true);
    }

    /// <summary>
    /// Registers a load key as false before loading the clip and sets it true after, so
    /// LoadUsingMonster's poll waits for it. An empty name registers nothing.
    /// </summary>
    IEnumerator GatherPreLoadSound(string audioClipName, bool isKeepStageResource)
    {
        if (string.IsNullOrEmpty(audioClipName))
        {
            yield break;
        }

        int currentYieldLoadIndex = yieldLoadIndex++;
        yieldLoadState.Add(currentYieldLoadIndex, false);
        if (false == BundleManager.IsVersionAssetBundle(audioClipName))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(audioClipName));
        }
        AddKeepPreLoadMonsterGameObject(audioClipName, BundleManager.Load(audioClipName, typeof(AudioClip)), isKeepStageResource);
        yieldLoadState[currentYieldLoadIndex] = true;
    }
    /// <summary>
    /// The load key is registered first. Then, for each effect name not yet kept, the effect is
    /// loaded and kept, along with its GatherResourceInfo dependencies and the clips of every
    /// SoundPlayController and AudioVolumeController among its children. The key turns true only
    /// after all effects of the attack are done.
    /// </summary>
    IEnumerator GatherPreLoadMonsterAttackEffect(MonsterFSM.MonsterCustomAttack monsterAttack, bool isKeepStageResource)
    {
        int currentYieldLoadIndex = yieldLoadIndex++;
        yieldLoadState.Add(currentYieldLoadIndex, false);

        foreach (MonsterFSM.CustomEffect customEffectItem in monsterAttack.effects)
        {
            if (string.IsNullOrEmpty(customEffectItem.effectName))
            {
                continue;
            }
            if (keepPreLoadMonsterGameObject.ContainsKey(customEffectItem.effectName))
            {
                continue;
            }

            if (false == BundleManager.IsVersionAssetBundle(customEffectItem.effectName))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(customEffectItem.effectName));
            }

            UnityEngine.Object preLoadEffectObject = BundleManager.Load(customEffectItem.effectName, typeof(GameObject));
            // An effect missing from its bundle is skipped with nothing kept, and loading moves on
            // to the next effect.
            if (preLoadEffectObject == null)
	        {
                continue;
            }
            AddKeepPreLoadMonsterGameObject(customEffectItem.effectName, preLoadEffectObject, isKeepStageResource);

            GameObject go = preLoadEffectObject as GameObject;

            GatherResourceInfo gatherResourceInfo = go.GetComponent<GatherResourceInfo>();
            if (gatherResourceInfo)
            {
                foreach (ResourceType resoruceType in gatherResourceInfo.dependentResources)
                {
                    if (string.IsNullOrEmpty(resoruceType.name))
                    {
                        continue;
                    }
                    if (keepPreLoadMonsterGameObject.ContainsKey(resoruceType.name))
                    {
                        continue;
                    }
                    if (false == BundleManager.IsVersionAssetBundle(resoruceType.name))
                    {
                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(resoruceType.name));
                    }
                    UnityEngine.Object preLoadDependentObject = BundleManager.Load(resoruceType.name, ResourceType.GetSystemEnum(resoruceType.resourceType));
                    AddKeepPreLoadMonsterGameObject(resoruceType.name, preLoadDependentObject, isKeepStageResource);
                }
            }

            SoundPlayController[] soundPlayControllers = go.transform.GetAllChilds<SoundPlayController>();
            foreach (SoundPlayController soundPlayController in soundPlayControllers)
            {
                foreach (GHSoundType audio in soundPlayController.soundCount)
                {
                    if (false == BundleManager.IsVersionAssetBundle(audio.audioClipName))
                    {
                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(audio.audioClipName));
                    }
                    AudioClip soundPlayControllerAudioClip = (AudioClip)BundleManager.Load(audio.audioClipName, typeof(AudioClip));
                    AddKeepPreLoadMonsterGameObject(audio.audioClipName, soundPlayControllerAudioClip, isKeepStageResource);
                }
            }

            AudioVolumeController[] audioVolumeControllers = go.transform.GetAllChilds<AudioVolumeController>();
            foreach (AudioVolumeController avc in audioVolumeControllers)
            {
                if (string.IsNullOrEmpty(avc.clipName))
                {
                    continue;
                }
                if (false == BundleManager.IsVersionAssetBundle(avc.clipName))
                {
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(avc.clipName));
                }
                AudioClip avcAudioClip = (AudioClip)BundleManager.Load(avc.clipName, typeof(AudioClip));
                AddKeepPreLoadMonsterGameObject(avc.clipName, avcAudioClip, isKeepStageResource);
            }
        }

        yieldLoadState[currentYieldLoadIndex] = true;
    }

    /// <summary>
    /// Does nothing when the configured coin sound has no name; otherwise the sound plays with no
    /// delay at its configured volume and pitch.
    /// </summary>
    public void PlayGetCoinAudio()
    {
        GoblinHunterOption goblinHunterOption = GoblinHunterOption.instance;
        if (string.IsNullOrEmpty(goblinHunterOption.getCoinAudio.audioName))
        {
            return;
        }
        GHGlobal.DelayPlaySound(0f, goblinHunterOption.getCoinAudio.audioName, goblinHunterOption.getCoinAudio.volume,
            goblinHunterOption.getCoinAudio.pitch, 3, 3);
    }

    /// <summary>
    /// Keys are lower-cased, so "Goblin" and "goblin" are one entry, and the first value stored
    /// stays. needDestroy registers the object for later destruction even when the key already
    /// exists. isKeepStage adds the name to keepStageResourceNames only for a new entry, and
    /// ReleaseMonsterResource keeps only those names.
    /// </summary>
    void AddKeepPreLoadMonsterGameObject(string key, UnityEngine.Object value, bool isKeepStage, bool needDestroy = false)
    {
        string name = key.ToLower();
        if (needDestroy)
        {
            BundleManager.needDestroyGameObject.Add(value as GameObject);
        }
        if (keepPreLoadMonsterGameObject.ContainsKey(name))
        {
            return;
        }
        keepPreLoadMonsterGameObject[name] = value;
        if (isKeepStage)
        {
            BundleManager.keepStageResourceNames.Add(name);
        }
    }

    private Dictionary<string, UnityEngine.Object> keepPreLoadMonsterGameObject = new Dictionary<string, Object>();

    /// <summary>
    /// Guardian pickups are spaced out: after a repeat guardian the next alert may show 0.4 seconds
    /// later, after a new one 3 seconds later. IDs that arrive sooner wait in getGuardianIDs.
    /// </summary>
    private Queue<int> getGuardianIDs = new Queue<int>();
    private float getGuardianAnimationTime = 0.4f;
    private float getNewGuardianAnimationTime = 3.0f;
    public MonsterFSM selectGuardian;

    /// <summary>
    /// Spawns a hero for every selected class at the spawn point. The start class becomes
    /// Player.SelectPlayer, and the other heroes are offset by networkActorPos[1], [2] and so on,
    /// in load order. The spawn point is the BossRaid player spawn point, else the start point,
    /// else this object's position.
    /// </summary>
    IEnumerator LoadPlayer()
	{
        spawnPosition = transform.position;

        GameObject characterSpawnPoint = GetStartPoint();

        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
        {
            spawnPosition = BossRaidSpawnPoint.GetPosition(BossRaidSpawnPoint.SpawnType.Player, true);
        }
        else if (characterSpawnPoint)
		{
            spawnPosition = characterSpawnPoint.transform.position;
        }

        while (!gHGlobal.initLoginData)
        {
            yield return null;
        }

        int anotherMyHunterLoadIndex = 0;
        foreach ( Client.ClassAttribute classAttribute in GHGlobal.classAttributeMap.Values)
        {
            if (classAttribute.IsSelect == false)
            {
                continue;
            }
            string prefabName = ClassTypeToString(classAttribute.classType);
            if (false == BundleManager.IsVersionAssetBundle(prefabName))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
            }
            GameObject prefab = BundleManager.Load(prefabName) as GameObject;
            GameObject playerObject = ResourceManager.Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
            playerObject.name = prefab.name; //지우지 말것.
            if (gHGlobal.userInfo.startCharacterClassType == classAttribute.classType)
            {
                var player = playerObject.GetComponent<Player>();
                Player.SelectPlayer = player;
                player.NetworkID = classAttribute.characterUID;

                // In a network game the local hero moves to its user's grid slot and is stored as
                // that user's player. If the uid is not in the list, an error is logged and the
                // hero stays at the spawn point.
                if (PartyPlayManager.IsNetworkGameMode)
                {
                    var index = PartyPlayManager.instance.UserInfoList.FindIndex(x => x.uid == gHGlobal.userInfo.userUID);
                    if (index == -1)
                    {
                        Debug.LogError(string.Format("GHGlobal.ClientInfos에 서 uid정보를 찾지 못했습니다. : UserUID {0}혹은 네트워크 클라이언트의 UID정보를 확인하세요. {1}", gHGlobal.userInfo.userUID, PartyPlayManager.instance.UserInfoList.Count));
                    }

                    if (index != -1 && index < networkActorPos.Length)
                    {
                        Player.SelectPlayer.transform.position += networkActorPos[index];
                    }
                    if (index != -1)
                    {
                        PartyPlayManager.instance.UserInfoList[index].player = player;
                    }
                }
            }
            else
            {
                // The counter is raised before use, so extra heroes start at slot 1 and never take
                // slot 0. Past slot 8 they stay at the spawn point.
                anotherMyHunterLoadIndex++;
                if (anotherMyHunterLoadIndex < networkActorPos.Length)
                {
                    playerObject.transform.position += networkActorPos[anotherMyHunterLoadIndex];
                }
            }
        }

        // Other users' heroes load in parallel; this coroutine does not wait for them.
        if (PartyPlayManager.IsNetworkGameMode)
        {
            StartCoroutine(LoadRealTimeOtherPlayer(spawnPosition));
        }

        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
        {
            foreach (Player item in Player.AllPlayers)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lookup order: the single StartPoint-tagged object; with none tagged, a root object named
    /// StartPoint; with several tagged, the first one returned; then any object named StartPoint;
    /// otherwise null.
    /// </summary>
    public static GameObject GetStartPoint()
    {
        GameObject[] startPointObjects = GameObject.FindGameObjectsWithTag(TagKind.StartPoint);
        int startPointObjectCount = startPointObjects.Length;
        if (startPointObjectCount == 1)
        {
            return startPointObjects[0];
        }
        if (startPointObjects.Length == 0)
        {
            GameObject startPointObj = GameObject.Find("/StartPoint");
            if (startPointObj != null)
            {
                return startPointObj;
            }
        }

        if (startPointObjects.Length > 1)
        {
            return startPointObjects[0];
        }

        GameObject c = GameObject.Find("StartPoint");
        if (c != null)
        {
            return c;
        }

        return null;
    }

    public static GameObject[] GetStartPoints()
    {
        return GameObject.FindGameObjectsWithTag(TagKind.StartPoint);
    }

    /// <summary>
    /// Spawns a hero for each other party user from that user's network character data. It removes
    /// the hero's SpawnNavigator, marks the hero as a network actor, gives it the user's character
    /// and items, and stores it as item.player. LoadAttackerGuardian's delayed owner assignment
    /// waits for that reference. Heroes at list indexes below 9 are offset to their grid slot.
    /// </summary>
    IEnumerator LoadRealTimeOtherPlayer(Vector3 spawnPosition)
    {
        Debug.LogWarning("LoadRealTimeOtherPlayer");
        for (int i = 0; i < PartyPlayManager.instance.UserInfoList.Count; ++i)
	    {
            CNetUserInfo item = PartyPlayManager.instance.UserInfoList[i];

            if (item == null || item.uid == GHGlobal.instance.userInfo.userUID)
            {
                continue;
            }

	        _CNetUserCharacter hunter = item.character;

            string prefabName = ClassTypeToString((Server.ClassType)hunter.nClassType);
            if (false == BundleManager.IsVersionAssetBundle(prefabName))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
            }
	        GameObject prefab = BundleManager.Load(prefabName) as GameObject;
            GameObject playerObject = ResourceManager.Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
            playerObject.name = string.Format("{0}_{1}", prefab.name, item.uid); //지우지 마십시오.
	        Destroy(playerObject.GetComponent<SpawnNavigator>());
            var player = playerObject.GetComponent<Player>();
	        player.NetworkID = item.character.eid;

            // 2014.08.01 네트워킹 : 에이전트
            player.SetNetworkActor(item, true); // player.agent 활성화.

	        player.NetUserCharacter = hunter;
	        player.NetUserItems = item.items;

            item.player = player;

            if (i < networkActorPos.Length)
            {
                player.transform.position += networkActorPos[i];
            }
        }
    }

    public void GameOver()
    {
        EscapeGoblin();
    }

    /// <summary>
    /// Stage mode maps Normal, Hard and Elite dungeon types of both continents to the matching
    /// difficulty; any other type leaves it unchanged. WindowDungeon compares the stage ID with the
    /// dungeon's IDs in the order Normal, Hard, Elite, Hell.
    /// </summary>
    private void InitStageAttribute()
    {
        stageID = StagePropertie.StageID;
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage)
        {
            switch (dungeonAttribute.DungeonType)
            {
                case DungeonType.StageNormal:
                case DungeonType.SecondContinentNormal:
                    difficult = DungeonDifficult.Normal;
                    break;
                case DungeonType.StageHard:
                case DungeonType.SecondContinentHard:
                    difficult = DungeonDifficult.Hard;
                    break;
                case DungeonType.StageElite:
                case DungeonType.SecondContinentElite:
                    difficult = DungeonDifficult.Elite;
                    break;
            }
        }
        else if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
        {
            if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Normal == stageID)
            {
                difficult = DungeonDifficult.Normal;
            }
            else if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Hard == stageID)
            {
                difficult = DungeonDifficult.Hard;
            }
            else if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Elite == stageID)
            {
                difficult = DungeonDifficult.Elite;
            }
            else if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Hell == stageID)
            {
                difficult = DungeonDifficult.Hell;
            }
        }
    }
    
    /// <summary>
    /// Scatters the coin only toward +x and +z, because (1 - Random.value) lies between 0 and 1. A
    /// range of 2 from (5,0,5) gives x and z between 5 and 7.
    /// </summary>
    public static GameObject DropGold(Vector3 dropPosition, int dropGold, float dropRange, DropCoin.RewardType rewardType)
    {
        Vector3 itemPosition = new Vector3(dropPosition.x + (1f - UnityEngine.Random.value) * dropRange, dropPosition.y, dropPosition.z + (1f - UnityEngine.Random.value) * dropRange);
        return DropGold(dropGold, rewardType, itemPosition);
    }

    /// <summary>
    /// A zero or negative amount becomes 1. The coin then flies to the player through
    /// CoinMoveToPlayer, with its gold counted in stageEarnedMoney.
    /// </summary>
    public static GameObject DropGold(int dropGold, DropCoin.RewardType rewardType, Vector3 itemPosition)
    {
        if (dropGold <= 0)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("dropGold <= 0)");
            }
            dropGold = 1;
        }

        GameObject newItem = (GameObject)BundleManager.InstantiateObject("GiftCoin", itemPosition, Quaternion.identity);
        if (dropGold < 0 && GHGlobal.ShowDebugLog)
        {
            Debug.LogError(string.Format("중요한 에러 입니다. 지훈에게 알려주세요. {0}", dropGold));
        }
        instance.CoinMoveToPlayer(newItem.transform, dropGold, true);

        return newItem;
    }

    /// <summary>
    /// Unknown item IDs return null. An item with no prefab name uses "DropedItemP". If the spawned
    /// object has no DropedItem, one is added to its first child, and an object with no children
    /// returns null.
    /// </summary>
    public static GameObject DropItem(Vector3 dropPosition, int dropItemID, float dropRange)
    {
        Vector3 itemPosition = new Vector3(dropPosition.x + (1f - UnityEngine.Random.value) * dropRange, dropPosition.y, dropPosition.z + (1f - UnityEngine.Random.value) * dropRange);

        GlobalData gd = GlobalData.instance;

        if (!gd.itemAttributesMap.ContainsKey(dropItemID))
        {
            Debug.LogWarning(string.Format("globalData.itemAttributesMap.ContainsKey(dropItemID) == false), {0}에 해당하는 아이템은 없습니다.", dropItemID));
            return null;
        }

        string prefabName = gd.itemAttributesMap[dropItemID].PrefabName;
        if (string.IsNullOrEmpty(prefabName))
        {
            prefabName = "DropedItemP";
        }

        Object pref = BundleManager.Load(prefabName, typeof(GameObject));
        if (pref == null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(dropItemID + ":: Error none PrefabName : " + prefabName);
            }
            return null;
        }
        GameObject newItem = (GameObject)ResourceManager.Instantiate(pref, itemPosition, Quaternion.identity);
        DropedItem dropedItem = newItem.GetComponentInChildren<DropedItem>();
        if (dropedItem == null)
        {
            if (newItem.transform.childCount >= 1)
            {
                dropedItem = newItem.transform.GetChild(0).gameObject.AddComponent<DropedItem>();
            }
            else
            {
                Debug.LogWarning("dropedItem == null");
                return null;
            }
        }
        if (dropedItem)
        {
            dropedItem.dropItemID = dropItemID;
        }
        return newItem;
    }

    public void ApplyStatPotion(Player player, float bufRatio)
    {
        StartCoroutine(IEApplyStatPotionBuf(player, bufRatio));

    }
    /// <summary>
    /// The buff lasts 10 seconds after ApplyBuffAttribute finishes, then the player's buff
    /// attributes are reset.
    /// </summary>
    public IEnumerator IEApplyStatPotionBuf(Player player, float bufRatio)
    {
        yield return StartCoroutine(player.ApplyBuffAttribute(bufRatio));
        yield return new WaitForSeconds(10f);
        player.ResetBuffAttribute();
    }

    /// <summary>
    /// Maps the three hero classes to their prefab bundle names. Any other class logs an error and
    /// returns an empty name.
    /// </summary>
    public static string ClassTypeToString(ClassType classType)
    {
        switch (classType)
        {
            case ClassType.PC_Warrior:
                return "Warrior_MP";
            case ClassType.PC_Archer:
                return "Archer_FP";
            case ClassType.PC_Magician:
                return "Magician_FP";
            default:
                Debug.LogError(string.Format("InValid Type : {0}", classType));
                return string.Empty;
        }
    }

    /// <summary>
    /// Reads false while there is no live stage, and a set is ignored then. The DevOption flag logs
    /// every set.
    /// </summary>
    public static bool IsFight
    {
        get
        {
            return instance && instance.isFight;
        }
        set
        {
            if (GHGlobal.DevOption[DevOptionType.IsFight])
            {
                Debug.LogWarning(string.Format("Set IsFight {0}, {1}", instance, value));
            }

            if (instance)
            {
                instance.isFight = value;
            }
        }
    }
    public bool isFight = false;

    /// <summary>
    /// Same pattern as IsFight: false with no live stage, and sets are ignored then.
    /// </summary>
    public static bool IsArenaReady
    {
        get
        {
            return instance && instance.isArenaReady;
        }
        set
        {
            if (instance)
            {
                instance.isArenaReady = value;
            }
        }
    }
    public bool isArenaReady = false;

    public static bool IsInitInstance
    {
        get
        {
            return instance != null;
        }
    }

    /// <summary>
    /// Stops spawning and fighting, fades the boss music and sends the monsters back to their regen
    /// points. For stage numbers 4 and 9 it then sends the keys "Stage Clear 5" and "Stage Clear
    /// 10" once each, guarded by the static flags and by a PlayerPrefs value of 1.
    /// </summary>
    internal void StageClear()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("StageClear");
        }

        spawnMonster = false;
        IsFight = false;
        OnDieChangeBossBGM();
        MonsterFSM.RunAwayToRegenPoint();

        if (GlobalData.instance.dungeonAttributeMap.ContainsKey(StagePropertie.StageID))
        {
            int tempStageNumber = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID].Stagenumber;
            string key = string.Empty;
            switch (tempStageNumber)
            {
                case 4:
                    if (sendMatClear5Stage != MatStageClear.NotInit) break;
                    key = "Stage Clear 5";
                    sendMatClear5Stage = MatStageClear.SendComplete;
                    break;
                case 9:
                    if (sendMatClear10Stage != MatStageClear.NotInit) break;
                    key = "Stage Clear 10";
                    sendMatClear10Stage = MatStageClear.SendComplete;
                    break;
            }

            if (!string.IsNullOrEmpty(key) && PlayerPrefs.GetInt(key) != 1)
            {
                PlayerPrefs.SetInt(key, 1);
                MATSDK.MATBinding.MeasureEvent(key);
            }
        }
    }

    internal void DontMoveCharacter()
    {
        isControlCharacter = false;
    }

    internal void OnBuff(Player player, GlobalData.SkillOption skillOption,
        GlobalData.OptionOperator optionOperator, float optionValue, float continueTime)
    {
        StartCoroutine(StartBuffTimer(player, skillOption, optionOperator, optionValue, continueTime));
    }

    /// <summary>
    /// Only one item buff effect is kept per player, so the previous one is destroyed. The stats
    /// are applied now and removed after continueTime by calling again with a zero value.
    /// </summary>
    IEnumerator StartBuffTimer(Player player, GlobalData.SkillOption skillOption, GlobalData.OptionOperator optionOperator, float optionValue, float continueTime)
    {
        if (player.itemBuffs != null)
        {
            if (player.itemBuffs != null)
            {
                Destroy(player.itemBuffs);
            }
        }

        string effect = null;
        GameObject newEffect = null;
        if (skillOption == GlobalData.SkillOption.Defence)
        {
            effect = defenceBuffEffect;
        }
        else if (skillOption == GlobalData.SkillOption.Critical)
        {
            effect = criticalBuffEffect;
        }

        if (!string.IsNullOrEmpty(effect))
        {
            if (false == BundleManager.IsVersionAssetBundle(effect))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(effect));
            }
            // The effect spawns at the player's effect position, and its MoveToTarget follows the
            // player. The prefab must have that component.
            newEffect = BundleManager.InstantiateObject(effect, player.GetEffectPos(), Quaternion.identity) as GameObject;
            MoveToTarget moveToParentTarget = newEffect.GetComponent<MoveToTarget>();
            moveToParentTarget.target = player.transform;
        }

        player.itemBuffs = newEffect;

        CalcurateSkillOption(player, skillOption, optionOperator, optionValue);

        Destroy(newEffect, continueTime);
        yield return new WaitForSeconds(continueTime);
        CalcurateSkillOption(player, skillOption, optionOperator, 0f);
    }

    /// <summary>
    /// Every skill buff sum is zeroed and every multiplier set back to 1 before the one option is
    /// applied, so only the most recent buff's stat is in effect.
    /// </summary>
    private static void CalcurateSkillOption(Player player, GlobalData.SkillOption skillOption, GlobalData.OptionOperator optionOperator, float optionValue)
    {
        player.skillBuffSumMaxHp = 0f;
        player.skillBuffSumMaxSp = 0f;
        player.skillBuffSumAttackDamage = 0f;
        player.skillBuffSumDefence = 0f;
        player.skillBuffSumMoveSpeed = 0f;
        player.skillBuffSumHpRegen = 0f;
        player.skillBuffSumSpRegen = 0f;
        player.skillBuffSumCritical = 0f;
        player.skillBuffSumDodge = 0f;
        player.skillBuffSumAllStat = 0f;
        player.skillBuffSumAddFixedDamage = 0f;
        player.skillBuffMultiplyMaxHp = 1f;
        player.skillBuffMultiplyMaxSp = 1f;
        player.skillBuffMultiplyAttackDamage = 1f;
        player.skillBuffMultiplyDefence = 1f;
        player.skillBuffMultiplyMoveSpeed = 1f;
        player.skillBuffMultiplyHpRegen = 1f;
        player.skillBuffMultiplySpRegen = 1f;
        player.skillBuffMultiplyCritical = 1f;
        player.skillBuffMultiplyDodge = 1f;
        player.skillBuffMultiplyAllStat = 1f;
        switch (skillOption)
        {
            case GlobalData.SkillOption.HPMax:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumMaxHp, ref player.skillBuffMultiplyMaxHp, optionValue);
                break;
            case GlobalData.SkillOption.SPMax:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumMaxSp, ref player.skillBuffMultiplyMaxSp, optionValue);
                break;
            case GlobalData.SkillOption.AttackPower:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumAttackDamage, ref player.skillBuffMultiplyAttackDamage, optionValue);
                break;
            case GlobalData.SkillOption.Defence:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumDefence, ref player.skillBuffMultiplyDefence, optionValue);
                break;
            case GlobalData.SkillOption.MoveSpeed:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumMoveSpeed, ref player.skillBuffMultiplyMoveSpeed, optionValue);
                break;
            case GlobalData.SkillOption.HPRegen:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumHpRegen, ref player.skillBuffMultiplyHpRegen, optionValue);
                break;
            case GlobalData.SkillOption.SPRegen:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumSpRegen, ref player.skillBuffMultiplySpRegen, optionValue);
                break;
            case GlobalData.SkillOption.Critical:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumCritical, ref player.skillBuffMultiplyCritical, optionValue);
                break;
            case GlobalData.SkillOption.AddFixedDamage:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumAddFixedDamage, ref player.skillBuffMultiplyAddFixedDamage, optionValue);
                break;
            case GlobalData.SkillOption.Dodge:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumDodge, ref player.skillBuffMultiplyDodge, optionValue);
                break;
            case GlobalData.SkillOption.AllState:
                GlobalData.Calculate(optionOperator, ref player.skillBuffSumAllStat, ref player.skillBuffMultiplyAllStat, optionValue);
                break;
        }
        player.InitUpgradeValue(null);
    }

    internal void OnInstanceBuff(MonsterFSM toMonster, GlobalData.SkillOption skillOption, float optionValue, Player makePlayer)
    {
        StartCoroutine(OnInstanceBuffCo(toMonster, skillOption, optionValue, makePlayer));
    }

    /// <summary>
    /// Only HPRecovery does anything. The target gains optionValue times the caster's HpMax, so 0.2
    /// with HpMax 1000 adds 200 HP. Other options leave buffEffect null and end without an effect.
    /// </summary>
    IEnumerator OnInstanceBuffCo(MonsterFSM toMonster, GlobalData.SkillOption skillOption, float optionValue, Player makePlayer)
    {
        string buffEffect = null;
        switch (skillOption)
        {
            case GlobalData.SkillOption.HPRecovery:
                toMonster.SetHP(toMonster.HitPoint + optionValue * makePlayer.HpMax);
                buffEffect = hpRecoveryEffect;
                break;
        }
        if (buffEffect != null)
        {
            if (false == BundleManager.IsVersionAssetBundle(buffEffect))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(buffEffect));
            }
            var newHealEffect = BundleManager.InstantiateObject(buffEffect, toMonster.GetEffectPos(), Quaternion.identity) as GameObject;
            MoveToTarget moveToParentTarget = newHealEffect.GetComponent<MoveToTarget>();
            moveToParentTarget.target = toMonster.transform;
            yield break;
        }
    }

    internal void OnInstanceBuff(Player toPlayer, GlobalData.SkillOption skillOption, float optionValue, Player makePlayer)
    {
        StartCoroutine(OnInstanceBuffCo(toPlayer, skillOption, optionValue, makePlayer));
    }

    /// <summary>
    /// HP recovery scales with the caster's HpMax and SP recovery with the caster's SpMax: 0.1 with
    /// SpMax 300 adds 30 mana. The matching recovery effect then follows the target.
    /// </summary>
    IEnumerator OnInstanceBuffCo(Player toPlayer, GlobalData.SkillOption skillOption, float optionValue, Player makePlayer)
    {
        string buffEffect = string.Empty;
        switch (skillOption)
        {
            case GlobalData.SkillOption.HPRecovery:
                toPlayer.RecoveryHP(optionValue * makePlayer.HpMax);
                buffEffect = hpRecoveryEffect;
                break;
            case GlobalData.SkillOption.SPRecovery:
                toPlayer.SetMana(toPlayer.manaPoint + optionValue * makePlayer.SpMax);
                buffEffect = spRecoveryEffect;
                break;
        }
        if (buffEffect != null)
        {
            if (false == BundleManager.IsVersionAssetBundle(buffEffect))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(buffEffect));
            }
            var newHealEffect = BundleManager.InstantiateObject(buffEffect, toPlayer.GetEffectPos(), Quaternion.identity) as GameObject;
            MoveToTarget moveToParentTarget = newHealEffect.GetComponent<MoveToTarget>();
            moveToParentTarget.target = toPlayer.transform;
            yield break;
        }
    }

    /// <summary>
    /// Shows the pickup alert once the previous alert's window has passed; otherwise it queues the
    /// ID for PlayGetGuardian to retry. The alert kind passed on is 1 for Enchant, 2 for Evolution
    /// and 0 for others. Guardians of five stars or more that are not Enchant or Evolution also
    /// produce a chat message. It is sent at once after the clear result has arrived, and held
    /// until then otherwise.
    /// </summary>
    public void GetGuardian(int monsterID, bool isNew)
    {
        if (getGuardianNextEnableTime < Time.time)
        {
            if (GlobalData.instance == null)
            {
                return;
            }

            if (!GlobalData.instance.monsterStarGradeMap.ContainsKey(monsterID) && GHGlobal.ShowDebugLog)
            {
                Debug.Log(monsterID);
            }
            // The monster ID must be present in both the star grade map and the attribute map.
            int star = GlobalData.instance.monsterStarGradeMap[monsterID];
            string name = GlobalData.instance.monsterAttributeMap[monsterID].Name;
            string iconIndex = GlobalData.instance.monsterAttributeMap[monsterID].IconIndex;

            if (isNew)
            {
                getGuardianNextEnableTime = Time.time + getNewGuardianAnimationTime;

                if (GlobalData.instance.monsterAttributeMap[monsterID].MonsterKind == MonsterType.Enchant)
                {
                    NewGuardianAlert.instance.Init(name, iconIndex, star, true, 1);
                }
                else if(GlobalData.instance.monsterAttributeMap[monsterID].MonsterKind == MonsterType.Evolution)
                {
                    NewGuardianAlert.instance.Init(name, iconIndex, star, true, 2);
                }
                else
                {
                    NewGuardianAlert.instance.Init(name, iconIndex, star, true, 0);
                }
            }
            else
            {
                getGuardianNextEnableTime = Time.time + getGuardianAnimationTime;

                if (GlobalData.instance.monsterAttributeMap[monsterID].MonsterKind == MonsterType.Enchant)
                {
                    NewGuardianAlert.instance.Init(name, iconIndex, star, false, 1);
                }
                else if (GlobalData.instance.monsterAttributeMap[monsterID].MonsterKind == MonsterType.Evolution)
                {
                    NewGuardianAlert.instance.Init(name, iconIndex, star, false, 2);
                }
                else
                {
                    NewGuardianAlert.instance.Init(name, iconIndex, star, false, 0);
                }
            }

            if (star >= 5 && GlobalData.instance.monsterAttributeMap[monsterID].MonsterKind != MonsterType.Enchant && GlobalData.instance.monsterAttributeMap[monsterID].MonsterKind != MonsterType.Evolution)
            {
                // The message names the player, the stage's dungeon, the star grade and the
                // guardian, so the current stageID must be a dungeon ID.
                string msg = string.Format(GetLoc.Get("채팅알림_고급가디언드롭"), GHGlobal.instance.userInfo.nickName, GetLoc.Get(GlobalData.instance.dungeonAttributeMap[instance.stageID].DungeonName), star, GetLoc.Get(name));
                if (receiveStageClearResult)
                {
                    ServerMessage.instance.SendChatMessage(msg, 1);
                }
                else
                {
                    if (getGuardianStringList == null)
                    {
                        getGuardianStringList = new List<string>(1);
                    }
                    getGuardianStringList.Add(msg);
                }
            }
        }
        else
        {
            getGuardianIDs.Enqueue(monsterID);
            StartCoroutine(PlayGetGuardian(isNew));
        }
    }

    /// <summary>
    /// Waits while the game is paused or the alert window is still open, then takes the oldest
    /// queued ID. If another alert took the window meanwhile, GetGuardian queues it again.
    /// </summary>
    IEnumerator PlayGetGuardian(bool isNew)
    {
        while (Time.timeScale == 0f || getGuardianNextEnableTime >= Time.time)
        {
            yield return null;
        }
        int newGuardian = getGuardianIDs.Dequeue();
        GetGuardian(newGuardian, isNew);
    }

    public void StartStunSpeed(Player player, float stunStopTime, float stunStopRecoveryTime, GHMouseMove.voidFn endFn)
    {
        StartCoroutine(player.moveControll.SetStunedSpeed(stunStopTime, stunStopRecoveryTime, endFn));
    }

    void OnDieChangeBossBGM()
    {
        StartCoroutine(FadeOutVolume(bossBgmFadeOutTime));
    }

    /// <summary>
    /// Replaces the BGM player's clip with the boss track and plays it looping; the volume is left
    /// as it was.
    /// </summary>
    internal IEnumerator StartBossBGM()
    {
        if (false == BundleManager.IsVersionAssetBundle(bossBgm))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bossBgm));
        }
        AudioClip bgmObject = BundleManager.Load(bossBgm, typeof(AudioClip)) as AudioClip;
        var audio = BGMPlayer.instance.GetComponent<AudioSource>();
        audio.clip = bgmObject;

        audio.loop = true;
        audio.Play();
    }

    /// <summary>
    /// Ramps the BGM volume down from bossBgmEndVolume toward 0 over fadeOutTime, then sets it to
    /// bossBgmEndVolume. With 3 seconds and 0.5 it is 0.5 at the start and 0.25 after 1.5 seconds.
    /// Nothing happens when the background volume setting is 0.
    /// </summary>
    IEnumerator FadeOutVolume(float fadeOutTime)
    {
        float lerpStartTime = Time.time;
        float lerpEndTime = lerpStartTime + fadeOutTime;
        var audio = BGMPlayer.instance.GetComponent<AudioSource>();

        if(GHGlobal.instance.BGSoundVolume != 0f)
        {
            while (Time.time < lerpEndTime)
            {
                audio.volume = (1f - (Time.time - lerpStartTime) / fadeOutTime) * bossBgmEndVolume;
                yield return null;
            }
            audio.volume = bossBgmEndVolume;
        }
    }

    /// <summary>
    /// The boss reward is the stage's monster gold times BossGoldRatio, truncated: 1000 times 0.35
    /// gives 350.
    /// </summary>
    internal void SpawnStageClearCoin(Vector3 spawnPosition)
    {
        int ratio = (int)(GHGlobal.instance.mobGold * SpawnTrigger.BossGoldRatio);
        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("boss Drop : {0}", ratio));
        }
        InitGiftCoinSpawnData(ratio);
        StartCoroutine(SpawnStageclearCoinCo(spawnPosition));
    }

    /// <summary>
    /// playRound counts from 1, so round 1 reads the first infinite-match row.
    /// </summary>
    public void SpawnInfiniteBossKillReward(int playRound, Vector3 spawnPosition)
    {
        InitGiftCoinSpawnData(GlobalData.instance.infiniteMatchAttributes[playRound - 1].rewardGold);
        StartCoroutine(SpawnStageclearCoinCo(spawnPosition));
    }

    /// <summary>
    /// Starts the coin spawning and returns after one frame without waiting for it.
    /// </summary>
    IEnumerator SpawnStageclearCoinCo(Vector3 spawnPosition)
    {
        StartCoroutine(SpawnGiftGoldOnBossDie(spawnPosition));
        yield return null;
    }

    /// <summary>
    /// Coin amounts prepared by InitGiftCoinSpawnData; each call replaces the list.
    /// </summary>
    List<int> regenGoldRandomizedList;
    /// <summary>
    /// Splits goldAmount into random coins that add up exactly. The target per coin is goldAmount /
    /// 5, at least 1, and each coin is that target minus Random.Range(0, target), so 1 to target.
    /// Coins are drawn while the sum plus one target stays below goldAmount, and the rest becomes
    /// the last coin. With 100 the target is 20; draws of 20, 15, 20, 12, 10 and 20 make 97, and
    /// the last coin is 3. An amount of 0 yields one coin of 0.
    /// </summary>
    private void InitGiftCoinSpawnData(int goldAmount)
    {
        int spliceCount = 5; 
        int getMoneyExpectation = (int)((float)goldAmount / (float)spliceCount);
        if (getMoneyExpectation < 1)
        {
            getMoneyExpectation = 1;
        }

        int getMoney = 0;
        int getMoneySum = 0;
        regenGoldRandomizedList = new List<int>();
        while (getMoneySum + getMoneyExpectation < goldAmount)
        {
            getMoney = getMoneyExpectation - UnityEngine.Random.Range(0, getMoneyExpectation);
            regenGoldRandomizedList.Add(getMoney);
            getMoneySum += getMoney;
        }
        getMoney = goldAmount - getMoneySum;
        if (getMoney < 0 && GHGlobal.ShowDebugLog)
        {
            Debug.LogError(string.Format("중요한 에러 입니다. 지훈에게 알려주세요.{0}, {1}, {2}", getMoney, goldAmount, getMoneySum));
        }
        regenGoldRandomizedList.Add(getMoney);
    }

    /// <summary>
    /// Spawns the prepared coins in order, with a random gap of up to 0.1 seconds between them.
    /// </summary>
    IEnumerator SpawnGiftGoldOnBossDie(Vector3 spawnPosition)
    {
        for (int i = 0; i < regenGoldRandomizedList.Count; ++i)
        {
            yield return StartCoroutine(SpawnGiftEachGold(regenGoldRandomizedList[i], spawnPosition));
            yield return new WaitForSeconds(UnityEngine.Random.value * 0.1f);
        }
    }

    /// <summary>
    /// Each coin lands at a random spot around the spawn point. Each horizontal component is
    /// between -0.5 and 0.5, scaled by 7 to 18, so it lies up to 9 units away on each axis.
    /// </summary>
    IEnumerator SpawnGiftEachGold(int getMoney, Vector3 spawnPosition)
    {
        if (getMoney < 0 && GHGlobal.ShowDebugLog)
        {
            Debug.LogError(string.Format("중요한 에러 입니다. 지훈에게 알려주세요. {0}", getMoney));
        }

        if (false == BundleManager.IsVersionAssetBundle("GiftCoin"))
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GiftCoin"));
        }

        GameObject giftCoinObj = (GameObject)BundleManager.InstantiateObject("GiftCoin", spawnPosition, Quaternion.identity);

        float gemScaleRaio = 1.0f;

        giftCoinObj.transform.localScale = Vector3.one * gemScaleRaio;
        Vector3 destinationVector = (new Vector3(UnityEngine.Random.value - 0.5f, 0.01f, UnityEngine.Random.value - 0.5f)) * UnityEngine.Random.Range(7f, 18f);
        Vector3 desPosition = spawnPosition - destinationVector;

        giftCoinObj.transform.position = desPosition;
        CoinMoveToPlayer(giftCoinObj.transform, getMoney, true);
    }

    internal void CoinMoveToPlayer(Transform transform, int getMoney, bool noFixRevinue)
    {
        StartCoroutine(MoveToPlayerCo(transform, getMoney, noFixRevinue));
    }

    /// <summary>
    /// Plays the drop animation, then steers the coin's NavMeshAgent toward the player every frame.
    /// Speed starts at 10 and grows as 10 + (2t)^2, capped at 15: 11 at t=0.5 and 14 at t=1. The
    /// chase ends when the remaining distance is 0.1 or less, or when it stops shrinking within 1
    /// unit; then the coin snaps onto the player.
    /// </summary>
    IEnumerator MoveToPlayerCo(Transform tr, int getMoney, bool noFixRevenue)
    {
        if (getMoney < 0 || getMoney > int.MaxValue)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogError(string.Format("중요한 에러 입니다. 지훈에게 알려주세요. {0}", getMoney));
            }
        }

        yield return null;

        string clipName = "GemDropAniY";
        UnityEngine.Animation goldAni = tr.GetComponentInChildren<UnityEngine.Animation>();
        goldAni.Play(clipName);

        float aniEndTime = goldAni[clipName].length / goldAni[clipName].speed;
        yield return new WaitForSeconds(aniEndTime);

        // 재활용 할 때 동작을 위하여 코드에서 정리 확실하게.
        NavMeshAgent navMeshAgent = tr.GetComponentInChildren<NavMeshAgent>();
        navMeshAgent.enabled = false;
        navMeshAgent.enabled = true;

        // Near-infinite turning and acceleration and no obstacle avoidance make the coin head
        // straight for the player.
        navMeshAgent.destination = Player.SelectPlayer.transform.position;
        navMeshAgent.angularSpeed = float.MaxValue;
        navMeshAgent.speed = 10f;
        navMeshAgent.acceleration = float.MaxValue;
        navMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;

        yield return null;
        
        float startTime = Time.time;
        float originalSpeed = navMeshAgent.speed;
        float MaxSpeed = 15f;
        float previousRemainDistance = navMeshAgent.remainingDistance;

        while (navMeshAgent && previousRemainDistance > 0.1)
        {
            float deltaTime = ((Time.time - startTime) * 2f);
            navMeshAgent.speed = Mathf.Min(MaxSpeed, originalSpeed + deltaTime * deltaTime);
            navMeshAgent.destination = Player.SelectPlayer.transform.position;
            yield return null;

            float currentRemainDistance = navMeshAgent.remainingDistance;
            if (currentRemainDistance >= previousRemainDistance && currentRemainDistance < 1f)
            {
                tr.transform.position = Player.SelectPlayer.transform.position; //Over Shooting, Destroy 전에 플레이어 바로 먹기.
                break;
            }
            previousRemainDistance = currentRemainDistance;
        }

        // The pickup is applied only if the coin still exists. It plays the coin sound and the
        // getGold animation, destroys the coin, and shows the amount in yellow above the player
        // from the AttackText pool.
        if (tr)
        {
            PlayGetCoinAudio();

            if (goldAni != null)
            {
                clipName = "getGold";
                goldAni.Play(clipName, PlayMode.StopAll);
                aniEndTime = goldAni[clipName].length / goldAni[clipName].speed;
                yield return new WaitForSeconds(aniEndTime);
            }
            Destroy(tr.gameObject);
            if (false == BundleManager.IsVersionAssetBundle("AttackText"))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("AttackText"));
            }
            GameObject inst = LimitPool.instance.Spawn(BundleManager.Load("AttackText", typeof(GameObject)) as GameObject);
            if (inst == null)
            {
                Debug.LogWarning("inst is null");
            }
            string tempString = string.Format("{0:n0}", getMoney);
            inst.transform.position = Player.SelectPlayer.transform.position;
            inst.gameObject.GetComponent<UINumberLabel>().PlayChildAnimation(tempString, Color.yellow);

            // Coins flagged to count add to stageEarnedMoney. Every collected coin adds to the
            // GainMoney display and to the user's gold.
            if (noFixRevenue)
            {
                stageEarnedMoney += getMoney;
            }
            GainMoney.instance.AddMoney(getMoney);
            gHGlobal.UserGold += getMoney;
        }
    }

    internal void SelectGuardian(MonsterFSM guardian)
    {
        selectGuardian = guardian;
    }

    /// <summary>
    /// Destroys every object registered for destruction and clears that list. It then keeps only
    /// the preloaded entries whose names are in keepStageResourceNames and whose objects are still
    /// alive, and finally unloads the bundles.
    /// </summary>
    internal void ReleaseMonsterResource()
    {
        for (int i = 0; i < BundleManager.needDestroyGameObject.Count; ++i)
        {
            var go = BundleManager.needDestroyGameObject[i];
            if (go == null)
            {
                continue;
            }
            Destroy(go);
        }

        BundleManager.needDestroyGameObject.Clear();

        List<string> removeList = new List<string>(keepPreLoadMonsterGameObject.Count - BundleManager.keepStageResourceNames.Count);
        foreach (string key in keepPreLoadMonsterGameObject.Keys)
        {
            //  스테이지 제거시 예약취소/ 파괴된 유니티 객체에 접근하면 오류!!
            if (!BundleManager.keepStageResourceNames.Contains(key) || keepPreLoadMonsterGameObject[key] == null)
            {
                removeList.Add(key);
            }
        }

        foreach (string key in removeList)
        {
            keepPreLoadMonsterGameObject.Remove(key);
        }

        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("ReleaseMonsterResource.count = {0}",keepPreLoadMonsterGameObject.Count));
        }

        BundleManager.UnLoadBundles();
    }

    private bool receiveStageClearResult;

    /// <summary>
    /// Marks the clear result as received and sends the held chat messages. Later high-grade
    /// pickups go straight to chat from GetGuardian.
    /// </summary>
    internal void OnReceiveStageClearResult()
    {
        receiveStageClearResult = true;

        if (getGuardianStringList != null)
        {
            for (int i = 0; i < getGuardianStringList.Count; ++i)
            {
                ServerMessage.instance.SendChatMessage(getGuardianStringList[i], 1);
            }
        }
    }

    internal void DelayedSpawnPrefab(PrefabSpawnerType destoryPrefab)
    {
        StartCoroutine(CoroutineDelayedSpawnPrefab(destoryPrefab));
    }

    /// <summary>
    /// Does nothing for a null spawner or an empty prefab name. After the optional delay it readies
    /// the bundle on GHGlobal's object and spawns the prefab at the spawn transform's position plus
    /// the offset, or at the fixed spawnPosition when there is no transform. The prefab's scale is
    /// multiplied when it is not 1.
    /// </summary>
    IEnumerator CoroutineDelayedSpawnPrefab(PrefabSpawnerType destoryPrefab)
    {
        if (destoryPrefab == null || string.IsNullOrEmpty(destoryPrefab.prefabName))
        {
            yield break;
        }
        string prefabName = destoryPrefab.prefabName;

        if (destoryPrefab.delayTime > 0f)
        {
            yield return new WaitForSeconds(destoryPrefab.delayTime);
            if (destoryPrefab == null)
            {
                yield break;
            }
        }

        yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
        GameObject bundleObject = BundleManager.Load(prefabName, typeof(GameObject)) as GameObject;
        if (bundleObject == null)
        {
            yield break;
        }
        Vector3 finalPosition = destoryPrefab.spawnTransform != null ?
            destoryPrefab.spawnTransform.position + destoryPrefab.position : destoryPrefab.spawnPosition;
        var go = ResourceManager.Instantiate(bundleObject, finalPosition, Quaternion.identity) as GameObject;
        if (destoryPrefab.scale != 1f)
        {
            go.transform.localScale = go.transform.localScale * destoryPrefab.scale;
        }
    }
}
