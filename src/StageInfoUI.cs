/*
 * Drives a dungeon information popup that shows difficulty tabs, obtainable guardians, a drop-item
 * grid, clear quests, best rank and entry cost for one stage, and that starts entry. Init (a
 * coroutine, for regular stages) or InitEventDungeon first caches scene and child references
 * through SettingPrefabs, then chooses a difficulty and calls RefreshUI. RefreshUI resolves
 * applyDifficultMapID and rebuilds every panel from GlobalData; the tab handlers call it again
 * with a new difficulty. Spawned guardian and drop boxes are kept in static lists that
 * DestroyItemBox empties on each refresh and on disable. The enter button leads to EnterStage,
 * which checks maintenance events and stamina before opening the helper list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Server;
using Client;
using Data;

public class StageInfoUI : MonoBehaviour
{
	/// <summary>
	/// Set by InitInstance and cleared in OnDestroy only if it still points here; isEnoughGemCB
	/// reaches the window through it.
	/// </summary>
	public static StageInfoUI instance;

    #region private variables
    private GameObject m_ItemBox = null;

	/// <summary>
	/// Static, so it is shared by every instance of this window; OnDestroy releases and nulls it,
	/// and SettingPrefabs recreates it on the next use.
	/// </summary>
	private static BetterList<GameObject> itemBoxs;
	private UIDraggableCamera uIDraggableCamera;
	private UIViewport uIViewport;
	private Transform cameraInitPosTr;
	private Transform topLeft;
	private Transform bottomRight;
	private UIAnchor m_ItemBoxUIAnchor;
	private Transform itemListParent;

	private bool isEventDungeon;

	private UITexture bestItemIcon;
	private UILabel itemName;
	private UITexture gradeBG;
	private GHGlobal gHGlobal;
	private TextMesh dungeonTitle;
	private TextMesh content1;
	private TextMesh recommendLevel;
	private UILabel textPrice;
	private UISprite costTypeIcon;

	private QuestInfoUI[] questInfoUI;
	private UITexture rankIcon;
	private GameObject rankText;
	private UITexture allClearCrystal;
	private UILabel allClearCount;
	
    // 탭 버튼들.
	private UISprite easyButton;
	private UISprite hardButton;
	private UISprite eliteButton;
	private UISprite hardButtonBg;
	private UISprite eliteButtonBg;
	private GameObject btnTabNormal;
	private GameObject btnTabHard;
	private GameObject btnTabElite;
	private GameObject stageQuestGroup;
	private TextMesh eventDungeonExplaine;
	/// <summary>
	/// Static like itemBoxs; filled by the drop-item section of RefreshUI and emptied by
	/// DestroyItemBox.
	/// </summary>
	private static BetterList<DropItemBox> dropItemBoxList = new BetterList<DropItemBox>();
	private Transform m_DropItemListParent = null;

	private GameObject m_DropItemBox = null;
	private UIDraggableCamera m_DropItemuIDraggableCamera;
	private UIViewport m_DropItemuIViewport;
	private Transform m_DropItemcameraInitPosTr;
	private Transform m_DropItemtopLeft;
	private Transform m_DropItembottomRight;
	private UIAnchor m_DropItemm_ItemBoxUIAnchor;

	/// <summary>
	/// Guards the one-time lookup of this window's own child objects in SettingPrefabs; scene-level
	/// lookups there still repeat on every call.
	/// </summary>
	private bool isSettingPrefabs = false;

	/// <summary>
	/// Map ID of the Normal version of the selected stage; hard and elite IDs are derived from it
	/// in RefreshUI, and for event dungeons it holds the chosen event map.
	/// </summary>
	private int baseMapID;
	/// <summary>
	/// Map ID for the difficulty actually shown; entry cost, stamina checks and EnterStage all read
	/// the dungeon attribute under this key.
	/// </summary>
	private int applyDifficultMapID;
	/// <summary>
	/// True when the Normal rank for this stage is non-zero; RefreshUI refuses the Hard tab while
	/// it is false.
	/// </summary>
	private bool clearNormalStage;
	/// <summary>
	/// True when the Hard rank is non-zero; RefreshUI refuses the Elite tab while it is false.
	/// </summary>
	private bool clearHardStage;

	private GameObject newIconNormal;
	private GameObject newIconHard;
	private GameObject newIconElite;

    #endregion
    #region public variables
    /// <summary>
    /// Attribute of the dungeon currently displayed; RefreshUI replaces it with the entry for the
    /// chosen difficulty.
    /// </summary>
    public GlobalData.DungeonAttribute dungeonAttribute;
	#endregion
	/// <summary>
	/// 방금 그 던전을 정보창에서 선택하러 갔는지 저장.
	/// </summary>
	private StageNumberButton bringStageNumberButton;

	public void InitInstance()
	{
		instance = this;
	}

	/// <summary>
	/// Must run before RefreshUI, since RefreshUI uses every reference it fills; Init and
	/// InitEventDungeon call it first for that reason.
	/// </summary>
	void SettingPrefabs()
	{
		if (itemBoxs == null)
		{
			itemBoxs = new BetterList<GameObject>();
		}

		// GameObject.Find only returns active objects, so both list panels and the popup must be
		// active when this runs or the transform access throws.
		Transform tr1 = GameObject.Find("MenuAttackMonsterItemListUI2").transform;
		Transform tr2 = GameObject.Find("MenuAttackMonsterPopUpUI").transform;
		itemListParent = tr1.FindChild("AnchorCenter/Panel/AppearGuardianList");
		m_ItemBox = tr1.FindChild("AnchorCenter/Panel/AppearGuardian").gameObject;
		uIDraggableCamera = tr1.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor = tr1.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport = tr1.Find("Camera").GetComponent<UIViewport>();
		topLeft = tr2.FindChild("Camera/AppearGuardianArea/TopLeft");
		bottomRight = tr2.FindChild("Camera/AppearGuardianArea/BottomRight").transform;
		cameraInitPosTr = tr2.FindChild("Camera/AppearGuardianArea/CameraInitPos").transform;

		// The drop-item list uses its own camera and viewport but takes its bounds from the same
		// popup panel as the guardian list.
		Transform tr4 = GameObject.Find("MenuAttackMonsterItemListUI4").transform;
		m_DropItemListParent = tr4.FindChild("AnchorCenter/Panel/DropItemList");
		m_DropItemBox = tr4.FindChild("AnchorCenter/Panel/DropItemList/DropItemBox").gameObject;
		m_DropItemuIDraggableCamera = tr4.Find("Camera").GetComponent<UIDraggableCamera>();
		m_DropItemm_ItemBoxUIAnchor = tr4.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_DropItemuIViewport = tr4.Find("Camera").GetComponent<UIViewport>();
		m_DropItemtopLeft = tr2.FindChild("Camera/DropItemArea/TopLeft");
		m_DropItembottomRight = tr2.FindChild("Camera/DropItemArea/BottomRight").transform;
		m_DropItemcameraInitPosTr = tr2.FindChild("Camera/DropItemArea/CameraInitPos").transform;
		gHGlobal = GHGlobal.instance;
		if(!isSettingPrefabs)
		{
			gradeBG = transform.FindChild("BestItem/BestItemBg").GetComponent<UITexture>();
			bestItemIcon = transform.FindChild("BestItem/BestItemIcon").GetComponent<UITexture>();
			itemName = transform.FindChild("BestItem/ItemName").GetComponent<UILabel>();
			content1 = transform.FindChild("content1").GetComponent<TextMesh>();
			recommendLevel = transform.FindChild("RecommendLevel").GetComponent<TextMesh>();
			dungeonTitle = transform.FindChild("Stage").GetComponent<TextMesh>();
			textPrice = transform.FindChild("EnterCost/TextPrice").GetComponent<UILabel>();
			costTypeIcon = transform.FindChild("EnterCost/costTypeIcon").GetComponent<UISprite>();

			// Exactly three quest rows exist, so RefreshUI can show at most three clear conditions
			// per dungeon.
			questInfoUI = new QuestInfoUI[3];
			for (int i = 0; i < 3; ++i)
			{
				questInfoUI[i] = new QuestInfoUI();
				Transform tr = transform.FindChild(string.Format("StageQuest/ClearCondition{0}", i + 1));
				questInfoUI[i].title = tr.FindChild("ClearCondition").GetComponent<TextMesh>();
				questInfoUI[i].titeMaterial = tr.FindChild("ClearCondition").GetComponent<MaterialConfig>();
				questInfoUI[i].starIcon = tr.FindChild("completeIcon").GetComponent<UISprite>();
				questInfoUI[i].rewardType = tr.FindChild("RewardIcon").GetComponent<UITexture>();
				questInfoUI[i].staticText = tr.FindChild("StaticText").gameObject;
				questInfoUI[i].rewardedIcon = tr.FindChild("RewardGet").gameObject;
				questInfoUI[i].rewardCount = tr.FindChild("RewardCount").GetComponent<UILabel>();
			}

			rankIcon = transform.Find("BestRank/RankIcon").GetComponent<UITexture>();
			rankText = transform.FindChild("BestRank/RankText").gameObject;
			allClearCrystal = transform.FindChild("StageQuest/AllClearCrystal").GetComponent<UITexture>();
			allClearCrystal.shader = StagePropertie.AlphaTest;
			allClearCount = transform.FindChild("StageQuest/AllClearCount").GetComponent<UILabel>();
			btnTabNormal = transform.FindChild("BtnTabNormal").gameObject;
			btnTabHard = transform.FindChild("BtnTabHard").gameObject;
			btnTabElite = transform.FindChild("BtnTabElite").gameObject;
			easyButton = transform.FindChild("BtnTabNormal/TextSprite").GetComponent<UISprite>();
			hardButton = transform.FindChild("BtnTabHard/TextSprite").GetComponent<UISprite>();
			eliteButton = transform.FindChild("BtnTabElite/TextSprite").GetComponent<UISprite>();
			hardButtonBg = transform.FindChild("BtnTabHard/Background").GetComponent<UISprite>();
			eliteButtonBg = transform.FindChild("BtnTabElite/Background").GetComponent<UISprite>();
			stageQuestGroup = transform.FindChild("StageQuest").gameObject;
			eventDungeonExplaine = transform.FindChild("EventDungeonExplaine").GetComponent<TextMesh>();
			shortTimeMessage = transform.FindChild("PremiumDungeonUI/ShortTimeMessageGuardianOverLap").
				GetComponent<ShortTimeMessageGuardianOverLap>();

			isSettingPrefabs = true;
		}

		// The key-description balloon starts hidden each time the window is set up; MessageKeyInfo
		// shows it.
		shortTimeMessage.gameObject.SetActive(false);
	}

	private ShortTimeMessageGuardianOverLap shortTimeMessage;

	/// <summary>
	/// When a StagePropertie exists and its stage has not started, the window is shown without the
	/// scale tween or a close-stack entry.
	/// </summary>
	void OnEnable()
	{
		if (StagePropertie.instance && 
			!StagePropertie.instance.StageStart)
			return;
		
		GHGlobal.UIScaleTween(gameObject);
		
		// Registers Hide under this object's instance ID so a shared close stack can shut the
		// window; OnDisable removes the same ID.
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		closer.tr = transform;
		closer.closeFn = Hide;
		
		GHGlobal.PushUiCloserStack(closer);
		if (GHGlobal.instance != null)
		{
			GHGlobal.instance.Set_isAttackMenuBack(false);

		}

	}

	/// <summary>
	/// Disabling, for example through Hide or after EnterStage, removes the spawned New icons and
	/// all list boxes so the next Init starts empty.
	/// </summary>
	void OnDisable()
	{
		GameObject.Destroy(newIconNormal);
		GameObject.Destroy(newIconHard);
		GameObject.Destroy(newIconElite);
		DestroyItemBox();
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// The static guardian list is released here because no other code frees it when the window is
	/// destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (instance == this) instance = null;

		if (itemBoxs != null)
		{
			itemBoxs.Release();
			itemBoxs = null;
		}

		GHGlobal.Release(bestItemIcon);
		GHGlobal.Release(gradeBG);
	}

	/// <summary>
	/// Runs as a coroutine because loading the New icon bundle may need to wait; RefreshUI runs
	/// only after that load finishes.
	/// </summary>
	public IEnumerator Init(StageNumberButton StageNumberButton)
	{
		SettingPrefabs();

		isEventDungeon = false;

		StagePropertie.RegisteUnload(this, false);

		btnTabNormal.SetActive(true);
		btnTabHard.SetActive(true);
		btnTabElite.SetActive(true);

		// Kept so Hide can call SetState(true) on the button that opened this window.
		bringStageNumberButton = StageNumberButton;
		baseMapID = StageNumberButton.mapID;
		applyDifficultMapID = baseMapID;
        DungeonDifficult dungeonDifficult = DungeonDifficult.Normal;       

        // Throws if the stage's map ID has no dungeon attribute, so the button must carry a valid
        // Normal map ID.
        dungeonAttribute = GlobalData.instance.dungeonAttributeMap[baseMapID];
        StageInfoManager.instance.dungeonType = dungeonAttribute.DungeonType;

		// Ranks are indexed by stage number and read from the player's starting character class;
		// zero means the stage was never cleared.
		int oldRank = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].stageClearInfo[dungeonAttribute.Stagenumber];
		clearNormalStage = oldRank != 0; // 일반 던전 클리어 테스트
		int oldHardRank = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].hardStageClearInfo[dungeonAttribute.Stagenumber];
		clearHardStage = oldHardRank != 0; // 하드 모드 클리어 테스트

		// Premium Normal stages show only the Normal tab.
		btnTabHard.SetActive(dungeonAttribute.DungeonType != DungeonType.PremiumNormal);
		btnTabElite.SetActive(dungeonAttribute.DungeonType != DungeonType.PremiumNormal);


		// Premium stages show a daily entry counter and a countdown to its reset; restarting the
		// coroutine by name keeps a single countdown running.
		bool isPremiumDungeon = dungeonAttribute.DungeonType == DungeonType.PremiumNormal ||
			dungeonAttribute.DungeonType == DungeonType.PremiumHard;
		if(isPremiumDungeon)
		{
			RefreshPremiumDungeonStaminaCount();
			StopCoroutine("CoroutineRegenAnimation");
			StartCoroutine("CoroutineRegenAnimation");
			transform.FindChild("EnterCost/StaticText").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("EnterCost/costTypeIcon").gameObject.SetActive(true);
			transform.FindChild("EnterCost/TextPrice").gameObject.SetActive(true);
			transform.FindChild("EnterCost/StaticText").gameObject.SetActive(true);
		}


		// Unlocked tabs get the active sprites; locked ones get lock sprites with white tint so
		// they stay visible at full brightness.
		if (clearNormalStage == true)
		{
			hardButton.spriteName = "modeHard";
			hardButtonBg.spriteName = "BtnTabAActive";
		}
		else
		{
			hardButton.spriteName = "modeHardLock";
			hardButtonBg.spriteName = "BtnTabADeactive";
			hardButton.color = Color.white;
		}
		if (clearHardStage == true)
		{
			eliteButton.spriteName = "modeElite";
			eliteButtonBg.spriteName = "BtnTabAActive";
		}
		else
		{
			eliteButton.spriteName = "modeEliteLock";
			eliteButtonBg.spriteName = "BtnTabADeactive";
			eliteButton.color = Color.white;
		}

		// Reads the difficulty last chosen for this stage for the current class; the warrior store
		// is the fallback when the class is none of the three handled.
		DungeonType lastSelectDungeonType = (DungeonType)gHGlobal.keepDifficultLevelWarrior.Get(baseMapID);
		switch (GHGlobal.instance.userInfo.startCharacterClassType)
		{
			case ClassType.PC_Warrior:
				lastSelectDungeonType = (DungeonType)gHGlobal.keepDifficultLevelWarrior.Get(baseMapID);
				break;
			case ClassType.PC_Archer:
				lastSelectDungeonType = (DungeonType)gHGlobal.keepDifficultLevelArcher.Get(baseMapID);
				break;
			case ClassType.PC_Magician:
				lastSelectDungeonType = (DungeonType)gHGlobal.keepDifficultLevelWizard.Get(baseMapID);
				break;
		}

        // A Premium Normal stage with no stored choice, or one stored as second-continent Normal,
        // is treated as Premium Normal.
        if (dungeonAttribute.DungeonType == DungeonType.PremiumNormal)
        {
            if (lastSelectDungeonType == DungeonType.NULL || lastSelectDungeonType == DungeonType.SecondContinentNormal)
            {
				lastSelectDungeonType = DungeonType.PremiumNormal;
            }
        }

		// Stored Hard-type and Elite-type dungeon types map back to the matching tab; anything
		// else stays Normal.
		if (lastSelectDungeonType == DungeonType.StageHard || 
            lastSelectDungeonType == DungeonType.PremiumHard ||
            lastSelectDungeonType == DungeonType.SecondContinentHard)
		{
            dungeonDifficult = DungeonDifficult.Hard;
		}

		if (lastSelectDungeonType == DungeonType.StageElite || 
            lastSelectDungeonType == DungeonType.SecondContinentElite)
		{
            dungeonDifficult = DungeonDifficult.Elite;
		}

        // A stage that was never cleared on Normal always opens on Normal, whatever was stored.
        if (oldRank == 0)
        {
            dungeonDifficult = DungeonDifficult.Normal;
        }

        // New 아이콘
        int hardMapId = StageNumberButton.GetHardMapID(baseMapID);
        // At most one New icon is created: the else-if chain checks Normal, then Hard, then Elite,
        // and only when the displayed dungeon is a Normal type.
        int eliteMapId = StageNumberButton.GetEliteMapID(baseMapID);
        bool isNormalDungeonType = dungeonAttribute.DungeonType == DungeonType.NULL || dungeonAttribute.DungeonType == DungeonType.SecondContinentNormal;
        if (GHGlobal.instance.newStageAlarm[GHGlobal.instance.userInfo.startCharacterClassType].Contains(baseMapID) && isNormalDungeonType)
        {
            // The bundle must be ready before InstantiateObject is called; the yield waits for it.
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
            newIconNormal = (GameObject)BundleManager.InstantiateObject("iconNew");
            newIconNormal.transform.parent = btnTabNormal.transform;
            newIconNormal.transform.localScale = new Vector3(1f, 1f, 1f);
            // The icon takes the tab's layer so the tab's UI camera renders it, and sits at a
            // fixed offset in the tab's top-right area with sprite depth 21.
            NGUITools.SetLayer(newIconNormal, newIconNormal.transform.parent.gameObject.layer);
            newIconNormal.transform.localPosition = new Vector3(62, 20, -20);

            var sprite = newIconNormal.transform.FindChild("Child").GetComponent<UISprite>();
            sprite.depth = 21;
            sprite.MakePixelPerfect();
        }
        else if (GHGlobal.instance.newStageAlarm[GHGlobal.instance.userInfo.startCharacterClassType].Contains(hardMapId) && isNormalDungeonType)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
            newIconHard = (GameObject)BundleManager.InstantiateObject("iconNew");
            newIconHard.transform.parent = btnTabHard.transform;
            newIconHard.transform.localScale = new Vector3(1f, 1f, 1f);
            NGUITools.SetLayer(newIconHard, newIconHard.transform.parent.gameObject.layer);
            newIconHard.transform.localPosition = new Vector3(62, 20, -20);

            var sprite = newIconHard.transform.FindChild("Child").GetComponent<UISprite>();
            sprite.depth = 21;
            sprite.MakePixelPerfect();
        }
        else if (GHGlobal.instance.newStageAlarm[GHGlobal.instance.userInfo.startCharacterClassType].Contains(eliteMapId) && isNormalDungeonType)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
            newIconElite = (GameObject)BundleManager.InstantiateObject("iconNew");
            newIconElite.transform.parent = btnTabElite.transform;
            newIconElite.transform.localScale = new Vector3(1f, 1f, 1f);
            NGUITools.SetLayer(newIconElite, newIconElite.transform.parent.gameObject.layer);
            newIconElite.transform.localPosition = new Vector3(62, 20, -20);

            var sprite = newIconElite.transform.FindChild("Child").GetComponent<UISprite>();
            sprite.depth = 21;
            sprite.MakePixelPerfect();
        }

        // Applies the chosen difficulty; if Hard or Elite is refused inside RefreshUI, the panels
        // stay as they were.
        RefreshUI(dungeonDifficult);
	}


	/// <summary>
	/// Fills the premium entry counter and cost. With guerrillaDungeonInCount 3 the label reads 7 /
	/// 10; with 12 it reads 0 / 10 because the remainder is clamped at zero.
	/// </summary>
	private void RefreshPremiumDungeonStaminaCount()
	{
		var limitCount = Mathf.Max(0, 10 - GHGlobal.instance.userInfo.guerrillaDungeonInCount);
		
		// The counter may be a UILabel or a TextMesh depending on the prefab; the UILabel is tried
		// first.
		var txtLimit = transform.FindChild("PremiumDungeonUI/StaminaCount").GetComponent<UILabel>();
		if (txtLimit != null)
		{
		    txtLimit.text = string.Format("{0} / {1}", limitCount, 10);
		}
		else
		{
		    var txtLimit2 = transform.FindChild("PremiumDungeonUI/StaminaCount").GetComponent<TextMesh>();
            txtLimit2.text = string.Format("{0} / {1}", limitCount, 10);
		}
		var lblCost = transform.FindChild("PremiumDungeonUI/cost/PremiumCost").GetComponent<UILabel>();
		var imgKey = transform.FindChild("PremiumDungeonUI/cost/KeyCostIcon").GetComponent<UISprite>();
		var imgCrystal = transform.FindChild("PremiumDungeonUI/cost/CrystalCostIcon").GetComponent<UISprite>();
		// Below ten entries the cost is one key. From the tenth entry on, a held ticket still
		// costs one key; otherwise the crystal price is shown, in red when the player has fewer
		// crystals.
		if (GHGlobal.instance.userInfo.guerrillaDungeonInCount < 10)
		{
			lblCost.text = "1";
			imgKey.gameObject.SetActive(true);
			imgCrystal.gameObject.SetActive(false);
		}
		else
		{
			// The ticket is looked up on applyDifficultMapID, so this must run after that field is
			// set for the stage.
			var itemOID = GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].TicketUse;
			var item = new GHGlobal.ItemCount(itemOID);
			if (item.Count > 0)
			{
				lblCost.text = "1";
				imgKey.gameObject.SetActive(true);
				imgCrystal.gameObject.SetActive(false);
			}
			else
			{
				var costCrystal = GHGlobal.instance.userInfo.GetCrystalCostEnterGuerrillaDungeon();
				lblCost.text = costCrystal.ToString();
			    if (GHGlobal.instance.UserCrystal < costCrystal)
			    {
			        lblCost.color = Color.red;
			    }
			    else
			    {
                    lblCost.color = Color.white;
			    }
				imgKey.gameObject.SetActive(false);
				imgCrystal.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Counts down to the next local midnight and, when it passes, resets the daily premium entry
	/// count and redraws the counter.
	/// </summary>
	private IEnumerator CoroutineRegenAnimation()
	{
		var regenRefreshTimeTextMesh = transform.FindChild("PremiumDungeonUI/StaminaRegenTime").GetComponent<TextMesh>();
		var regenRefreshTimeUILabel = transform.FindChild("PremiumDungeonUI/StaminaRegenTime").GetComponent<UILabel>();
		
        // Next midnight is built by adding one day and then subtracting the hour, minute and
        // second: at 14:30:15 the target is 00:00:00 of the next day, about 9:29:45 away;
        // milliseconds are left in place.
        var now = GHGlobal.GetCurrentRealDateTime();
        var resetTime = now.AddDays(1);
        resetTime = resetTime.AddHours(-resetTime.Hour);
        resetTime = resetTime.AddMinutes(-resetTime.Minute);
        resetTime = resetTime.AddSeconds(-resetTime.Second);
        var subTime = resetTime - now;
		// Runs until the coroutine is stopped or the object is disabled; Init stops an earlier
		// copy before starting a new one.
		while (true)
		{
            now = GHGlobal.GetCurrentRealDateTime();
            subTime = resetTime - now;
		    // Once the target passes, the next midnight is computed from the current time, so the
		    // count is zeroed only once per day while this window stays open.
		    if (subTime.TotalMilliseconds <= 0)
		    {
                resetTime = now.AddDays(1);
                resetTime = resetTime.AddHours(-resetTime.Hour);
                resetTime = resetTime.AddMinutes(-resetTime.Minute);
                resetTime = resetTime.AddSeconds(-resetTime.Second);
				GHGlobal.instance.userInfo.guerrillaDungeonInCount = 0;

				print("GHGlobal.instance.userInfo.guerrillaDungeonInCount = 0");
				RefreshPremiumDungeonStaminaCount();
            }

		    if (regenRefreshTimeUILabel != null)
		    {
                regenRefreshTimeUILabel.text = string.Format("{0:00}:{1:00}:{2:00}", subTime.Hours, subTime.Minutes, subTime.Seconds);
		    }
            if (regenRefreshTimeTextMesh != null)
            {
                regenRefreshTimeTextMesh.text = string.Format("{0:00}:{1:00}:{2:00}", subTime.Hours, subTime.Minutes, subTime.Seconds);
            }

		    // The display updates once per second; the Hours component is enough because the gap
		    // is never longer than a day.
		    yield return new WaitForSeconds(1);
		}		
	}

	/// <summary>
	/// Set by InitEventDungeon to show which event tabs have a map; each matching ID field holds
	/// that map.
	/// </summary>
	private bool isEventNormalDungeon = false;
	private bool isEventHardDungeon = false;
	private bool isEventElitDungeon = false;

	private int eventNormalDungeonID = 0;
	private int eventHardDungeonID = 0;
	private int eventElitDungeonID = 0;

	/// <summary>
	/// Sorts the event maps into tabs by monster level: below 20 goes to Normal, 20 to 29 to Hard,
	/// 30 and above to Elite, so level 25 lands on Hard. If two IDs fall in the same band, the
	/// later one wins.
	/// </summary>
	public void InitEventDungeon(int[] eventDungeonIDs)
	{
		SettingPrefabs();

		if(GHGlobal.ShowDebugLog)
			Debug.Log("eventDungeonIDs=" + eventDungeonIDs);

		// Makes RefreshUI skip the clear-lock checks and the saved difficulty choice.
		isEventDungeon = true;

		isEventNormalDungeon = false;
		isEventHardDungeon = false;
		isEventElitDungeon = false;
		eventNormalDungeonID = 0;
		eventHardDungeonID = 0;
		eventElitDungeonID = 0;

		foreach(var eventDungeonId in eventDungeonIDs)
		{
			var mosterLevel = GlobalData.instance.dungeonAttributeMap[eventDungeonId].MonsterLevel;

			if(mosterLevel < 20)
			{
				eventNormalDungeonID = eventDungeonId;
				isEventNormalDungeon = true;
			}
			else if(mosterLevel < 30)
			{
				eventHardDungeonID = eventDungeonId;
				isEventHardDungeon = true;
			}
			else
			{
				eventElitDungeonID = eventDungeonId;
				isEventElitDungeon = true;
			}
		}

		// Only tabs that received an event map are shown; all visible tabs use the unlocked
		// sprites.
		btnTabNormal.SetActive(isEventNormalDungeon);
		btnTabHard.SetActive(isEventHardDungeon);
		btnTabElite.SetActive(isEventElitDungeon);
		hardButton.spriteName = "modeHard";
		hardButtonBg.spriteName = "BtnTabAActive";
		eliteButton.spriteName = "modeElite";
		eliteButtonBg.spriteName = "BtnTabAActive";

		// The first populated tab in Normal, Hard, Elite order opens by default; with no populated
		// tab the Elite branch runs.
		if(isEventNormalDungeon)
		{
			baseMapID = eventNormalDungeonID;

			MessageSelectNormal();
		}
		else if(isEventHardDungeon)
		{
			baseMapID = eventHardDungeonID;

			MessageSelectHard();
		}
		else
		{
			baseMapID = eventElitDungeonID;

			MessageSelectElite();
		}


		StagePropertie.RegisteUnload(this, false);
	}
	
	/// <summary>
	/// Shows a tab's text sprite in white when it is the selected tab and dims it with UIColor.tr20
	/// otherwise.
	/// </summary>
	private void SetTabButton(GameObject go, bool isActive)
	{
		UISprite us = go.transform.FindChild("TextSprite").GetComponent<UISprite>();

		us.color = Color.white;
		if(!isActive)
		{
			us.color = UIColor.tr20;
		}
	}

	/// <summary>
	/// Chooses the colour of the recommended-level text. For player level 10, monster level 11
	/// gives red, 8 gives white, and 9 or 10 give yellow; the level passed back is the monster
	/// level.
	/// </summary>
	public static void SetRecommendLevel(GlobalData.DungeonAttribute _dungeonAttribute,
		out string colorString, out int nRecommendLevel)
	{
		if(_dungeonAttribute.MonsterLevel > GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level)
		{
			colorString = "ff0000";
		}
		else if(_dungeonAttribute.MonsterLevel < GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level - 1)
		{
			colorString = "ffffff";
		}
		else
		{
			colorString = "fff200";
		}

		nRecommendLevel = _dungeonAttribute.MonsterLevel;
	}

	/// <summary>
	/// 내가 고른 난도에 따른 디자인을 갱신한다.
	/// </summary>
	private void RefreshUI(DungeonDifficult dungeonDifficult)
	{
		#region 이벤트 던전이 아니라면

		// Regular stages map the tab to a map ID and remember the choice per class; event stages
		// take the stored event map ID directly.
		if (!isEventDungeon)
		{
			switch (dungeonDifficult)
			{
				case DungeonDifficult.Normal:
					easyButton.color = Color.white;
					hardButton.color = UIColor.tr20;
					eliteButton.color = UIColor.tr20;
					// The choice is saved per class as the chosen map's dungeon type, keyed by the
					// Normal map ID, which is what Init reads back.
					applyDifficultMapID = baseMapID;
					switch (GHGlobal.instance.userInfo.startCharacterClassType)
					{
						case ClassType.PC_Warrior:
							gHGlobal.keepDifficultLevelWarrior.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[baseMapID].DungeonType);
							break;
						case ClassType.PC_Archer:
							gHGlobal.keepDifficultLevelArcher.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[baseMapID].DungeonType);
							break;
						case ClassType.PC_Magician:
							gHGlobal.keepDifficultLevelWizard.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[baseMapID].DungeonType);
							break;
					}
					break;

				case DungeonDifficult.Hard:
					// Refusing here returns before any field changes, so the previous tab and data
					// stay on screen.
					if (!clearNormalStage)
					{
						ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_DontEnter"), GetLoc.Get("_Plz_NormalClear"),
							Modalable.ModalType.Modal, string.Empty, string.Empty);

						return;
					}
					easyButton.color = UIColor.tr20;
					hardButton.color = Color.white;
					eliteButton.color = UIColor.tr20;
					// Difficulty map IDs are offsets of the Normal ID: base 105 becomes 10105 on
					// Hard and 20105 on Elite; the dictionary lookup below throws if that entry is
					// absent.
					applyDifficultMapID = baseMapID + 10000;
					if (!GlobalData.instance.dungeonAttributeMap.ContainsKey(applyDifficultMapID))
						Debug.Log(applyDifficultMapID);
					switch (GHGlobal.instance.userInfo.startCharacterClassType)
					{
						case ClassType.PC_Warrior:
							gHGlobal.keepDifficultLevelWarrior.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonType);
							break;
						case ClassType.PC_Archer:
							gHGlobal.keepDifficultLevelArcher.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonType);
							break;
						case ClassType.PC_Magician:
							gHGlobal.keepDifficultLevelWizard.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonType);
							break;
					}


					break;

				case DungeonDifficult.Elite:
					if (!clearHardStage)
					{
						ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_DontEnter"), GetLoc.Get("_Plz_HardClear"),
							Modalable.ModalType.Modal, string.Empty, string.Empty);

						return;
					}
					easyButton.color = UIColor.tr20;
					hardButton.color = UIColor.tr20;
					eliteButton.color = Color.white;
					applyDifficultMapID = baseMapID + 20000;
					if (!GlobalData.instance.dungeonAttributeMap.ContainsKey(applyDifficultMapID))
						Debug.Log(applyDifficultMapID);
					switch (GHGlobal.instance.userInfo.startCharacterClassType)
					{
						case ClassType.PC_Warrior:
							gHGlobal.keepDifficultLevelWarrior.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonType);
							break;
						case ClassType.PC_Archer:
							gHGlobal.keepDifficultLevelArcher.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonType);
							break;
						case ClassType.PC_Magician:
							gHGlobal.keepDifficultLevelWizard.Set(baseMapID, (int)GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonType);
							break;
					}
					break;
				default:
					Debug.LogWarning("Known dungeon difficult! check please");
					break;
			}
			// From here on the rest of RefreshUI reads dungeonAttribute, so it now describes the
			// chosen difficulty.
			dungeonAttribute = GlobalData.instance.dungeonAttributeMap[applyDifficultMapID];
		}
		else
		{
			// 이벤트 난이도에 따른 표시
			SetTabButton(btnTabNormal, false);
			SetTabButton(btnTabHard, false);
			SetTabButton(btnTabElite, false);
			// Every tab is dimmed first and then only the selected one brightened.
			switch (dungeonDifficult)
			{
				case DungeonDifficult.Hard:
					baseMapID = eventHardDungeonID;
					hardButton.spriteName = "modeHard";
					hardButtonBg.spriteName = "BtnTabAActive";
					hardButton.color = Color.white;
					SetTabButton(btnTabHard, true);
					break;

				case DungeonDifficult.Elite:
					baseMapID = eventElitDungeonID;
					eliteButton.spriteName = "modeElite";
					eliteButtonBg.spriteName = "BtnTabAActive";
					SetTabButton(btnTabElite, true);
					break;

				default:
					baseMapID = eventNormalDungeonID;
					SetTabButton(btnTabNormal, true);
					break;
			}

			// For event stages the shown map and the applied map are the same ID.
			dungeonAttribute = GlobalData.instance.dungeonAttributeMap[baseMapID];
			applyDifficultMapID = baseMapID;
		}
		#endregion

		StagePropertie.RegisteUnload(this, false);

		// Guardians listed come from the dungeon attribute's getableMonsters, in its order.
		int[] monsterIds = dungeonAttribute.getableMonsters.ToArray();

		// Both scroll panels are bound to the popup's bounds and to the Camera component found by
		// TG.FindParent above this window.
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		uIDraggableCamera.Press(true);

		m_DropItemuIViewport.topLeft = m_DropItemtopLeft;
		m_DropItemuIViewport.bottomRight = m_DropItembottomRight;
		m_DropItemuIViewport.sourceCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_DropItemm_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_DropItemuIDraggableCamera.Press(true);

		// Old guardian and drop boxes are destroyed before new ones are built, so repeated tab
		// presses do not stack copies.
		DestroyItemBox();
		int index = 0;
		
        // 드래그 가능함.
        bool dragable = monsterIds.Length > 6;

		// More than six guardians enable dragging on every box; with seven the row can be
		// scrolled, with six it cannot.
		foreach (int monsterId in monsterIds)
		{
			index++;
			// A guardian counts as owned if its ID appears anywhere in the player's hadMonsters
			// list.
			bool hadMonster = false;
			foreach (int monId in gHGlobal.userInfo.hadMonsters)
			{
				if (monId == monsterId)
				{
					hadMonster = true;
				}
			}

			// Every guardian icon is loaded once with the default shader. An owned guardian is
			// reloaded with the colored shader and an unowned one with gray. A monster ID missing
			// from the monster table is skipped before any copy is made.
			if (!GlobalData.instance.monsterAttributeMap.ContainsKey(monsterId))
				continue;
			// The index was already advanced before the table check above, so a skipped monster
			// leaves an empty slot in the row.
			GameObject itemCopy = (GameObject)TG.Instantiate(m_ItemBox);
			UITexture itemTexture = itemCopy.AddComponent<UITexture>();
			BundleManager.instance.StartCoroutine(
				BundleManager.BundleTextureLoad(itemTexture, GlobalData.instance.monsterAttributeMap[monsterId].IconIndex));
			if (hadMonster) // 해금된 길드원 몹이면 여기서 텍스쳐 한번 더 로드해서 덮어쓴다.
			{
				BundleManager.instance.StartCoroutine(
					BundleManager.BundleTextureLoad(itemTexture, GlobalData.instance.monsterAttributeMap[monsterId].IconIndex,
						Shader.Find("Unlit/Transparent Colored")));
			}
			else if (monsterId != 0)
			{
				if (!GlobalData.instance.monsterAttributeMap.ContainsKey(monsterId))
				{
					if (GHGlobal.ShowDebugLog)
						Debug.Log(string.Format("liveGuardianId[i] == false::::{0}", monsterId));

					continue;
				}

				BundleManager.instance.StartCoroutine(
					BundleManager.BundleTextureLoad(itemTexture, string.Format("{0}", 
						GlobalData.instance.monsterAttributeMap[monsterId].IconIndex),
						Shader.Find("TG/Gray")));
			}
			// Every spawned box goes into the static list so DestroyItemBox can remove it later.
			itemBoxs.Add(itemCopy);
			itemCopy.name = m_ItemBox.name + index;
			itemCopy.transform.parent = itemListParent;
			// Boxes are laid out left to right 95 units apart: index 1 at x 0, index 3 at x 190.
			itemCopy.transform.localPosition = new Vector3(95 * (index - 1), 0f, 0f);
			itemCopy.transform.localScale = new Vector3(90f, 90f, 1f);

			itemCopy.GetComponent<UIDragCamera>().enabled = dragable;
			#region fixDouble : 몬스터 정보 더블클릭으로 인한 버그수정
			// Finds the collection entry whose base guardian matches; if several match, the last
			// one wins, and with none the preview gets ID 0.
			var id = 0;
			foreach (var kv in GlobalData.instance.guardianCollectRateAttributeMap.Values)
			{
				if (kv.GuardianBaseID == monsterId)
				{
					id = kv.ID;
				}
			}
			// The collider is pushed 50 units toward the camera so presses reach this box; press
			// and release drive the show and hide messages.
			var boxCollider = itemCopy.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 0f, -50f);
			boxCollider.size = Vector3.one;
			var preview = itemCopy.AddComponent<PreviewGuardianInfo>();
			preview.guardianId = id;
			var msg1 = itemCopy.AddComponent<GHButtonMessage>();
			msg1.target = itemCopy;
			msg1.functionName = "MessageShowGuardianInfo3";
			msg1.trigger = UIButtonMessage.Trigger.OnPress;
            var msg2 = itemCopy.AddComponent<GHButtonMessage>();
			msg2.target = itemCopy;
			msg2.functionName = "MessageHideGuardianInfo3";
			msg2.trigger = UIButtonMessage.Trigger.OnRelease;
			#endregion

			itemCopy.SetActive(true);
			// Both scroll cameras return to their start positions; the guardian camera drags only
			// horizontally and the drop camera only vertically. With no guardians this block never
			// runs.
			uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
			uIDraggableCamera.scale = new Vector2(1, 0f);

			m_DropItemuIDraggableCamera.transform.localPosition = m_DropItemcameraInitPosTr.localPosition;
			m_DropItemuIDraggableCamera.scale = new Vector2(0f, 1);
			m_DropItemuIDraggableCamera.gameObject.SetActive(true);
		}

		// Title, name and recommended level come from the dungeon now in dungeonAttribute.
		dungeonTitle.text = StringConverter.StageCategory(dungeonAttribute.StageGroup);
		content1.text = GetLoc.Get(dungeonAttribute.DungeonName);
		string colorString = string.Empty;
		int nRecommendLevel = 0;
		SetRecommendLevel(dungeonAttribute, out colorString, out nRecommendLevel);
        recommendLevel.text = string.Format("<color=#{0}>{1} Lv {2}</color>", 
			colorString, GetLoc.Get("권장레벨"), nRecommendLevel);

		// Uses applyDifficultMapID, so the cost matches the selected difficulty rather than the
		// Normal map.
		InitEnterCostUI(applyDifficultMapID);

		var characterClass = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
		int starCount = 0;
		byte clearFlag;

		// Rank and quest data come from the Normal, Hard or Elite arrays according to dungeon
		// type, all indexed by stage number; the recommended level is shown only for Normal-type
		// and Event dungeons.
		if (dungeonAttribute.DungeonType == DungeonType.NULL ||
            dungeonAttribute.DungeonType == DungeonType.PremiumNormal ||
            dungeonAttribute.DungeonType == DungeonType.SecondContinentNormal ||
            dungeonAttribute.DungeonType == DungeonType.Event)
		{
			starCount = characterClass.stageClearInfo[dungeonAttribute.Stagenumber];
			clearFlag = characterClass.stageQuestInfo[dungeonAttribute.Stagenumber];

			recommendLevel.text = string.Format("<color=#{0}>{1} Lv {2}</color>",
				colorString, GetLoc.Get("권장레벨"), nRecommendLevel);
			recommendLevel.gameObject.SetActive(true);
		}
		else if (dungeonAttribute.DungeonType == DungeonType.StageHard ||
            dungeonAttribute.DungeonType == DungeonType.PremiumHard ||
            dungeonAttribute.DungeonType == DungeonType.SecondContinentHard)
		{
			starCount = characterClass.hardStageClearInfo[dungeonAttribute.Stagenumber];
			clearFlag = characterClass.hardStageQuestInfo[dungeonAttribute.Stagenumber];
			recommendLevel.gameObject.SetActive(false);
		}
		else
		{
			starCount = characterClass.eliteStageClearInfo[dungeonAttribute.Stagenumber];
			clearFlag = characterClass.eliteStageQuestInfo[dungeonAttribute.Stagenumber];
			recommendLevel.gameObject.SetActive(false);
		}

		string rankImgName = string.Empty;
		// Star counts 1 to 6 map to ranks E, D, C, B, A and S; zero or any other value leaves the
		// name empty and hides the rank.
		switch (starCount)
		{
			case 1:
				rankImgName = "rankE";
				break;
			case 2:
				rankImgName = "rankD";
				break;
			case 3:
				rankImgName = "rankC";
				break;
			case 4:
				rankImgName = "rankB";
				break;
			case 5:
				rankImgName = "rankA";
				break;
			case 6:
				rankImgName = "rankS";
				break;
		}

		if (rankImgName == string.Empty)
		{
			rankIcon.gameObject.SetActive(false);
			rankText.SetActive(false);
		}
		else
		{
			rankIcon.gameObject.SetActive(true);
			rankText.SetActive(true);
			BundleManager.instance.StartCoroutine(
				BundleManager.BundleTextureLoad(rankIcon, rankImgName));
		}

		// 이벤트 던전이라면
		if (isEventDungeon)
		{
			stageQuestGroup.SetActive(false);
			eventDungeonExplaine.text = GetLoc.Get(dungeonAttribute.DungeonExplain);
		}

		#region 이벤트 던전이 아니라면
		else
		{
			eventDungeonExplaine.text = string.Empty;
			// Quest clears are bit flags: 1 for the first condition, 2 for the second and 4 for
			// the third, so a flag of 5 marks the first and third as cleared.
			var stageQuestData = new bool[3];
			stageQuestData[0] = ByteFlags.IsSet(clearFlag, 1);
			stageQuestData[1] = ByteFlags.IsSet(clearFlag, 2);
			stageQuestData[2] = ByteFlags.IsSet(clearFlag, 4);
			stageQuestGroup.SetActive(true);

			int clearedConditionCount = 0;
			// Loops over the dungeon's quest entries, so a dungeon may define at most three,
			// matching the three quest rows.
			for (int i = 0; i < dungeonAttribute.questInfos.Count; ++i)
			{
				StartCoroutine(questInfoUI[i].Init(stageQuestData[i] ? QuestInfoUI.QuestStateType.AlreadyClear : QuestInfoUI.QuestStateType.NotClear,
					dungeonAttribute.questInfos[i]));

				if (stageQuestData[i])
				{
					clearedConditionCount++;
				}
			}
			// Shows the all-clear crystal reward as set for the dungeon, whatever the player's
			// clear state.
			allClearCount.text = dungeonAttribute.AllClearCrystal.ToString();
		}
		#endregion

		#region GROUP_DROP_ITEM
		// The drop group depends on the starting class; the group must exist in
		// groupItemAttributesMap or the lookup throws.
		int iGroupItemID = dungeonAttribute.GetGroupItemByClassType(gHGlobal.userInfo.startCharacterClassType);
		GlobalData.GroupItemAttribute cGroupItem = GlobalData.instance.groupItemAttributesMap[iGroupItemID];

		// These two fields are left pointing at the last gem and last item processed, which
		// MessageShowItemInfo and ShowItemInfo read later.
		itemAtttribute = null;
		gemAtttribute = null;
		int row = 0;
		int column = 0;
		// Drop boxes sit on a two-column grid 89 units apart.
		int GAPBETWEENITEM = 89;

		m_DropItemListParent.gameObject.SetActive(true);
		{
			List<GlobalData.ItemRate> showItems = new List<GlobalData.ItemRate>();
			// Each gem is added three times in a row so it appears once for each of three option
			// values.
			for (int i = 0; i < cGroupItem.showGroupItems.Count; ++i)
			{
				showItems.Add(cGroupItem.showGroupItems[i]);

				if (GlobalDataUtil.instance.GetObjectType(cGroupItem.showGroupItems[i].id) == GlobalDataUtil.ObejctType.Gem)
				{
					showItems.Add(cGroupItem.showGroupItems[i]);
					showItems.Add(cGroupItem.showGroupItems[i]);
				}
			}
			int nInt = 0;
			int gemOption = 0;
			for (int i = 0; i < showItems.Count; i++)
			{
				GlobalData.ItemRate ir = showItems[i];
				if (GlobalDataUtil.instance.GetObjectType(ir.id) == GlobalDataUtil.ObejctType.Gem)
				{
					gemAtttribute = GlobalData.instance.GetGemAttribute(ir.id);
				}
				else
				{
					// Items missing from the item table are skipped before a box is made, so they
					// use no grid cell.
					if (GlobalData.instance.itemAttributesMap.ContainsKey(ir.id) == false)
					{
						continue;
					}
					itemAtttribute = GlobalData.instance.itemAttributesMap[ir.id];

					// Convenience items and both potion types are left out of the drop list.
					if (itemAtttribute.ItemType == ITEM_TYPE.CONVENIENCE
						|| itemAtttribute.ItemType == ITEM_TYPE.POTION2
						|| itemAtttribute.ItemType == ITEM_TYPE.POTION1)
					{
						continue;
					}
				}

				// Cells fill row by row: the fourth shown entry (nInt 3) goes to column 1, row 1,
				// at (89, -89).
				column = nInt % 2;
				row = nInt / 2;

				GameObject dropItemCopy = (GameObject)TG.Instantiate(m_DropItemBox);
				dropItemCopy.name = m_DropItemBox.name + nInt;
				dropItemCopy.transform.parent = m_DropItemListParent;
				dropItemCopy.transform.localPosition = new Vector3(GAPBETWEENITEM * column, -GAPBETWEENITEM * row, 0f);
				dropItemCopy.transform.localScale = Vector3.one;
				dropItemCopy.SetActive(true);
				DropItemBox box = dropItemCopy.GetComponent<DropItemBox>();

				// gemOption cycles 0, 1, 2 across the three copies of a gem and resets at 3, so
				// the next gem starts at 0 again.
				if (GlobalDataUtil.instance.GetObjectType(ir.id) == GlobalDataUtil.ObejctType.Gem)
				{
					if (gemOption == 3)
					{
						gemOption = 0;
					}
					box.Init(gemAtttribute, gemOption);
					gemOption++;
				}
				else
				{
					box.Init(itemAtttribute);
				}
				dropItemBoxList.Add(box);
				nInt++;
			}
		}
		#endregion
	}

	/// <summary>
	/// Loads the icon and name into the best-item panel; its grade background is shown unless
	/// itemAtttribute, which must not be null, is a soul stone.
	/// </summary>
	void ShowItemInfo(string _iconName, string _itemName,
					  string _gradeName)
	{
		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(bestItemIcon, _iconName));
		this.itemName.text = _itemName;

		gradeBG.gameObject.SetActive(false);
		if (itemAtttribute.ItemType != ITEM_TYPE.SOUL_STONE)
		{
			gradeBG.gameObject.SetActive(true);
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(
				gradeBG, _gradeName));
		}
	}

	/// <summary>
	/// 아이템 박스 오브젝트를 전체 파괴한다.
	/// </summary>
	private static void DestroyItemBox()
	{
		// Static and shared: clearing here removes boxes built by any instance. Release empties
		// the list for reuse.
		if (itemBoxs != null)
		{
			foreach (GameObject gameObject in itemBoxs)
			{
				GameObject.Destroy(gameObject);
			}
			itemBoxs.Release();
		}

		// Drop entries are checked for null before destroying, since their objects may already be
		// gone.
		if (dropItemBoxList != null)
		{
			foreach (DropItemBox dropItemBox in dropItemBoxList)
			{
				if (dropItemBox != null)
				{
					GameObject.Destroy(dropItemBox.gameObject);
				}
			}
			dropItemBoxList.Release();
		}
	}
	/// <summary>
	/// 현재 정보 창을 닫는다.
	/// </summary>
	internal void Hide()
	{
		// Deactivating the window at the end triggers OnDisable, which destroys the boxes and
		// leaves the close stack.
		m_DropItemuIDraggableCamera.gameObject.SetActive(false);
		if (bringStageNumberButton)
		{
			bringStageNumberButton.SetState(true);
			bringStageNumberButton = null;
		}
		if (GHGlobal.instance)
		{
			GHGlobal.instance.Set_isAttackMenuBack(true);
		}
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Taps within one second of the last EnterStage call are ignored, which blocks double entry.
	/// </summary>
	public void MessageEnterStage()
	{
		if (nextEnableTime > Time.realtimeSinceStartup)
			return;

		EnterStage();
	}
	
	/// <summary>
	/// Enters only when the player answered Yes.
	/// </summary>
	void EnterStageCB(ConfirmUI.QueryType query)
	{
		if (query == ConfirmUI.QueryType.Yes)
			EnterStage();
	}

	void EnterStage()
	{
		nextEnableTime = Time.realtimeSinceStartup + 1f;
		keyItemID = 0;

		// Checks are made against the map of the selected difficulty.
		var dungeonAttr = GlobalData.instance.dungeonAttributeMap[applyDifficultMapID];
		DUNGEON_EVENT eventInfo = null;
		// The first active dungeon event with the same stage number is used; an event type of -1
		// blocks entry with a maintenance message.
		if (GHGlobal.instance.ActiveEventList != null)
		{
			foreach (var dungeonEvent in GHGlobal.instance.ActiveEventList.dungeonEventList)
			{
				if (dungeonEvent.nStageNumber == dungeonAttr.Stagenumber)
				{
					eventInfo = dungeonEvent;
					break;
				}
			}
		}

		if (eventInfo != null && eventInfo.nEventType == -1)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("점검_타이틀"), GetLoc.Get("유지보수_안내"),
					Modalable.ModalType.Modal, string.Empty, string.Empty);
			return;
		}

        int dungeonStamina = (int)dungeonAttr.DungeonStaminaCost;
		// With enough stamina the helper list opens for this map and the window is hidden;
		// otherwise the player is offered a stamina purchase.
		if (gHGlobal.CurrentCharacterStamina >= dungeonStamina)
        {
            // 입장 할 수 있다.
			SelectHelperWindow.instance.ShowHelperList(applyDifficultMapID);
			this.gameObject.SetActive(false);
        }
        else
        {
            // 입장 할 수 없다.
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI
				(ShortageStaminaCB, GetLoc.Get("안내"), GetLoc.Get("스테미너부족_구입질의"),
				Modalable.ModalType.Modal, string.Empty, string.Empty);
        }
	}

	/// <summary>
	/// A Yes opens the stamina shop; after a purchase isEnoughGemCB recolours the cost through the
	/// singleton.
	/// </summary>
	void ShortageStaminaCB(ConfirmUI.QueryType quaryType)
	{
		if (quaryType == ConfirmUI.QueryType.Yes)
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log("활동력 구입 창으로 간다");

			CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);
		}
	}


	void isEnoughGemCB()
	{
		if (instance == null)
			return;

		instance.CheckEnoughMoney();
	}

	/// <summary>
	/// Tab message handlers; each rebuilds the window for its difficulty.
	/// </summary>
	void MessageSelectNormal()
	{
		RefreshUI(DungeonDifficult.Normal);
	}

	void MessageSelectHard()
	{
		RefreshUI(DungeonDifficult.Hard);
	}

	void MessageSelectElite()
	{
		RefreshUI(DungeonDifficult.Elite);
	}

	/// <summary>
	/// Checks the player can pay PriceBuy times buyCount in gold or crystals: a price of 50 for one
	/// item with 40 gold returns false. Unknown items and other cash types return false.
	/// </summary>
	private static bool CanBuyItem(int itemID, int buyCount)
	{
		if (!GlobalData.instance.itemAttributesMap.ContainsKey(itemID)) return false;

		GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.itemAttributesMap[itemID];

		switch (itemAttribute.CashType)
		{
			case REWARD_TYPE.eREWARD_GOLD:
				if (GHGlobal.instance.UserGold < itemAttribute.PriceBuy * buyCount)
				{
					return false;
				}
				break;
			case REWARD_TYPE.eREWARD_CRYSTAL:
				if (GHGlobal.instance.UserCrystal < itemAttribute.PriceBuy * buyCount)
				{
					return false;
				}
				break;
			default:
				Debug.LogError("살수 없는 타입이다.");
				return false;
		}

		return true;
	}
	
	/// <summary>
	/// On Yes, keyItemID is bought if affordable; otherwise a message names the missing currency.
	/// No and Close do nothing.
	/// </summary>
	public void BuyKeyItemCB(ConfirmUI.QueryType quaryType)
	{
		switch (quaryType)
		{
			case ConfirmUI.QueryType.Yes:
				if (CanBuyItem(this.keyItemID, 1))
				{
					GHGlobal.instance.SendBuyItemEvent(this.keyItemID);
				}
				else
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"),
						string.Format(GetLoc.Get("StageInfoUI_캐쉬부족"),
						GetLoc.Get(GlobalData.NormalItemAttribute.GetCashNameFromCashType(
							GlobalData.instance.itemAttributesMap[this.keyItemID].CashType, true))),
						Modalable.ModalType.Modal, string.Empty, string.Empty);
				}
				break;
			case ConfirmUI.QueryType.No:
			case ConfirmUI.QueryType.Close:
			default:
				break;
		}
	}

	/// <summary>
	/// Forwards the auto-restart checkbox state to the global setting.
	/// </summary>
	private void MessageAutoRestart(bool isChecked)
	{
		GHGlobal.instance.SetisReStartDungeon(isChecked);
	}

	/// <summary>
	/// Shows the entry cost for mapID. Without a ticket requirement, or with none held, it shows
	/// the stamina cost; with at least one ticket held it shows 1 and the key icon.
	/// </summary>
	void InitEnterCostUI(int mapID)
	{

		if (GlobalData.instance.dungeonAttributeMap[mapID].TicketUse == 0)
		{
			costTypeIcon.spriteName = gHGlobal.StaminaName();
			textPrice.text = GlobalData.instance.dungeonAttributeMap[mapID].DungeonStaminaCost.ToString();
			CheckEnoughMoney();
		}
		else
		{
			var itemOID = GlobalData.instance.dungeonAttributeMap[mapID].TicketUse;
			var item = new GHGlobal.ItemCount(itemOID);
			// When a ticket is required but none is held, the stamina cost is coloured here in the
			// same way CheckEnoughMoney does.
			if (item.Count < 1)
			{
				textPrice.text = GlobalData.instance.dungeonAttributeMap[mapID].DungeonStaminaCost.ToString();
				if (GHGlobal.instance.CurrentCharacterStamina < GlobalData.instance.dungeonAttributeMap[mapID].DungeonStaminaCost)
				{
					textPrice.color = UIColor.limit;

				}
				else
				{
					textPrice.color = UIColor.Yellow;
				}
				costTypeIcon.spriteName = gHGlobal.StaminaName();

			}
			else
			{
				textPrice.text = "1";
				costTypeIcon.spriteName = "iconKey";
			}
		}
	}

	/// <summary>
	/// Colours the entry price red-limit when current stamina is below the selected map's cost and
	/// yellow otherwise; it returns early if the map or label is missing.
	/// </summary>
	public void CheckEnoughMoney()
	{
		if (!GlobalData.instance.dungeonAttributeMap.ContainsKey(applyDifficultMapID))
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log("return" + applyDifficultMapID);

			return;
		}

		if (textPrice == null)
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log("return" + textPrice);

			return;
		}

		if (GHGlobal.instance.CurrentCharacterStamina < GlobalData.instance.dungeonAttributeMap[applyDifficultMapID].DungeonStaminaCost)
		{
			textPrice.color = UIColor.limit;
		}
		else
		{
			textPrice.color = UIColor.Yellow;
		}
	}

	#region 던젼 몬스터 정보 출력 관련
	/// <summary>
	/// Set by the drop-item section of RefreshUI and read by the item info handlers.
	/// </summary>
	private GlobalData.NormalItemAttribute itemAtttribute = null;
	private GlobalData.GemInfoAttribute gemAtttribute = null;
	/// <summary>
	/// Zeroed on each EnterStage call and read by BuyKeyItemCB.
	/// </summary>
	private int keyItemID;

	/// <summary>
	/// Real-time-since-startup moment before which MessageEnterStage ignores input.
	/// </summary>
	private float nextEnableTime = 0;

	/// <summary>
	/// Shows item details only when the last drop entry processed was an item; when it was a gem
	/// nothing is shown.
	/// </summary>
	void MessageShowItemInfo()
	{
		if (gemAtttribute != null)
		{

		}
		else if(itemAtttribute != null)
		{
			MiniItemInfo.instance.ShowItemInfo(itemAtttribute.Id, true, 0, null);
		}
	}

	private void MessageHideItemInfo()
	{
		MiniItemInfo.instance.HideItemInfo();
	}

	/// <summary>
	/// Shows the dungeon-key description balloon when the balloon component was found during setup.
	/// </summary>
	void MessageKeyInfo()
	{
		print("MessageKeyInfo : " + shortTimeMessage);
		if (shortTimeMessage != null)
		{
			shortTimeMessage.Init(GetLoc.Get("_던젼키_설명"), new Vector3(0.0f, 0.0f, 0.0f), 2.0f, 48,
				ShortTimeMessageGuardianOverLap.BalloonDirection.RightUp);
		}
	}
	#endregion
}
