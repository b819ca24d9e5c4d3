/*
 * Runs a deck-editing screen where the player moves guardians from a scrollable grid into a fixed
 * row of slots: 5 for arena attack or defence, 4 for a raid main or sub deck, and 20 for a crusade
 * line-up. Show picks the mode, binds that mode's slot widgets and the shared scroll camera, and
 * loads the saved line-up into preDeployedGuardianEids. It then builds the grid over several
 * frames before restoring select marks and sorting. preDeployedGuardianEids is the working copy:
 * clicks on grid boxes or slots edit it, selectMarkMap and the mark sprites mirror it, and the
 * cost label is recomputed from it. On confirm, SendChangedInfo writes it to the server, local
 * deck data, the raid deck or the crusade map, and CloseUI tears the grid down and returns to the
 * previous menu.
 */
using Client;
using UnityEngine;

public class ArenaGuardianDeployUI : GHSingleton<ArenaGuardianDeployUI, ArenaGuardianDeployUIAttribute>
{
	/// <summary>
	/// Set by Show. It chooses the slot count, the cost rule, the labels and where SendChangedInfo
	/// writes the line-up.
	/// </summary>
	public ArenaGuardianManagingUI.RefreshType currentMode;

	/// <summary>
	/// Raid deck being edited, set only by ShowRaidDeck before Show. The main deck uses guardians
	/// 0-3 and the sub deck uses 4-7.
	/// </summary>
	private RadeGuardianDeck currentRaidDeck;

	/// <summary>
	/// Grid candidates, filled by CreateGuardianList and reordered in place by SortList. Its order
	/// decides where RefreshBoxPosition places each box.
	/// </summary>
	public System.Collections.Generic.List<GuardianInfo> sortedGuardianList = new System.Collections.Generic.List<GuardianInfo>();

	/// <summary>
	/// One grid box per candidate. AddSelectMark parents a mark to the guardian's box here, so a
	/// guardian needs a box before it can be marked.
	/// </summary>
	public System.Collections.Generic.Dictionary<GuardianInfo, GameObject> deployableBoxes = new System.Collections.Generic.Dictionary<GuardianInfo, GameObject>();

	/// <summary>
	/// Maps each marked guardian to its mark sprite. Its Count is the number of placed guardians
	/// for the full-slots check and the empty-deck check. Show replaces it with a capacity that
	/// matches the mode.
	/// </summary>
	private System.Collections.Generic.Dictionary<GuardianInfo, UISprite> selectMarkMap = new System.Collections.Generic.Dictionary<GuardianInfo, UISprite>(5);

	/// <summary>
	/// Pool of mark sprites indexed by slot, sized by Show to the slot count. OnClickDeployableBox
	/// ignores clicks while entry 0 is still null.
	/// </summary>
	private UISprite[] selectMarks = new UISprite[5];

	private GameObject objectDeployedList;

	private GameObject objectRaidDeployedList;

	private GameObject objectColosseumDeployedList;

	private GameObject textMainGuardianExplanation;

	private GameObject textSubGuardianExplanation;

	/// <summary>
	/// Slot widgets. InitPrefab_ContentsDivision recreates them each opening with a length equal to
	/// the mode's slot count.
	/// </summary>
	private GaurdianBoxSetting[] deployedGuardianBoxes = new GaurdianBoxSetting[5];

	/// <summary>
	/// One guardian eid per slot, where 0 means empty. Its length matches the mode's slot count,
	/// and it stays a private copy until SendChangedInfo writes it back.
	/// </summary>
	private long[] preDeployedGuardianEids;

	private Transform explanationBackground;

	private UILabel cost;

	private UILabel explanation;

	/// <summary>
	/// Holds sort type, order and element and grade filters under the given key. It starts sorted
	/// by level.
	/// </summary>
	private SortKeeper sortKeeper = new SortKeeper("ArenaGuardianDeploy", MyGuardianList.SortType.Level);

	/// <summary>
	/// Crusade selection. It is cleared whenever Crusader mode opens and rebuilt from the slots on
	/// confirm.
	/// </summary>
	public System.Collections.Generic.Dictionary<long, CRUSADE_GUARDIAN> m_guardianInfos = new System.Collections.Generic.Dictionary<long, CRUSADE_GUARDIAN>();

	/// <summary>
	/// Used both to load the effect in ShowSelectEffect and to look for leftover effects under slot
	/// boxes in InitEveryTime.
	/// </summary>
	private static readonly string selectEffectName = "selectEffect2";

	/// <summary>
	/// Limits the InitPrefab lookups and corner setup to once per component lifetime.
	/// </summary>
	private bool initPrefab;

	private Transform menuMainItemListUI;

	/// <summary>
	/// Hidden template box under DeployableList. Its world position anchors the grid parent.
	/// </summary>
	private GameObject m_ItemBox;

	/// <summary>
	/// Runtime parent of grid boxes, marks and dots. CloseUI destroys it, and because Unity's
	/// equality treats a destroyed object as null, InitEveryTime creates a fresh one on the next
	/// Show.
	/// </summary>
	private Transform m_ItemListParent;

	private UIDraggableCamera m_uiDraggableCamera;

	private UIViewport m_uiViewport;

	private UIAnchor m_ItemBoxUIAnchor;

	private Transform m_CameraInitPosTr;

	private Transform m_TopLeft;

	private Transform m_BottomRight;

	/// <summary>
	/// Two dot sprites mark the first grid cell and the cell after the last visible box, so the
	/// grid's extent reaches its full length.
	/// </summary>
	private Transform m_TopListDot;

	private Transform m_BotListDot;

	private GameObject m_SelectBox;

	/// <summary>
	/// Keeps the template mark's z and zeroes x and y, so a mark sits centred on the box it is
	/// parented to.
	/// </summary>
	private Vector3 selectMarkPos;

	private UISprite btnIconDown;

	/// <summary>
	/// SortList reads btnIconUp.enabled to decide whether the sorted list is reversed.
	/// </summary>
	private UISprite btnIconUp;

	private TextMesh m_AlignText;

	/// <summary>
	/// Returns the localization key of the first failing check, or null when the deck can be saved.
	/// The cost check is run with 0 as the extra eid, so it tests the current slots alone.
	/// </summary>
	private string IsDeployableGuardianDeck()
	{
		if (selectMarkMap.Count == 0)
		{
			return "_가디언을배치해주세요";
		}
		if (!isDeployableCost(0L))
		{
			return "가디언_코스트부족";
		}
		return null;
	}

	/// <summary>
	/// Crusader and raid modes have no cost limit here. Otherwise the slots are copied into an
	/// array one longer and the candidate eid is appended. For example, slots [a,b,0,0,0] plus c
	/// give a six-element array whose summed cost must not exceed the league cost.
	/// </summary>
	private bool isDeployableCost(long clickedEid)
	{
		if (currentMode == ArenaGuardianManagingUI.RefreshType.Crusader || currentMode == ArenaGuardianManagingUI.RefreshType.RaidMainDeck || currentMode == ArenaGuardianManagingUI.RefreshType.RaidSubDeck)
		{
			return true;
		}
		long[] candidateEids = new long[preDeployedGuardianEids.Length + 1];
		System.Array.Copy(preDeployedGuardianEids, 0, candidateEids, 0, preDeployedGuardianEids.Length);
		candidateEids[candidateEids.Length - 1] = clickedEid;
		int sumCost = GHGlobal.GetSumCost(candidateEids);
		int leagueCost = GHGlobal.GetLeagueCost();
		return sumCost <= leagueCost;
	}

	/// <summary>
	/// Runs these checks in order and returns the first failing key: all slots taken, a duplicate
	/// within the whole raid deck, a duplicate among current slots, then cost. For example, with 5
	/// slots and 5 marks, the formatted message is built with 5.
	/// </summary>
	private string IsDeployableGuardian(GuardianInfo clickedGuardianInfo, long clickedEid)
	{
		if (selectMarkMap.Count >= preDeployedGuardianEids.Length)
		{
			return string.Format("최대_{0}마리_배치_가능합니다", preDeployedGuardianEids.Length);
		}
		if (currentMode == ArenaGuardianManagingUI.RefreshType.RaidMainDeck || currentMode == ArenaGuardianManagingUI.RefreshType.RaidSubDeck)
		{
			// Scans every guardian of the raid deck, including the other half, and skips the
			// clicked guardian's own entry. A guardian can therefore not sit in both the main and
			// the sub deck.
			bool isSameGuardian = false;
			for (int i = 0; i < currentRaidDeck.guardians.Count; i++)
			{
				if (currentRaidDeck.guardians[i].eid != clickedGuardianInfo.itemUID)
				{
					GuardianInfo deckGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(currentRaidDeck.guardians[i].eid);
					if (deckGuardianInfo != null)
					{
						isSameGuardian = GuardianBox.IsSameGuardianCheckForDeck(deckGuardianInfo.guardianID, clickedGuardianInfo.guardianID);
						if (isSameGuardian)
						{
							return "동일가디언배치시_교체문구";
						}
					}
				}
			}
		}
		// Only slots whose guardian still resolves to a GuardianInfo with a monsterAttribute are
		// compared. Empty and stale eids are ignored, so the deployedGuardianInfo lookup below finds a valid
		// entry.
		System.Collections.Generic.List<long> deployedEids = new System.Collections.Generic.List<long>(preDeployedGuardianEids.Length);
		for (int j = 0; j < preDeployedGuardianEids.Length; j++)
		{
			long slotEid = preDeployedGuardianEids[j];
			if (slotEid == 0L)
			{
				continue;
			}
			GuardianInfo slotGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(slotEid);
			if (slotGuardianInfo != null && slotGuardianInfo.monsterAttribute != null)
			{
				deployedEids.Add(slotEid);
			}
		}
		// For each slot, the clicked eid itself, a matching monster attribute Id and a match by
		// the deck rule each reject, with different keys.
		int id = clickedGuardianInfo.monsterAttribute.Id;
		for (int k = 0; k < deployedEids.Count; k++)
		{
			long deployedEid = deployedEids[k];
			if (deployedEid == clickedEid)
			{
				UnityEngine.Debug.LogError("로직 에러, 이미 배치되어 있는가디언은 해제되어야 한다.");
				return "가디언_이미배치됨";
			}
			GuardianInfo deployedGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(deployedEid);
			if (deployedGuardianInfo.monsterAttribute.Id == id)
			{
				return "동일가디언배치시_교체문구";
			}
			if (GuardianBox.IsSameGuardianCheckForDeck(deployedGuardianInfo.guardianID, clickedGuardianInfo.guardianID))
			{
				return "가디언_이미배치됨";
			}
		}
		if (!isDeployableCost(clickedEid))
		{
			return "가디언_코스트부족";
		}
		return null;
	}

	/// <summary>
	/// Toggles a grid guardian. If it is already marked it is removed; otherwise it is validated
	/// and written to the first empty slot. For example, slots [a,0,b,0,0] put it at index 1. If no
	/// slot is 0, slotIndex stays -1 and nothing is marked.
	/// </summary>
	private void ClickDeployableGuardianUI(GuardianInfo clickedGuardianInfo)
	{
		long itemUID = clickedGuardianInfo.itemUID;
		bool accepted = true;
		if (selectMarkMap.ContainsKey(clickedGuardianInfo))
		{
			RemoveSelectMark(clickedGuardianInfo);
		}
		else
		{
			string rejectReason = IsDeployableGuardian(clickedGuardianInfo, itemUID);
			if (string.IsNullOrEmpty(rejectReason))
			{
				int slotIndex = -1;
				if (preDeployedGuardianEids.Length > 0)
				{
					for (int i = 0; i < preDeployedGuardianEids.Length; i++)
					{
						if (preDeployedGuardianEids[i] == 0L)
						{
							preDeployedGuardianEids[i] = clickedGuardianInfo.itemUID;
							slotIndex = i;
							break;
						}
					}
				}
				if (slotIndex != -1)
				{
					if (deployedGuardianBoxes[slotIndex] != null)
					{
						ShowSelectEffect(deployedGuardianBoxes[slotIndex].parentTr);
					}
					AddSelectMark(slotIndex, clickedGuardianInfo);
				}
			}
			else
			{
				accepted = false;
				// A rejected click shows the reason in a balloon and leaves the slot widgets
				// untouched, but the cost label below is still refreshed.
				GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get(rejectReason), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
			}
		}
		if (accepted)
		{
			RefreshDeployedGuardianBox();
			GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Close();
		}
		RefreshCostUI();
	}

	/// <summary>
	/// Entry point reached from OnClickDeployableBox through the singleton instance.
	/// </summary>
	internal void ClickDeployableBox(GuardianInfo clickedGuardianInfo)
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log(clickedGuardianInfo.monsterAttribute.Name + " Click");
		}
		ClickDeployableGuardianUI(clickedGuardianInfo);
	}

	/// <summary>
	/// Does nothing if the screen is already active. currentMode must be set before
	/// InitPrefab_ContentsDivision picks the slot widgets and explanation label, and that must run
	/// before InitEveryTime uses them. RefreshUI needs the slots loaded by InitEveryTime. The grid
	/// is then built by a coroutine, while slots are drawn at once.
	/// </summary>
	public void Show(ArenaGuardianManagingUI.RefreshType mode)
	{
		if (base.gameObject.activeInHierarchy)
		{
			return;
		}
		if ((bool)StageUIRoot.instance)
		{
			StageUIRoot.instance.SetActiveChild(false);
		}
		currentMode = mode;
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.NotInit:
		case ArenaGuardianManagingUI.RefreshType.Attacker:
		case ArenaGuardianManagingUI.RefreshType.Defender:
			MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.topMenuMode;
			// A new map and array sized to the mode are created so entries from a previous opening
			// are not reused.
			selectMarkMap = new System.Collections.Generic.Dictionary<GuardianInfo, UISprite>(5);
			selectMarks = new UISprite[5];
			break;
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
			MenuBtnTopUI.NextMenuUI = GHSingleton<BossRaidDeckInfo, BossRaidDeckInfoAttribute>.instance.GetSaveTopMenuMode();
			selectMarkMap = new System.Collections.Generic.Dictionary<GuardianInfo, UISprite>(4);
			selectMarks = new UISprite[4];
			break;
		case ArenaGuardianManagingUI.RefreshType.Crusader:
			MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.topMenuMode;
			selectMarkMap = new System.Collections.Generic.Dictionary<GuardianInfo, UISprite>(20);
			selectMarks = new UISprite[20];
			ClearCrusaderValue();
			break;
		}
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.ArenaDeployUI);
		if (currentMode == ArenaGuardianManagingUI.RefreshType.Crusader)
		{
			// Crusader shows a guardian count under the colosseum list instead of the arena cost
			// label.
			cost = base.transform.Find("DeployedList_Colosseum/InfoGroup/LabelGroup/Configuration Num").GetComponent<UILabel>();
		}
		else
		{
			cost = base.transform.Find("DeployedList/InfoGroup/LabelGroup/Cost").GetComponent<UILabel>();
		}
		InitPrefab();
		InitPrefab_ContentsDivision();
		InitEveryTime();
		TG.SetForceActiveTrue(base.transform);
		RefreshUI();
		TG.DontDestroyOnLoad(base.gameObject);
		CreateGuardianList();
		StartCoroutine(RefreshDeployableGuardianBox());
		RefreshDeployedGuardianBox();
	}

	/// <summary>
	/// The deck must be set before Show, because InitEveryTime, CreateGuardianList and
	/// IsDeployableGuardian read it.
	/// </summary>
	public void ShowRaidDeck(ArenaGuardianManagingUI.RefreshType _mode, RadeGuardianDeck _RaidDeck)
	{
		currentRaidDeck = _RaidDeck;
		Show(_mode);
	}

	/// <summary>
	/// Sets the top-menu title per mode. Only the arena modes also overwrite the explanation text
	/// here.
	/// </summary>
	private void RefreshUI()
	{
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.Attacker:
			MenuBtnTopUI.instance.SetMenuTitleText(GetLoc.Get("공격 편성"));
			explanation.text = GetLoc.Get("아레나 공격편성 설명");
			break;
		case ArenaGuardianManagingUI.RefreshType.Defender:
			MenuBtnTopUI.instance.SetMenuTitleText(GetLoc.Get("방어 편성"));
			explanation.text = GetLoc.Get("아레나 방어편성 설명");
			break;
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
			MenuBtnTopUI.instance.SetMenuTitleText(GetLoc.Get("_레이드 덱 편성"));
			break;
		case ArenaGuardianManagingUI.RefreshType.Crusader:
			MenuBtnTopUI.instance.SetMenuTitleText(GetLoc.Get("_성전 덱 편성"));
			break;
		}
		RefreshCostUI();
	}

	/// <summary>
	/// Raid modes leave the label unchanged. Crusader counts each resolved guardian as 1 against a
	/// fixed 20. Other modes sum NeedPopulation against the league cost for the user's MaxLevel.
	/// For example, costs 3, 4 and 5 against 10 give "[ff0000]12 / 10[-]", the red colour markup
	/// used when the limit is exceeded.
	/// </summary>
	private void RefreshCostUI()
	{
		if (currentMode != ArenaGuardianManagingUI.RefreshType.RaidMainDeck && currentMode != ArenaGuardianManagingUI.RefreshType.RaidSubDeck)
		{
			int totalCost = 0;
			for (int i = 0; i < preDeployedGuardianEids.Length; i++)
			{
				long guardianEid = preDeployedGuardianEids[i];
				// Empty slots and eids that no longer resolve to a GuardianInfo add nothing.
				if (guardianEid != 0L)
				{
					GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(guardianEid);
					if (guardianInfo != null)
					{
						totalCost = ((currentMode != ArenaGuardianManagingUI.RefreshType.Crusader) ? (totalCost + guardianInfo.monsterAttribute.NeedPopulation) : (totalCost + 1));
					}
				}
			}
			// The league cost is looked up in every non-raid mode, but Crusader compares against
			// 20 instead.
			int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
			if (currentMode == ArenaGuardianManagingUI.RefreshType.Crusader)
			{
				if (totalCost > 20)
				{
					cost.text = $"[ff0000]{totalCost} / {20}[-]";
				}
				else
				{
					cost.text = $"{totalCost} / {20}";
				}
			}
			else if (totalCost > leagueCost)
			{
				cost.text = $"[ff0000]{totalCost} / {leagueCost}[-]";
			}
			else
			{
				cost.text = $"{totalCost} / {leagueCost}";
			}
		}
	}

	private void InitEveryTime()
	{
		menuMainItemListUI = GameObject.Find("MenuMainItemListUI2").transform;
		if (m_ItemListParent == null)
		{
			// The grid parent is created under the list UI panel and reused until CloseUI destroys
			// it. Its dots are created with it.
			m_ItemListParent = new GameObject("ArenaDeployItemList").GetComponent<Transform>();
			m_ItemListParent.parent = menuMainItemListUI.Find("AnchorCenter/Panel");
			m_ItemListParent.localScale = Vector3.one;
			// The new parent and the template box both take the list UI's layer before any boxes
			// are created under the parent.
			m_ItemListParent.gameObject.layer = (m_ItemBox.layer = menuMainItemListUI.gameObject.layer);
			AdjustPositionItemListParent();
			m_TopListDot = CreateDot(m_ItemListParent);
			m_BotListDot = CreateDot(m_ItemListParent);
		}
		m_uiDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		m_uiDraggableCamera.gameObject.SetActive(true);
		m_uiDraggableCamera.rootForBounds = m_ItemListParent;
		m_uiViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		m_ItemBoxUIAnchor = menuMainItemListUI.Find("AnchorCenter").GetComponent<UIAnchor>();
		SetCamera();
		GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.ArenaDeploy;
		// Loads the saved line-up: Defender from the user's arena UIDs, Attacker from the local
		// deck manager, and raid modes from their half of the raid deck. Raid slots past the
		// deck's end stay 0, and Crusader starts with 20 empty slots.
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.Defender:
		{
			preDeployedGuardianEids = new long[5];
			for (int slotIndex = 0; slotIndex < 5; slotIndex++)
			{
				long arenaGuardianUID = GHGlobal.instance.userInfo.GetArenaGuardianUID(slotIndex);
				preDeployedGuardianEids[slotIndex] = arenaGuardianUID;
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.Attacker:
		{
			ArenaGuardianDeckGroup deck = GHGlobal.ArenaGuardianDeckManager.deck;
			preDeployedGuardianEids = new long[5];
			for (int i = 0; i < 5; i++)
			{
				preDeployedGuardianEids[i] = deck.guardianEids[i];
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		{
			preDeployedGuardianEids = new long[4];
			for (int j = 0; j < 4; j++)
			{
				if (currentRaidDeck.guardians.Count > j)
				{
					long eid = currentRaidDeck.guardians[j].eid;
					preDeployedGuardianEids[j] = eid;
				}
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
		{
			preDeployedGuardianEids = new long[4];
			for (int k = 0; k < 4; k++)
			{
				if (currentRaidDeck.guardians.Count > k + 4)
				{
					long eid = currentRaidDeck.guardians[k + 4].eid;
					preDeployedGuardianEids[k] = eid;
				}
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.Crusader:
			preDeployedGuardianEids = new long[20];
			break;
		}
		// Validation works on a list copy, and the result replaces the slot array.
		System.Collections.Generic.List<long> guardianEids = new System.Collections.Generic.List<long>(preDeployedGuardianEids);
		GHGlobal.instance.ValidateCheckGuardianEid(guardianEids);
		preDeployedGuardianEids = guardianEids.ToArray();
		// These defaults serve the arena modes. Raid modes widen the background and label line.
		float firstSlotX = -360f;
		float backgroundWidth = 230f;
		int lineWidth = 200;
		bool showFifthSlot = true;
		string explanationText = GetLoc.Get("아레나 방어가디언 설명");
		int slotCount = 0;
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.Defender:
			// Arena modes make the fifth slot visible, because the widget may be hidden otherwise.
			deployedGuardianBoxes[4].parentTr.gameObject.SetActive(showFifthSlot);
			slotCount = 5;
			explanation.text = explanationText;
			break;
		case ArenaGuardianManagingUI.RefreshType.Attacker:
			explanationText = GetLoc.Get("아레나 공격가디언 설명");
			deployedGuardianBoxes[4].parentTr.gameObject.SetActive(showFifthSlot);
			slotCount = 5;
			explanation.text = explanationText;
			break;
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
			slotCount = 4;
			lineWidth = 300;
			backgroundWidth = 330f;
			break;
		}
		// The slot boxes are laid out 100 units apart, starting at x = -360. For example, slot 4
		// sits at x = 40. Select effects left from the previous opening are removed here. Crusader
		// has slotCount = 0, so it is skipped.
		for (int l = 0; l < slotCount; l++)
		{
			deployedGuardianBoxes[l].parentTr.localPosition = new Vector3(firstSlotX + (float)(l * 100), 0f, -50f);
			Transform selectEffect = deployedGuardianBoxes[l].parentTr.Find(selectEffectName);
			if (selectEffect != null)
			{
				GameObject.Destroy(selectEffect.gameObject);
			}
		}
		explanationBackground.localScale = new Vector3(backgroundWidth, 90f, 1f);
		explanation.lineWidth = lineWidth;
	}

	/// <summary>
	/// Activates one of three slot containers for the mode, and listName forms the paths of its
	/// labels and slot widgets. A new slot array is allocated on every call, so entry 0 is null and
	/// the widgets are rebuilt each opening.
	/// </summary>
	private void InitPrefab_ContentsDivision()
	{
		string listName = string.Empty;
		int slotCount = 0;
		objectColosseumDeployedList = base.transform.Find("DeployedList_Colosseum").gameObject;
		objectRaidDeployedList = base.transform.Find("DeployedList_Raid").gameObject;
		objectDeployedList = base.transform.Find("DeployedList").gameObject;
		textMainGuardianExplanation = base.transform.Find("DeployedList_Raid/InfoGroup/Main Guardians").gameObject;
		textSubGuardianExplanation = base.transform.Find("DeployedList_Raid/InfoGroup/Shift Guardians").gameObject;
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.Attacker:
		case ArenaGuardianManagingUI.RefreshType.Defender:
			listName = "DeployedList";
			slotCount = 5;
			objectDeployedList.SetActive(value: true);
			objectRaidDeployedList.SetActive(value: false);
			objectColosseumDeployedList.SetActive(value: false);
			break;
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
			listName = "DeployedList_Raid";
			slotCount = 4;
			objectDeployedList.SetActive(value: false);
			objectRaidDeployedList.SetActive(value: true);
			objectColosseumDeployedList.SetActive(value: false);
			if (currentMode == ArenaGuardianManagingUI.RefreshType.RaidMainDeck)
			{
				textMainGuardianExplanation.SetActive(value: true);
				textSubGuardianExplanation.SetActive(value: false);
			}
			else
			{
				textMainGuardianExplanation.SetActive(value: false);
				textSubGuardianExplanation.SetActive(value: true);
			}
			break;
		case ArenaGuardianManagingUI.RefreshType.Crusader:
			listName = "DeployedList_Colosseum";
			slotCount = 20;
			objectDeployedList.SetActive(value: false);
			objectRaidDeployedList.SetActive(value: false);
			objectColosseumDeployedList.SetActive(value: true);
			break;
		}
		explanationBackground = base.transform.Find($"{listName}/InfoGroup/Background");
		explanation = base.transform.Find($"{listName}/InfoGroup/LabelGroup/_Explanation").GetComponent<UILabel>();
		deployedGuardianBoxes = new GaurdianBoxSetting[slotCount];
		if (deployedGuardianBoxes[0] == null)
		{
			for (int i = 0; i < deployedGuardianBoxes.Length; i++)
			{
				deployedGuardianBoxes[i] = new GaurdianBoxSetting();
				deployedGuardianBoxes[i].SetParentTr(base.transform.Find($"{listName}/SelecetedGroup/SelectedGuardianIcon{i}"));
				deployedGuardianBoxes[i].SetChildTr();
				// Clicking a filled slot goes to MessageDeployedBox, which empties that slot.
				deployedGuardianBoxes[i].onClickFn = MessageDeployedBox;
			}
		}
	}

	/// <summary>
	/// Places two corner transforms at the box collider's corners in local space. For example, size
	/// (800,400) and centre (0,-50) give top-left (-400,150) and bottom-right (400,-250). They are
	/// created only when null but are reparented and repositioned on every call.
	/// </summary>
	public static void CreateTopLeftBottomRight(ref Transform m_TopLeft, ref Transform m_BottomRight, Transform m_CameraInitPosTr)
	{
		if (m_TopLeft == null)
		{
			GameObject topLeftObject = new GameObject("TopLeft");
			GameObject bottomRightObject = new GameObject("BottomRight");
			m_TopLeft = topLeftObject.GetComponent<Transform>();
			m_BottomRight = bottomRightObject.GetComponent<Transform>();
		}
		m_TopLeft.parent = m_CameraInitPosTr;
		m_BottomRight.parent = m_CameraInitPosTr;
		BoxCollider boxCollider = m_CameraInitPosTr.GetComponent<BoxCollider>();
		m_TopLeft.localPosition = new Vector3((0f - boxCollider.size.x) * 0.5f + boxCollider.center.x, boxCollider.size.y * 0.5f + boxCollider.center.y, boxCollider.center.z);
		m_BottomRight.localPosition = new Vector3(boxCollider.size.x * 0.5f + boxCollider.center.x, (0f - boxCollider.size.y) * 0.5f + boxCollider.center.y, boxCollider.center.z);
	}

	/// <summary>
	/// Runs once. It hides the box and mark templates so only clones appear, and sets the order
	/// icons from the stored sort order.
	/// </summary>
	private void InitPrefab()
	{
		if (!initPrefab)
		{
			initPrefab = true;
			m_AlignText = base.transform.Find("DeployableList/BtnAlign/AlignText").GetComponent<TextMesh>();
			m_ItemBox = base.transform.Find("DeployableList/DeployableBoxBase").gameObject;
			m_SelectBox = base.transform.Find("DeployableList/SelectMark").gameObject;
			selectMarkPos = new Vector3(0f, 0f, m_SelectBox.transform.localPosition.z);
			m_ItemBox.SetActive(value: false);
			m_SelectBox.SetActive(value: false);
			btnIconDown = base.transform.Find("DeployableList/BtnAlign/UpDown/Icon_down").GetComponent<UISprite>();
			btnIconUp = base.transform.Find("DeployableList/BtnAlign/UpDown/Icon_up").GetComponent<UISprite>();
			btnIconDown.alpha = 1f;
			MyGuardianList.SetScendingIcon(sortKeeper.Order, btnIconUp, btnIconDown);
			m_CameraInitPosTr = base.transform.Find("DeployableList/ListArea");
			CreateTopLeftBottomRight(ref m_TopLeft, ref m_BottomRight, m_CameraInitPosTr);
		}
	}

	/// <summary>
	/// Slot click handler. The slot index is looked up before RemoveSelectMark zeroes the eid. If
	/// the order were reversed, the lookup would find some empty slot instead.
	/// </summary>
	private void MessageDeployedBox(Boxinterface _boxInfo)
	{
		GuardianBox_General guardianBox = (GuardianBox_General)_boxInfo;
		if (!(guardianBox == null) && guardianBox.m_GuardianInfo != null)
		{
			long itemUID = guardianBox.m_GuardianInfo.itemUID;
			int deployedIndex = GetDeployedIndex(itemUID);
			long emptyEid = 0L;
			GaurdianBoxSetting.RefreshGuardianBox(deployedGuardianBoxes, emptyEid, deployedIndex, useSelfPanel: false);
			RemoveSelectMark(guardianBox.m_GuardianInfo);
			RefreshCostUI();
		}
	}

	/// <summary>
	/// Returns the first slot holding the eid, or -1. Passing 0 finds the first empty slot.
	/// </summary>
	private int GetDeployedIndex(long eid)
	{
		for (int i = 0; i < preDeployedGuardianEids.Length; i++)
		{
			if (eid == preDeployedGuardianEids[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Creates an empty-named sprite from the shared atlas on the parent's layer, at unit scale.
	/// </summary>
	private Transform CreateDot(Transform parentTransform)
	{
		GameObject dot = new GameObject("dot");
		UISprite sprite = dot.AddComponent<UISprite>();
		sprite.atlas = AtlasInfo.atlasMap["bigatlas"];
		sprite.spriteName = "dot";
		dot.layer = parentTransform.gameObject.layer;
		dot.transform.parent = parentTransform;
		dot.transform.localScale = Vector3.one;
		return dot.transform;
	}

	/// <summary>
	/// Points the viewport at the list-area corners and moves the drag camera to the list area. The
	/// drag component is added only if it is missing, so repeated Shows reuse it.
	/// </summary>
	private void SetCamera()
	{
		m_uiViewport.topLeft = m_TopLeft;
		m_uiViewport.bottomRight = m_BottomRight;
		m_uiViewport.sourceCamera = TG.FindParentCamera("Camera", base.transform);
		m_ItemBoxUIAnchor.uiCamera = TG.FindParentCamera("Camera", base.transform);
		m_uiDraggableCamera.transform.position = m_CameraInitPosTr.position;
		UIDragCamera dragCamera = m_CameraInitPosTr.GetComponent<UIDragCamera>();
		if (dragCamera == null)
		{
			dragCamera = m_CameraInitPosTr.gameObject.AddComponent<UIDragCamera>();
		}
		dragCamera.draggableCamera = m_uiDraggableCamera;
	}

	/// <summary>
	/// Grid clicks are ignored until selectMarks[0] exists, which happens when SetSelectedGuardian
	/// runs at the end of the grid build.
	/// </summary>
	private void OnClickDeployableBox(Boxinterface ibox)
	{
		if (!(selectMarks[0] == null))
		{
			GuardianInfo clickedGuardianInfo = ((GuardianBox_General)ibox).m_GuardianInfo;
			GHSingleton<ArenaGuardianDeployUI, ArenaGuardianDeployUIAttribute>.instance.ClickDeployableBox(clickedGuardianInfo);
		}
	}

	/// <summary>
	/// Builds one box per candidate in list order on a 9-column grid and yields a frame after every
	/// 36 boxes. For example, 80 candidates yield after boxes 36 and 72. The marks are then
	/// restored and the list sorted and repacked.
	/// </summary>
	private System.Collections.IEnumerator RefreshDeployableGuardianBox()
	{
		int deployedCount = 0;
		Boxinterface.BoxBasicInfo boxInfo = new Boxinterface.BoxBasicInfo(0);
		boxInfo.IsScroll = true;
		boxInfo.cbOnClickFn = OnClickDeployableBox;
		boxInfo.IsOnBecame = true;
		int nextIndex;
		for (int i = 0; i < sortedGuardianList.Count; i = nextIndex)
		{
			GuardianInfo guardianInfo = sortedGuardianList[i];
			boxInfo.ItemEID = guardianInfo.itemUID;
			GameObject box = GHGlobal.instance.CreateGuardianBoxGeneral(m_ItemListParent, boxInfo);
			box.GetComponentInChildren<UIDragCamera>().draggableCamera = m_uiDraggableCamera;
			box.transform.localPosition = GetLocalPosition(deployedCount);
			// Dictionary.Add throws on a repeated key, and AllDestroyBox clears this map before
			// the next build.
			deployableBoxes.Add(guardianInfo, box);
			deployedCount++;
			if (deployedCount % 36 == 0)
			{
				yield return null;
			}
			nextIndex = i + 1;
		}
		SetSelectedGuardian();
		SortAndRearrange();
	}

	/// <summary>
	/// Rebuilds the marks from the saved line-up. Raid modes read currentRaidDeck directly and skip
	/// slots past the end of the deck. Crusader always starts with no marks, because eid is fixed
	/// at 0.
	/// </summary>
	private void SetSelectedGuardian()
	{
		// The map is rebuilt from scratch, and pool sprites are fetched or cloned lazily by slot
		// index.
		selectMarkMap.Clear();
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.Defender:
		{
			for (int k = 0; k < 5; k++)
			{
				if (selectMarks[k] == null)
				{
					selectMarks[k] = GetSelectMark(k);
				}
				long eid = preDeployedGuardianEids[k];
				if (eid == 0L)
				{
					RemoveSelectMarkSprite(selectMarks[k]);
				}
				else
				{
					GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(eid);
					AddSelectMark(k, guardian);
				}
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.Attacker:
		{
			for (int m = 0; m < 5; m++)
			{
				if (selectMarks[m] == null)
				{
					selectMarks[m] = GetSelectMark(m);
				}
				long eid = preDeployedGuardianEids[m];
				if (eid == 0L)
				{
					RemoveSelectMarkSprite(selectMarks[m]);
				}
				else
				{
					GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(eid);
					AddSelectMark(m, guardian);
				}
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		{
			for (int o = 0; o < 4; o++)
			{
				if (selectMarks[o] == null)
				{
					selectMarks[o] = GetSelectMark(o);
				}
				// A slot past the deck's end is skipped without hiding its mark sprite.
				if (currentRaidDeck.guardians.Count <= o)
				{
					continue;
				}
				long eid = currentRaidDeck.guardians[o].eid;
				if (eid == 0L)
				{
					RemoveSelectMarkSprite(selectMarks[o]);
					continue;
				}
				GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(eid);
				AddSelectMark(o, guardian);
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
		{
			for (int l = 0; l < 4; l++)
			{
				if (selectMarks[l] == null)
				{
					selectMarks[l] = GetSelectMark(l);
				}
				if (currentRaidDeck.guardians.Count <= l + 4)
				{
					continue;
				}
				long eid = currentRaidDeck.guardians[l + 4].eid;
				if (eid == 0L)
				{
					RemoveSelectMarkSprite(selectMarks[l]);
					continue;
				}
				GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(eid);
				AddSelectMark(l, guardian);
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.Crusader:
		{
			for (int j = 0; j < 20; j++)
			{
				if (selectMarks[j] == null)
				{
					selectMarks[j] = GetSelectMark(j);
				}
				long eid = 0L;
				if (eid == 0L)
				{
					RemoveSelectMarkSprite(selectMarks[j]);
				}
				else
				{
					GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(eid);
					AddSelectMark(j, guardian);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Marks the guardian only if its uid is in some slot. The slot's pool sprite is moved under
	/// the guardian's grid box and recorded in the map. The indexer into deployableBoxes requires
	/// that box to exist.
	/// </summary>
	private void AddSelectMark(int i, GuardianInfo guardian)
	{
		if (guardian == null)
		{
			return;
		}
		bool isDeployed = false;
		for (int j = 0; j < preDeployedGuardianEids.Length; j++)
		{
			if (preDeployedGuardianEids[j] == guardian.itemUID)
			{
				isDeployed = true;
			}
		}
		if (isDeployed)
		{
			selectMarks[i].enabled = true;
			selectMarks[i].transform.parent = deployableBoxes[guardian].transform;
			selectMarks[i].transform.localPosition = selectMarkPos;
			selectMarkMap[guardian] = selectMarks[i];
		}
	}

	/// <summary>
	/// Clears the first slot holding the uid, then removes the mark. The GuardianInfo is fetched
	/// again by uid because the map is keyed by that instance.
	/// </summary>
	private void RemoveSelectMark(GuardianInfo clickedGuardianInfo)
	{
		long itemUID = clickedGuardianInfo.itemUID;
		for (int i = 0; i < preDeployedGuardianEids.Length; i++)
		{
			if (preDeployedGuardianEids[i] == itemUID)
			{
				preDeployedGuardianEids[i] = 0L;
				break;
			}
		}
		GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(clickedGuardianInfo.itemUID);
		if (selectMarkMap.ContainsKey(guardianInfo))
		{
			RemoveSelectMarkSprite(selectMarkMap[guardianInfo]);
			selectMarkMap.Remove(guardianInfo);
		}
	}

	/// <summary>
	/// Parks the sprite under the grid parent and disables it instead of destroying it, so the pool
	/// can reuse it. Null is ignored.
	/// </summary>
	private void RemoveSelectMarkSprite(UISprite uISprite)
	{
		if (uISprite != null)
		{
			uISprite.transform.parent = m_ItemListParent;
			uISprite.enabled = false;
		}
	}

	/// <summary>
	/// Reuses a child named SelectMark plus the index under the grid parent, otherwise clones the
	/// mark template.
	/// </summary>
	private UISprite GetSelectMark(int selectMarkIndex)
	{
		string markName = "SelectMark" + selectMarkIndex;
		Transform markTransform = m_ItemListParent.Find(markName);
		if (markTransform == null)
		{
			GameObject mark = TG.Instantiate(m_SelectBox, true);
			mark.name = markName;
			markTransform = mark.transform;
			mark.layer = m_ItemListParent.gameObject.layer;
			mark.SetActive(value: true);
			// The scale is saved before reparenting and restored after, because assigning parent
			// keeps the world scale and so would change the local scale.
			Vector3 localScale = mark.transform.localScale;
			mark.transform.parent = m_ItemListParent;
			mark.transform.localScale = localScale;
			mark.transform.localPosition = Vector3.zero;
		}
		return markTransform.GetComponent<UISprite>();
	}

	/// <summary>
	/// The popup gets the same sortKeeper, so its choices persist under this screen's key.
	/// </summary>
	private void MessageShowSortingButton()
	{
		GHSingleton<GuardianSortPopup, GuardianSortPopupAttribute>.instance.Init(sortKeeper);
	}

	/// <summary>
	/// Collects every owned guardian except Evolution and Enchant kinds. In raid modes it also
	/// drops guardians placed in the other half of the deck.
	/// </summary>
	private void CreateGuardianList()
	{
		sortedGuardianList.Clear();
		System.Collections.Generic.Dictionary<long, GuardianInfo>.ValueCollection.Enumerator enumerator = GHGlobal.instance.guardianInfoMap.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GuardianInfo guardianInfo = enumerator.Current;
			bool flag = true;
			switch (guardianInfo.monsterAttribute.MonsterKind)
			{
			case MonsterType.Evolution:
			case MonsterType.Enchant:
				continue;
			}
			if (DeployGuardianList(guardianInfo) && flag)
			{
				sortedGuardianList.Add(guardianInfo);
			}
		}
	}

	/// <summary>
	/// RaidMainDeck excludes guardians at index 4 and above, and RaidSubDeck excludes indexes 0-3.
	/// Other modes accept every guardian.
	/// </summary>
	private bool DeployGuardianList(GuardianInfo _guardianInfo)
	{
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
			for (int j = 4; j < currentRaidDeck.guardians.Count; j++)
			{
				if (currentRaidDeck.guardians[j].eid == _guardianInfo.itemUID)
				{
					return false;
				}
			}
			break;
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
		{
			for (int i = 0; i < 4; i++)
			{
				if (currentRaidDeck.guardians[i].eid == _guardianInfo.itemUID)
				{
					return false;
				}
			}
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// Redraws every slot widget from the current eid array.
	/// </summary>
	private void RefreshDeployedGuardianBox()
	{
		for (int i = 0; i < preDeployedGuardianEids.Length; i++)
		{
			long eid = preDeployedGuardianEids[i];
			GaurdianBoxSetting.RefreshGuardianBox(deployedGuardianBoxes, eid, i, useSelfPanel: false);
		}
	}

	/// <summary>
	/// Visibility is filtered first so RefreshBoxPosition lays out only active boxes. The sort call
	/// returns the text for the align label, and the list is reversed when the up icon is shown.
	/// </summary>
	public void SortList(SortKeeper _sortType)
	{
		ItemSetActiveByFilter();
		m_AlignText.text = MyGuardianList.ExecuteSortGuardianList(_sortType.LastSortType, sortedGuardianList, OnlyNotDeployedGuardian: true);
		SetScendingIcon(_sortType.Order);
		if (btnIconUp.enabled)
		{
			sortedGuardianList.Reverse();
		}
		RefreshBoxPosition();
	}

	/// <summary>
	/// For example, index 20 gives column 2 and row 2, so (192, -192, 0).
	/// </summary>
	private Vector3 GetLocalPosition(int deployedCount)
	{
		int cellSize = 96;
		int columnCount = 9;
		int column = deployedCount % columnCount;
		int row = deployedCount / columnCount;
		return new Vector3(cellSize * column, -cellSize * row, 0f);
	}

	/// <summary>
	/// Packs visible boxes into consecutive cells, while hidden boxes keep old positions. The
	/// bottom dot goes to the next free cell; for example, 10 visible boxes put it at (96, -96).
	/// </summary>
	private void RefreshBoxPosition()
	{
		m_TopListDot.transform.localPosition = Vector3.zero;
		int visibleCount = 0;
		for (int i = 0; i < sortedGuardianList.Count; i++)
		{
			GuardianInfo guardianInfo = sortedGuardianList[i];
			if (deployableBoxes.ContainsKey(guardianInfo))
			{
				GameObject box = deployableBoxes[guardianInfo].gameObject;
				if (box.activeInHierarchy)
				{
					box.transform.localPosition = GetLocalPosition(visibleCount);
					visibleCount++;
				}
			}
		}
		m_BotListDot.transform.localPosition = GetLocalPosition(visibleCount);
	}

	/// <summary>
	/// Drops pool references, clears each slot widget and destroys every grid box. Mark sprites are
	/// destroyed with the grid parent in CloseUI.
	/// </summary>
	public override void AllDestroyBox()
	{
		for (int i = 0; i < selectMarks.Length; i++)
		{
			selectMarks[i] = null;
		}
		for (int j = 0; j < deployedGuardianBoxes.Length; j++)
		{
			if (deployedGuardianBoxes != null)
			{
				deployedGuardianBoxes[j].Clear();
			}
		}
		if (deployableBoxes != null)
		{
			foreach (System.Collections.Generic.KeyValuePair<GuardianInfo, GameObject> deployableBox in deployableBoxes)
			{
				if (deployableBox.Value != null)
				{
					GameObject.Destroy(deployableBox.Value.gameObject);
				}
			}
			deployableBoxes.Clear();
		}
	}

	/// <summary>
	/// Confirm handler. It shows the rejection key in a balloon if the deck is invalid, flags the
	/// listed tutorial steps complete, then closes at once unless SendChangedInfo says closing
	/// happens later.
	/// </summary>
	private void MessageConfirm()
	{
		string rejectReason = IsDeployableGuardianDeck();
		if (!string.IsNullOrEmpty(rejectReason))
		{
			GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get(rejectReason), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
			return;
		}
		if ((bool)TutorialProcess.instance && (TutorialProcess.instance.currentStep.Index == 20900 || TutorialProcess.instance.currentStep.Index == 21250 || TutorialProcess.instance.currentStep.Index == 30800))
		{
			TutorialProcess.instance.CompleteCondition = true;
		}
		if ((bool)TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 30800)
		{
			TutorialProcess.instance.CompleteCondition = true;
		}
		if (!SendChangedInfo())
		{
			CloseUI();
		}
	}

	/// <summary>
	/// Back or close handler. Non-crusade modes validate first and block closing during the listed
	/// tutorial steps. SendChangedInfo is not called, so stored decks keep their previous line-up.
	/// </summary>
	public void MessageClose()
	{
		if (currentMode != ArenaGuardianManagingUI.RefreshType.Crusader)
		{
			string rejectReason = IsDeployableGuardianDeck();
			if (!string.IsNullOrEmpty(rejectReason))
			{
				GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get(rejectReason), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
				return;
			}
			if ((bool)TutorialProcess.instance && (TutorialProcess.instance.currentStep.Index == 20900 || TutorialProcess.instance.currentStep.Index == 21250 || TutorialProcess.instance.currentStep.Index == 30800))
			{
				ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("DisabledDuringTutorial"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
				return;
			}
		}
		CloseUI();
	}

	/// <summary>
	/// Tears down the balloon, grid boxes, dots and grid parent, hides the screen, then restores
	/// the previous top menu. previousMode is read before SetPreviousMode runs and chooses which
	/// screen is refreshed.
	/// </summary>
	public void CloseUI()
	{
		GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Close();
		AllDestroyBox();
		if (m_TopListDot != null)
		{
			UnityEngine.Object.Destroy(m_TopListDot.gameObject);
		}
		if (m_BotListDot != null)
		{
			UnityEngine.Object.Destroy(m_BotListDot.gameObject);
		}
		if (m_ItemListParent != null)
		{
			UnityEngine.Object.Destroy(m_ItemListParent.gameObject);
		}
		base.gameObject.SetActive(value: false);
		MenuBtnTopUI.TopMenuMode previousMode = MenuBtnTopUI.previousMode;
		MenuBtnTopUI.instance.SetPreviousMode();
		switch (previousMode)
		{
		case MenuBtnTopUI.TopMenuMode.ArenaFindUI:
			GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.ChangeUI(MenuBtnTopUI.TopMenuMode.ArenaFindUI);
			break;
		case MenuBtnTopUI.TopMenuMode.ArenaManagingUI:
			GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.ChangeUI(MenuBtnTopUI.TopMenuMode.ArenaManagingUI);
			break;
		case MenuBtnTopUI.TopMenuMode.LeagueInfo:
			GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.RefreshDefenceGuardianBox();
			break;
		case MenuBtnTopUI.TopMenuMode.BossRaidInfo:
		case MenuBtnTopUI.TopMenuMode.GuildRaidInfo:
		case MenuBtnTopUI.TopMenuMode.BossRaidDeckInfo:
			GHSingleton<BossRaidDeckInfo, BossRaidDeckInfoAttribute>.instance.Init();
			break;
		}
	}

	/// <summary>
	/// Returns true when closing is handled elsewhere and false when the caller should close now.
	/// Defender sends a request only if any of the 5 slots differs, and its callback rebuilds the
	/// match map with slot indexes and closes.
	/// </summary>
	private bool SendChangedInfo()
	{
		switch (currentMode)
		{
		case ArenaGuardianManagingUI.RefreshType.Defender:
		{
			bool changed = false;
			for (int i = 0; i < 5; i++)
			{
				long arenaGuardianUID = GHGlobal.instance.userInfo.GetArenaGuardianUID(i);
				if (preDeployedGuardianEids[i] != arenaGuardianUID)
				{
					changed = true;
					break;
				}
			}
			if (changed)
			{
				ServerMessage.instance.SendGuardianConfigChangeRequest(preDeployedGuardianEids, Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA, delegate
				{
					GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Clear();
					for (int j = 0; j < preDeployedGuardianEids.Length; j++)
					{
						long eid = preDeployedGuardianEids[j];
						if (eid != 0L)
						{
							GHGlobal.instance.userInfo.myMatchGuardianInfoMap[eid] = new MyMatchGuardianInfo(GHGlobal.instance.guardianInfoMap.GetByUID(preDeployedGuardianEids[j]), j);
						}
					}
					CloseUI();
				});
				return true;
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.Attacker:
		{
			bool changed = false;
			ArenaGuardianDeckGroup deck = GHGlobal.ArenaGuardianDeckManager.deck;
			for (int k = 0; k < 5; k++)
			{
				long eid = deck.guardianEids[k];
				if (preDeployedGuardianEids[k] != eid)
				{
					// The whole eid list is replaced with all slots, not just the differing one.
					deck.guardianEids.Clear();
					deck.guardianEids.AddRange(preDeployedGuardianEids);
					changed = true;
					break;
				}
			}
			if (changed)
			{
				GHGlobal.ArenaGuardianDeckManager.SaveLocalData();
				// Attacker saves locally and returns false so MessageConfirm closes the screen.
				return false;
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.RaidMainDeck:
		{
			for (int l = 0; l < 4; l++)
			{
				if (currentRaidDeck.guardians.Count <= l)
				{
					continue;
				}
				// An empty slot clears the matching deck entry. Deck entries past the deck's
				// length are skipped.
				if (preDeployedGuardianEids[l] <= 0)
				{
					currentRaidDeck.guardians[l].eid = 0L;
					continue;
				}
				long eid = currentRaidDeck.guardians[l].eid;
				if (preDeployedGuardianEids[l] != eid)
				{
					currentRaidDeck.guardians[l].eid = preDeployedGuardianEids[l];
				}
			}
			break;
		}
		case ArenaGuardianManagingUI.RefreshType.RaidSubDeck:
			for (int j = 0; j < 4; j++)
			{
				if (currentRaidDeck.guardians.Count <= j + 4)
				{
					continue;
				}
				if (preDeployedGuardianEids[j] <= 0)
				{
					currentRaidDeck.guardians[j + 4].eid = 0L;
					continue;
				}
				long eid = currentRaidDeck.guardians[j + 4].eid;
				if (preDeployedGuardianEids[j] != eid)
				{
					currentRaidDeck.guardians[j + 4].eid = preDeployedGuardianEids[j];
				}
			}
			break;
		case ArenaGuardianManagingUI.RefreshType.Crusader:
		{
			// Rebuilds the crusade map from every filled slot, opens the crusade confirm popup and
			// returns true, so the screen stays open.
			ClearCrusaderValue();
			for (int i = 0; i < preDeployedGuardianEids.Length; i++)
			{
				if (preDeployedGuardianEids[i] > 0)
				{
					GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(preDeployedGuardianEids[i]);
					m_guardianInfos.Add(guardianInfo.itemUID, new CRUSADE_GUARDIAN(guardianInfo, 0, 0, 100f));
				}
			}
			GHSingleton<CrusaderSelectConfirm, CrusaderSelectConfirmAttribute>.instance.Init();
			return true;
		}
		}
		return false;
	}

	/// <summary>
	/// If m_ItemListParent or m_ItemBox is unassigned or destroyed, the access throws. The catch
	/// ignores it and leaves the position unchanged.
	/// </summary>
	private void AdjustPositionItemListParent()
	{
		try
		{
			m_ItemListParent.position = m_ItemBox.transform.position;
		}
		catch
		{
		}
	}

	/// <summary>
	/// Registers a closer under this object's instance id so the shared close path calls
	/// MessageClose. OnDisable removes it by the same id.
	/// </summary>
	private void OnEnable()
	{
		GHGlobal.UIScaleTween(base.gameObject, AdjustPositionItemListParent);
		GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(base.gameObject.GetInstanceID())
		{
			closeFn = MessageClose,
			tr = base.transform
		});
	}

	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
	}

	/// <summary>
	/// These slot handlers only log. Slot clicks that change the deck go through
	/// MessageDeployedBox.
	/// </summary>
	private void ClickDeployedGuardian()
	{
		UnityEngine.Debug.Log("ClickDeployedGuardian");
	}

	private void MessageClickDeployedGuardian0()
	{
		UnityEngine.Debug.Log("MessageClickDeployedGuardian0");
		ClickDeployedGuardian();
	}

	private void MessageClickDeployedGuardian1()
	{
		UnityEngine.Debug.Log("MessageClickDeployedGuardian1");
		ClickDeployedGuardian();
	}

	private void MessageClickDeployedGuardian2()
	{
		UnityEngine.Debug.Log("MessageClickDeployedGuardian2");
		ClickDeployedGuardian();
	}

	private void MessageClickDeployedGuardian3()
	{
		UnityEngine.Debug.Log("MessageClickDeployedGuardian3");
		ClickDeployedGuardian();
	}

	private void MessageClickDeployedGuardian4()
	{
		UnityEngine.Debug.Log("MessageClickDeployedGuardian4");
		ClickDeployedGuardian();
	}

	public void ClickDeployableGuardian(GuardianInfo guardianInfo)
	{
	}

	/// <summary>
	/// Instantiates the effect from the bundle slightly in front of the parent (z -5).
	/// NGUITools.SetLayer applies the parent's layer to the effect and all its children.
	/// </summary>
	public static GameObject ShowSelectEffect(Transform _parentTransform)
	{
		GameObject effect = (GameObject)BundleManager.InstantiateObject(selectEffectName);
		effect.layer = _parentTransform.gameObject.layer;
		effect.transform.parent = _parentTransform;
		effect.transform.localPosition = new Vector3(0f, 0f, -5f);
		NGUITools.SetLayer(effect, _parentTransform.gameObject.layer);
		return effect;
	}

	/// <summary>
	/// Flips the stored order, updates the icons, and re-sorts so the reverse step in SortList
	/// follows the new icon.
	/// </summary>
	private void MessageChangeScending()
	{
		SetScendingIcon(sortKeeper.ChangeOrder());
		SortAndRearrange();
	}

	/// <summary>
	/// Stores the order and updates both icons. SortList later reads the up icon's enabled state.
	/// </summary>
	public void SetScendingIcon(GuardianSortPopup.ScendingType _type)
	{
		sortKeeper.Order = _type;
		MyGuardianList.SetScendingIcon(_type, btnIconUp, btnIconDown);
	}

	/// <summary>
	/// Stores sort type and filters, resets the order to ascending, re-sorts and realigns the grid
	/// parent.
	/// </summary>
	public void SetFilterType(MyGuardianList.SortType sortType, MyGuardianList.ElementFilterType _type, GuardianGrade _lastSelectGrade = default(GuardianGrade))
	{
		sortKeeper.LastElementFilter = _type;
		sortKeeper.LastSortType = sortType;
		sortKeeper.LastGradeFilter = _lastSelectGrade;
		SetScendingIcon(GuardianSortPopup.ScendingType.Ascending);
		SortAndRearrange();
		AdjustPositionItemListParent();
	}

	/// <summary>
	/// Shows a box only when its element and star grade both pass the stored filters.
	/// </summary>
	private void ItemSetActiveByFilter()
	{
		if (deployableBoxes != null)
		{
			foreach (System.Collections.Generic.KeyValuePair<GuardianInfo, GameObject> deployableBox in deployableBoxes)
			{
				Attackable.MonsterElement attributeType = deployableBox.Key._guardianAttribute.AttributeType;
				deployableBox.Value.SetActive(MyGuardianList.IsVisibleElement(sortKeeper.LastElementFilter, attributeType) && MyGuardianList.IsVisibleGrade(sortKeeper.LastGradeFilter, deployableBox.Key._guardianAttribute.StarGrade));
			}
		}
	}

	private void SortAndRearrange()
	{
		SortList(sortKeeper);
	}

	private void ClearCrusaderValue()
	{
		m_guardianInfos.Clear();
	}

	public ArenaGuardianDeployUI()
		: base()
	{
	}
}
