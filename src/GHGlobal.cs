using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Facebook.MiniJSON;


#if UNITY_ANDROID
#endif


public partial class GHGlobal : MonoBehaviour
{
	public enum GameMode
	{
		NONE,
		RAID,
		Title,
		Menu,
		Stage,
		StageNormal = Stage,
		StageMain,
		Adventure,
		Normal,
		WindowDungeon,
		BossRaid,
		StageRaid,
		StageRaidBoss,
		UnderPrison,
		GuardianHunter,
		BundleTest,
		UnLoadScene,
		Error,
		Hell,
		MonsterArena,
		InfiniteWar,
		ColloseumGame,
		GuildWar,
		AttackMonster,
		AttackUser,
	}

	public static bool GuardianIgnoreDoor = true;
	public float testMonsterScale = 2;

	public static bool SendAllLog = false;
	public static bool EgnoreKillerUserInfo = false;

	public static bool isConnectedWaitUIDisable = false;

	public static bool ShowDebugLog = false;
	public static bool ShwoDownLoadBundleLog = false;
	public static bool ShowServerLog = false;

	public static bool InfiniteWaitServerResult = true;

	private string guiTextString = string.Empty;
	private List<string> logMessage = new List<string>();
	private int logMessageMaxLine = 5;

	public static float StageRaid3PlayerMonsterHP = 1f;
	public static float StageRaid2PlayerMonsterHP = 1f;


		
	public List<CodeItem> codeTableGroupList = new List<CodeItem>();
	private DateTime nextPremiumDungeonStaminaUpdateTime = DateTime.MaxValue;
	public long loginTime = 0;
	private static long serverOffsetTimeTicks = 0;
	private static long stageStartOffsetTimeTicks = 0;


	private bool disableReviewAnswer = false;
	public bool activeReviewUI;


	public List<int> dropGuardianID = new List<int>(7);
	public int mobGold = 0;
	public int mobExp = 0;
	public float sumMobGoldRatio = 0;
	public float sumMobExpRatio = 0;
	public Dictionary<int, DropMonserType> dropMonsterMap = new Dictionary<int, DropMonserType>();

	private bool syncQeust = true;
	public int applyDifficultyMapID = 0;

	public static readonly int FontVerticalSpacing = 5;

	public static string contryCode = "ZZ";
	public static bool contryCodeInitComplete = false;

	public static void InitContryCode()
	{
		instance.StartCoroutine(InitContryCodeCo());
	}

	static IEnumerator InitContryCodeCo()
	{
		contryCode = HSPUtil.GetCountryCode();
		float endCheckTime = Time.realtimeSinceStartup + 10;
		int count = 0;
		while (contryCode == "ZZ" && endCheckTime > Time.realtimeSinceStartup)
		{
			yield return null;
			count++;
			if (count % 10 == 0)
			{
				contryCode = HSPUtil.GetCountryCode();
			}
		}

		if (string.IsNullOrEmpty(contryCode))
		{
			Toast.LogNCrash.LogNCrash.SendInfo(string.Format("ContryCode Miss{0}", contryCode));
			contryCode = "ZZ";
		}

		contryCode = contryCode.ToUpper();
		contryCodeInitComplete = true;
	}

	public static string GetCountryCode(string country)
	{
		switch (country) {
			case "Korean":
				return "100";
			case "Japanese":
				return "200";
			case "English":
				return "300";
			case "ChineseS":
				return "400";
			case "ChineseT":
				return "500";
			case "Thai":
				return "600";
			default:
				Debug.LogWarning(string.Format("inValid type : {0}", country));
				break;
		}
		return "100";
	}

	public static Dictionary<DevOptionType, bool> DevOption = new Dictionary<DevOptionType, bool>((int)DevOptionType.LastIndex);
	public static void InitDevOptionValue()
	{
		for (DevOptionType i = DevOptionType.MosnterLog; i < DevOptionType.LastIndex; i++) {
			DevOption[i] = TG.IntToBool (PlayerPrefs.GetInt (string.Format ("{0}_{1}", Keys.DevOption, i), 0));
		}
	}

	public static bool GetCodeTableOnOff (string _group, string _code, int _i = 0)
	{
		if (CodeMGR.GetCode (_group, _code, true) == null)
			return false;
		
		string e = CodeMGR.GetCode(_group, _code, true) [_i];

		if (string.IsNullOrEmpty (e))
			return false;

		else 
		if (e != "ON" && e != "On" && e != "on")
		    return false;

		else 
			return true;

	}

	public static float GetCodeTableReturnFloatValue (string _group, string _code, int _i = 0)
	{
		float result = 0;
		if (CodeMGR.GetCode (_group, _code, true) == null)
			return 0;
		string e = CodeMGR.GetCode (_group, _code, true) [_i];
		if (string.IsNullOrEmpty (e))
			return 0;

		    else
				float.TryParse (e, out result);

		return result;
	}

	public static int GetCodeTableReturnIntValue (string _group, string _code, int _i = 0)
	{
		
		int result = 0;
		if (CodeMGR.GetCode (_group, _code, true) == null)
			return 0;
		string e = CodeMGR.GetCode (_group, _code, true) [_i];
		
		if (string.IsNullOrEmpty (e))
			return 0;

		else
			int.TryParse (e, out result);
		
		return result;
	}

	public static string GetCodeTableReturnStringValue (string _group, string _code, int _i = 0)
	{
		if (CodeMGR.GetCode (_group, _code, true) == null)
			return string.Empty;
		string e = CodeMGR.GetCode (_group, _code, true) [_i];
		
		if (string.IsNullOrEmpty (e))
			return string.Empty;
		
		return e;
	}
		

	public static Dictionary<int, string> iconNameFromServer = new Dictionary<int, string>();

	public static void SetGuiText(string msg)
	{
		if (instance == null || instance.guiText == null || msg == null)
			return;

		instance.logMessage.Add(msg);
		if (instance.logMessage.Count > instance.logMessageMaxLine)
			instance.logMessage.RemoveRange(0, instance.logMessage.Count - instance.logMessageMaxLine);

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < instance.logMessage.Count; i++)
			sb.AppendLine(instance.logMessage[i]);

		instance.guiText.text = string.Format("{0}\n{1}", sb.ToString(), instance.guiTextString);
	}

	public static void AddGroupItemName(int id, string iconName)
	{
		if (id != 0 && !string.IsNullOrEmpty(iconName))
			iconNameFromServer[id] = iconName;
	}

	public static string GetGroupItemName(int id)
	{
		string iconName = null;
		if (iconNameFromServer.ContainsKey(id) && !string.IsNullOrEmpty(iconNameFromServer[id]))
			iconName = iconNameFromServer[id];

		return iconName == null ? "iconTreasureBox" : iconName;
	}

	public IEnumerator WaitAndExcute(Func<bool> waitFn, Action excuteFn)
	{
		print("WaitAndExcute");
		while (waitFn != null && waitFn()) {
			yield return null; }

		if (excuteFn != null)
			excuteFn();
	}

	public long LoginTime {
		get { return loginTime; }
		set {
			loginTime = value;
			serverOffsetTimeTicks = new DateTime(loginTime).Ticks - DateTime.Now.Ticks;

			RefreshStaminaButtonUI ();
			RefreshPremiumDungeonStamina();
		}
	}

	public static void	MemoryClear()
	{
		if (ShowDebugLog)
			Debug.Log("메모리 초기화");

		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();
	}

	public void RefreshPremiumDungeonStamina()
	{
		if (GetCurrentRealDateTime() > nextPremiumDungeonStaminaUpdateTime)
		{
			instance.userInfo.guerrillaDungeonInCount = 0;
			InitNextPremiumDungeonStamina();
		}

		StopCoroutine("CoroutineResetGuerrillaDungeonStamina");
		StartCoroutine("CoroutineResetGuerrillaDungeonStamina");
	}

	private void InitNextPremiumDungeonStamina()
	{
		DateTime now = GetCurrentRealDateTime();
		DateTime nexDateTime = now.AddDays(1);
		nexDateTime = nexDateTime.AddHours(-nexDateTime.Hour);
		nexDateTime = nexDateTime.AddMinutes(-nexDateTime.Minute);
		nexDateTime = nexDateTime.AddSeconds(-nexDateTime.Second);
		this.nextPremiumDungeonStaminaUpdateTime = nexDateTime;
	}

	private IEnumerator CoroutineResetGuerrillaDungeonStamina()
	{
		while (true)
		{
			DateTime now = GetCurrentRealDateTime();
			DateTime resetTime = now.AddDays(1);

			resetTime = resetTime.AddHours(-resetTime.Hour);
			resetTime = resetTime.AddMinutes(-resetTime.Minute);
			resetTime = resetTime.AddSeconds(-resetTime.Second);

			TimeSpan span = resetTime - now;

			yield return new WaitForSeconds((float)(span.TotalSeconds));
			instance.userInfo.guerrillaDungeonInCount = 0;

			yield return new WaitForSeconds(1f);
		}
	}

	public static long GetCurrentRealTimeTicks()
	{
		return DateTime.Now.Ticks + serverOffsetTimeTicks;
	}

	public static long SetStageStartTimeOffset
	{
		set {
			stageStartOffsetTimeTicks = value;
			foreach (Player player in Player.NetworkPlayer.Values)
			{
				player.stageStartOffsetTimeTicks = stageStartOffsetTimeTicks;
			}

			Debug.Log(GetStageTimeTicks());
			Debug.Log(GetStagePlayServerDateTime().ToLongTimeString());
		}
		get { return stageStartOffsetTimeTicks; }
	}

	public static long GetStageTimeTicks()
	{
		return GetCurrentRealTimeTicks() - stageStartOffsetTimeTicks;
	}

	public static DateTime GetStagePlayServerDateTime()
	{
		return new DateTime(GetStageTimeTicks());
	}

	public static DateTime GetCurrentRealDateTime()
	{
		return new DateTime(GetCurrentRealTimeTicks());
	}

	public void OnMissionComplete(string item)
	{
		string[] items = item.Split(new char[]{'|'});
		
		if (items.Length == 2)
		{
			ServerMessage.instance.SendCampaignComplete(items[0], items[1], new ServerMessage.CallBackFn(OnResultCampaignComplete));
		}
		else
		{
			ServerMessage.instance.SendCampaignComplete(item, string.Empty, new ServerMessage.CallBackFn(OnResultCampaignComplete));
		}
	}

	private void OnResultCampaignComplete(byte[] receiveByte)
	{
		Server.MsgStruct.SMESSAGE_RESULT_CAMPAIGN_COMPLETE message = new Server.MsgStruct.SMESSAGE_RESULT_CAMPAIGN_COMPLETE(receiveByte);

		if (message.iRewardResult == (int)Server.RewardResultResType.SUCCESS)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("프로모션참여완료_타이틀"), GetLoc.Get("프로모션참여완료_내용"), Modalable.ModalType.Modal, "", "", true);
		}
	}



	public void ShowStaminaBuyConfirmUI()
	{
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(ShortageStaminaCB, GetLoc.Get("안내"), GetLoc.Get("스테미너부족_구입질의"), Modalable.ModalType.Modal, "", "", true);
	}
	
	private void ShortageStaminaCB(ConfirmUI.QueryType quaryType)
	{
		switch (quaryType)
		{
		case ConfirmUI.QueryType.Yes:
			{
				if (GHGlobal.ShowDebugLog)
					Debug.Log("활동력 구입 창으로 간다");
				CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);	
			}
			break;
		}
	}

	private void isEnoughGemCB ()
	{
		if (StageInfoUI.instance == null)
			return;
		StageInfoUI.instance.CheckEnoughMoney ();
	}

	public bool DisableReviewAnswer
	{
		get { return disableReviewAnswer; }
		set
		{ 
			disableReviewAnswer = value;
			PlayerPrefs.SetInt(Keys.DisableReviewAnswer, TG.BoolToInt(disableReviewAnswer));
		}
	}

	public static bool SyncQeust
	{
		get { return instance && instance.syncQeust; }
		set
		{
			if (instance)
				instance.syncQeust = value;

			if (value)
				Client.UserInfo.QuestData.SendDelayedQuestData();
		}
	}

	public static HspUserInfo hspUserInfo;

	public static Dictionary<long, HspUserInfo> HspUserInfoMap = new Dictionary<long, HspUserInfo>();

	public static GameMode DefenceFieldGameMode = GameMode.NONE;

	[SerializeField]
	Client.FriendInfo helperUserInfo = null;
	public Client.FriendInfo HelperUserInfo
	{
		get
		{
			return helperUserInfo;
		}
		set
		{
			helperUserInfo = value;
		}
	}

	public int isHadItemCount(int itemID)
	{
		foreach (KeyValuePair<long, Client.InventorySlotData> slot in inventoryItemUIDMap)
		{
			if (slot.Value.id == itemID)
				return slot.Value.count;
		}

		return 0;
	}

	public int isHadItemsCount_Slow(int itemID)
	{
		int totalCount = 0;
		foreach (KeyValuePair<long, Client.InventorySlotData> slot in inventoryItemUIDMap)
		{
			if (slot.Value.id == itemID)
				totalCount += slot.Value.count;
		}

		return totalCount;
	}

	public bool IshaveItem(int itemID)
	{
		foreach (KeyValuePair<long, Client.InventorySlotData> slot in inventoryItemUIDMap)
		{
			if (slot.Value.id == itemID)
				return true;
		}

		return false;
	}

	public long UseItem(int itemID)
	{
		long usedUID = 0;
		bool removeSlot = false;
		foreach (KeyValuePair<long, Client.InventorySlotData> slot in inventoryItemUIDMap)
		{
			if (slot.Value.id == itemID)
			{
				slot.Value.count -= 1;
				usedUID = slot.Key;
				if (slot.Value.count == 0)
					removeSlot = true;
				break;
			}
		}

		if (removeSlot)
			inventoryItemUIDMap.Remove(usedUID);

		return usedUID;
	}

	public void UseItems_Slow(int itemID, int count)
	{
		int remainCount = count;
		List<long> removeUIDs = new List<long>();
		foreach (KeyValuePair<long, Client.InventorySlotData> slot in inventoryItemUIDMap)
		{
			if (remainCount <= 0)
				break;

			if (slot.Value.id == itemID)
			{
				while (remainCount > 0)
				{
					slot.Value.count -= 1;
					remainCount--;
					if (slot.Value.count <= 0)
					{
						removeUIDs.Add(slot.Key);
						break;
					}
				}
			}
		}

		for (int i = 0; i < removeUIDs.Count; i++)
			inventoryItemUIDMap.Remove(removeUIDs[i]);
	}

	public Client.UserInfo 			userInfo;
	public Client.UserInfoEXT 		userInfoEXT;
	public Client.RankerInfo 		rankerGuardianInfo;
	public List<Client.NoticeInfo>	noticeInfos;

	public static Dictionary<long, Client.InventorySlotData> inventoryItemUIDMap = new Dictionary<long, Client.InventorySlotData>();
	public static Dictionary<long, DATA_RUNE_INFO> inventoryRuneUIDMap = new Dictionary<long, DATA_RUNE_INFO>();
	public static Dictionary<long, Client.GemInventorySlotData> inventoryGemUIDMap = new Dictionary<long, Client.GemInventorySlotData>();

	public List<Client.ClassAttribute>					classAttributes = new List<Client.ClassAttribute>();
	public static Dictionary<Server.ClassType, Client.ClassAttribute>	classAttributeMap = new Dictionary<Server.ClassType, Client.ClassAttribute>((int)Server.ClassType.LastClassIndex);

	public bool isMyRaidBossKillByMe = false;
	public Data.CBossRaidInfo KillByMeBossRaidInfo = null;

	GlobalData.GuildAttribute	guildAttributeGhStage = null;
	float increaseGAtk = 0;
	float increaseGHP = 0;
	float increaseHAtk = 0;
	float increaseHHP = 0;
	int activeGuildSkillCount = 0;

	public GuardianInfoMap guardianInfoMap = new GuardianInfoMap();
	public RankerDeckInfoMap rankerDeckInfoMap = new RankerDeckInfoMap();

	public List<Client.FriendInfo> friendInfos = new List<Client.FriendInfo>();
	public List<Client.FriendInfo> recommendFriendInfos = new List<Client.FriendInfo>();



	[HideInInspector]
	public MyPetAttribute[] petInfos;
	public Dictionary<int, MyPetAttribute> petInfoMap = new Dictionary<int, MyPetAttribute>();


	private int targetFrameRate = 60;
	public static bool	isHighThanIphone4th = true;

	private const int							DefaultAudioBufferCount = 3;


	private static Dictionary<int, List<GameObject> >	audioBufferMap = new Dictionary<int, List<GameObject> >();
	private static Dictionary<int, BufferIndex>			audioBufferIndexMap = new Dictionary<int, BufferIndex>();
	private static AudioListener mListener = null;




	public LogStruct option = new LogStruct();

	public static bool needGrothGuide = false;
	public static bool needLevelUpAlarm = false;
	

	public Dictionary<Server.ClassType, NewAlarm> newStageAlarm = new Dictionary<Server.ClassType, NewAlarm>(3);
	public NewAlarm newSkillAlarm;
	public NewAlarm newItemAlarm;
	public NewAlarm newGuardianAlarm;
	public NewAlarm newMonsterAlarm;
	public NewAlarm newFriendAlarm;
	public NewAlarm newRuneAlarm;
	public NewAlarm newGemAlarm;



	public KeyValueData	optionData ;
	public IntKeyValueData	keepDifficultLevelWarrior;
	public IntKeyValueData	keepDifficultLevelArcher;
	public IntKeyValueData	keepDifficultLevelWizard;
	[HideInInspector]
	public IntKeyValueData androidLocalNotiValues;
	
	private float effectSoundVolume = -1;
	private float bGSoundVolume = -1;

	[SerializeField]
	bool enableOutLine = false;
	[SerializeField]
	bool pauseInChatting = false;
	[SerializeField]
	bool stageClearVibrate = false;
	[SerializeField]
	bool autoControllMode = false;
	[SerializeField]
	bool fixPad = true;
	[SerializeField]
	bool pushAlram = true;
	[SerializeField]
	bool pushAlertBossRaid = false;
	[SerializeField]
	bool pushAlertUserMail = false;
	[SerializeField]
	bool pushAlertGuildMail = false;
	[SerializeField]
	bool pushAlertStageStamina = false;


	private List<string> tempLog = new List<string>();

	public static CacheImageDeleteType cacheImageDeleteType = CacheImageDeleteType.ByDate;

	public static GHGlobal instance = null;

	private bool fullScreen;
	private Client.InventorySlotData buyItem;
	private long newItemUid;
	private static string authTicket = string.Empty;
	private static string machineDeviceUID = string.Empty;

	public ItemCount UserEnchantStone = new ItemCount(500005);
	public ItemCount UserReviveStone = new ItemCount(500009);
	public ItemCount UserFireStone = new ItemCount(510001);
	public ItemCount UserWaterStone = new ItemCount(510002);
	public ItemCount UserNatureStone = new ItemCount(510003);
	public ItemCount UserLightStone = new ItemCount(510004);
	public ItemCount UserDarkStone = new ItemCount(510005);
	public Action userGemUpdateFn;

	public List<Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_SHARE> raidShareAlramMsgs = new List<Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_SHARE>();
	public List<Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_UNJOIN> raidAlramMsgs = new List<Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_UNJOIN>();

	public float timeScale = 1f;
	public UICloserStack uICloserStack = new UICloserStack();

	private MenuBtnTopUI MenuBtnTopUI_GHGlobal;
	private Transform MenuBtnTopUI_BackBtn;
	private bool isAttackMenuBack = true;
	private bool isLiveConfirmUI;
	private bool isLiveChattingUI;
	private bool isLiveAttendWindow;
	private bool isLiveNoticePopup;
	private bool isBuyingCash;
	private bool isCanMoveBack = true;
	private float WaitCanMoveBack = 0.3f;
	private bool isActiveRecommendedUserUI;
	public bool ingWaitAttendEventUI;

	public ControllModeType controllerMode = ControllModeType.vPad;
	public static ControllModeType controllMode = ControllModeType.vPad;
	private static bool maintainRatio = true;
	public bool visiblEffect = true;
	private bool visibleDebugInfo = true;
	public bool initLoginData;
	private bool checkVersion = true;

	public bool useCouponSystem;
	public bool useRecommendFriend;
	public bool DungeonEvent;
	public bool MonsterArena;
	public bool InfiniteWar;
	public bool AppReviewRewardLink;
	public bool AllowJailBreakedPhone;
	public bool AllowIllegalProgram;
	public bool useItemShop;
	public bool useGacha;
	public bool useChatting;
	public bool useMenu;
	public bool useMail;
	public bool useQuest;
	public bool useMoneyShop;
	public bool tranning;
	public bool itemInventory;
	public bool guardianMenu;
	public bool attackMonster;
	public bool useGuild;
	public bool EvolutionUI;
	public bool SummonUI;
	public bool Colosseum;
	public bool BossRaid;
	public bool GuildBossRaid;
	public bool PartyPlay;
	public bool GuildWar;

	public int cdnVersion;
	public bool cdnAddressDownComplete;

	public List<Action> mainThreadExcuteFn = new List<Action>();
	public List<Action> mainThreadExcuteNetworkFn = new List<Action>();

	public Client.MatchPlayerInfo matchPlayerInfo;
	public static WindowdungeonGlobalData windowdungeonData = new WindowdungeonGlobalData();
	private static RaidGuardianInfo raidGuardian = null;
	public static int remainedRaidBossHp = 0;
	public Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOIN raidBossEnterResult;
	public Data.CBossRaidInfo raidBoss;
	public static Data.CBossRaidOpenedInfo bossRaidOpened = null;

	public Int64DataClass likeGuardianList;
	public Int64DataClass likeItemList;
	public UidAndTimeListClass useFriendList;

	private static QueueConfirmType queueConfirm;
	private static Regex _BadWord_Regex;

	public bool isArenaMatchClear;
	public bool isCrusaderMatchClear;
	public bool isGuildWarMatchClear;
	public bool useGuardianRevivalItem;
	public StageJumpItemType stageJumpItem;

	public static List<DelayedLoadTexture> delayedLoadIconQueue = new List<DelayedLoadTexture>();

	public static DateTime startDungeonEventTime;
	public static DateTime endDungeonEventTime;
	public static DateTime nextDungeonEventStartTime;

	private Server.MsgStruct.SMESSAGE_RESULT_ACTIVE_EVENT_LIST activeEventList;
	
	private bool m_ingWaitNoticeUI = false;
	public List<NOTICE> tempNotice = new List<NOTICE>();
	public bool receiveNoticeList = false;

	public Data.DUNGEON_EVENT	dungeonEvent = null;


	public static List<GACHA_INFO_CLIENT> EventGachaInfos = new List<GACHA_INFO_CLIENT>();

	public static List<Data.GuardianParameter> GuardianParameterList = new List<Data.GuardianParameter>();
	public static Dictionary<int, Data.GuardianParameter> GuardianParameterListMap = new Dictionary<int, Data.GuardianParameter>();
	COUNTRY_LANGUAGE eventGachaLanguage = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_EMPTY;

	public static List<Data.CGachaMain> EventGachaList = new List<Data.CGachaMain>();
	public static Data.CGachaMain PremiumGacha = null;

	public static List<Data.CBossRaidInfo> BossRaidList = new List<Data.CBossRaidInfo>();
	public static List<Data.CWindowDungeonInfo> WindowDungeonList = new List<Data.CWindowDungeonInfo>();



	// IPD 플러그인용 앱 정보값 캐시
	public static Dictionary<string, string>	appInfoitems = new Dictionary<string, string>();

	private static readonly string	path_app_info = "/App_info.txt";

	public static bool IsSimsaServer = false;

	public static bool UseHunterTagSystem = false;

	List<RANK_INFO_BASE>InfiRankingList = new List<RANK_INFO_BASE>(50);

	int mytotalRank = 0;
	float mytotalpercent = 0;

	int myweekRank = 0;
	float myweekpercent = 0;
	
	public static bool	ingFaceMapping = false;

	public static MyGuardianListType myGuardianListType = MyGuardianListType.My;
	
#region Push Setting
	
	bool isEndAdPushAgree = false;
	
	bool isAdPush = false;
	
	bool isNightPush = false;
	
	#endregion
	
	Transform m_menuUI = null;
	GameObject m_guardianGeneralBox= null;

	private bool isReStartDungeon;
	private bool isStartingAgain;
	private bool isAbleSelectHelper;
	
	public static bool restartGame = false;
	
	public void SetGuiTextBase(string baseString)
	{
		guiTextString = baseString;
	}
}
