/*
 * Drives the guardian inventory screen. Init picks a title, a button set and a sort order for the
 * requested ListType, copies every guardian from GHGlobal's guardianInfoMap into
 * sortedGuardianList, and StartSort orders that list and starts the RefreshUI coroutine. RefreshUI
 * rebuilds a five-column grid of item boxes, with guardians in use for the mode ahead of the rest,
 * followed by blank, lock and extend boxes. The internal Toggle* methods keep the compose
 * material, sell and crusader selections, and the Message* handlers act on the chosen guardian by
 * messaging the server or opening another screen. itemBoxs is static and shared by every instance,
 * and listType, initGuardianUID and deployedUIDs set by RefreshUI are read by later handlers until
 * OnDisable resets them.
 */
using Server;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MyGuardianList : GHSingleton<MyGuardianList, MyGuardianListAttribute>
{
    public enum GuardianShopListType
    {
        All,
        Boss,
        Normal
    }

    /// <summary>
    /// Selects which screen the list serves. DefenderBoss through DefenderNormal4 have values 0 to
    /// 4, and ExceptGuardianSlot casts them straight to int to match a defender's slot index, so
    /// their order must not change.
    /// </summary>
    public enum ListType
    {
        None = -1,
        DefenderBoss,
        DefenderNormal1,
        DefenderNormal2,
        DefenderNormal3,
        DefenderNormal4,
        Attacker,
        SubAttacker,
        All,
        SelectComposeBase,
        SelectComposeMaterial,
        Defenders,
        UnDeployed,
        ComposeInit,
        DeleteMode,
        /// <summary>
        /// RaidDeck1 to RaidDeck8 map to current-deck slots 0 to 7 in ChangeRaideDeck and
        /// GetRaidDeckIndexFromListType.
        /// </summary>
        RaidDeck1,
        RaidDeck2,
        RaidDeck3,
        RaidDeck4,
        RaidDeck5,
        RaidDeck6,
        RaidDeck7,
        RaidDeck8,
        Normal,
        Rune,
        TutorialGuardian,
        CrusaderGuardian,
        CrusaderBattleGuardian,
        PartyAttackGuardianSwap,
        AwakeningReady,
    }

    /// <summary>
    /// Filter flags, 1 shows and 0 hides, loaded from PlayerPrefs in InitPrefab. In
    /// CreateGuardianBox isGListZombie governs guardians whose MonsterKind is Enchant and
    /// isGListGuardian governs every other kind; each toggle handler does nothing while the other
    /// flag is 0.
    /// </summary>
    private int isGListGuardian = 1;
    private int isGListZombie = 1;

    /// <summary>
    /// Crusader selection keyed by itemUID. ToggleSelectGuardian caps it at 20 entries and rejects
    /// a second guardian with the same guardianID, and both Init and MessageClose clear it.
    /// </summary>
    public Dictionary<long, CRUSADE_GUARDIAN> m_guardianInfos = new Dictionary<long, CRUSADE_GUARDIAN>(); //가디언리스트 카운팅을 위함
    /// <summary>
    /// Working copy of guardianInfoMap rebuilt by Init. StartSort reorders it in place,
    /// CreateGuardianBox lays boxes out in this order, and GuardianSellCB removes sold entries.
    /// </summary>
    public List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();
    /// <summary>
    /// GuardianBox components of the guardian boxes made in the latest RefreshUI, in grid order.
    /// RefreshUI can auto-click element 0, and LimitGemCheck walks it to enable or disable boxes.
    /// </summary>
    public BetterList<GuardianBox> guardianChangeBoxs = new BetterList<GuardianBox>();

    /// <summary>
    /// Camera position saved by MessageExtend before a purchase. List2_CameraMove lowers it by 88
    /// and applies it once the refreshed list is built.
    /// </summary>
    private Vector3 List2Camerapos = new Vector3();


    public enum SortType
    {
        None,
        Level,
        Grade,
        Name,
        Hp,
        Element,
        Date,
        Like,
        Attack,
        Combat,
        NotInit
    }

    /// <summary>
    /// Static, so the chosen sort carries across instances; Init overwrites it from the tutorial,
    /// crusader mode or the saved preference.
    /// </summary>
    static private SortType currentSortType = SortType.Level;

	// contents
	private ScrollPosition scrollPosition;
	private MyGuardianInfoUI myGuardianInfoUI;

	// resource prefab
	private GameObject m_ItemBox;
	private GameObject m_BlankBox;
    private GameObject m_LockBox;
    private GameObject m_ExtendBox;
    private GameObject m_ExceptBox;
	private UIAnchor m_ItemBoxUIAnchor;

	// scene object
	private TextMesh textTitle;
	private GameObject itemListDot;
	private Transform itemListParent;
	private UIViewport uIViewport;
	private Transform topLeft;
	private Transform bottomRight;
	private Transform cameraInitPosTr;
    private TextMesh alignText;
	private UIDraggableCamera uIDraggableCamera;
	private UIDragCamera uIDragCamera;
	private UIScrollBar gInvenScrollBar;
	public UILabel guideText;

	/// <summary>
	/// Static list of every box RefreshUI instantiates, so the static DestroyItemBox can remove
	/// them all; OnDestroy sets it to null and InitPrefab creates it again.
	/// </summary>
	static public BetterList<GameObject> itemBoxs;
	private Camera listCamera;

	private GameObject btnChange;
	private GameObject btnCompose;
	private GameObject btnSell;
    private GameObject btnRune;
    private GameObject btnEnchant;
    private GameObject btnSetAttacker;
    private TextMesh btnChangeText;

    private GameObject sellPriceGroup;
    /// <summary>
    /// Set by MessageCompose and cleared in OnDisable. While it is true, OnDisable does not turn
    /// off the GuardianMenu button for ComposeInit, and the filter toggles keep initGuardianUID
    /// when they refresh.
    /// </summary>
    private bool isComposeExecute = false;

    /// <summary>
    /// Set true by each RefreshUI and cleared by ToggleDeleteNoDeleteGuardian, which holds back its
    /// in-use warning while it is true.
    /// </summary>
    public bool isFirstClick = false;

    // cache
    private GHGlobal gHGlobal;
    private GuardianBox selectGuardianBox;
    private Client.GuardianInfo enchantBaseGuardianInfo;
    /// <summary>
    /// False while SelectInfo_co loads the info panel. Other code reads it through Get_isSelectOK,
    /// and OnDisable forces it back to true.
    /// </summary>
    private bool isListSelectOK = true;

    /// <summary>
    /// RefreshUI shows the sell price group only while this is non-empty. MessageSell warns when
    /// any entry has StarGrade above 3, and GuardianSellCB deletes every listed guardian and then
    /// empties it.
    /// </summary>
    public List<long> deleteGuardianUIDs = new List<long>();    //한번에 팔수 있는 가디언UID 리스트
    private GameObject crusaderCountGroup;
    private TextMesh selectCount;
    private GameObject unconutable;

    private GameObject btnAlign;
    private GameObject textGuardiList;
    private TextMesh textGuardiListtext;     // 가디언리스트 텍스트(날개)
    private UISprite textGuardiListBackGround;     // 가디언리스트 텍스트 뒷판(날개)
    private UISprite gListGuardian;    // 가디언리스트 정령 활성여부(날개)
    private UISprite gListZombie;      // 가디언리스트 좀비 활성여부(날개)
    private UISprite btnGuardianListExtend;    // 가디언리스트 버튼(날개)
    public GuardianBox TutorialMaterialGuardian_Box = null;
    /// <summary>
    /// Base guardian of a compose session, stored by Init for SelectComposeBase and
    /// SelectComposeMaterial. LimitGemCheck prices from it, and ToggleMaterialGuardian passes it to
    /// ComposeSelect.
    /// </summary>
    public long originalComposeBaseUID = 0;

	/// <summary>
	/// Set by Init and not cleared in this class. OnDisable reloads the castle's deployed guardians
	/// only once Init has run.
	/// </summary>
	private bool isInit = false;

	/// <summary>
	/// UID that RefreshUI was asked to focus. Its box is auto-clicked and, in compose modes, marked
	/// as base. OnDisable resets it to 0.
	/// </summary>
	public long initGuardianUID = 0;
	/// <summary>
	/// Assigned by RefreshUI rather than by Init, so it changes only when a refresh actually
	/// starts; StartSort starts one only while the object is active in the hierarchy. OnDisable
	/// resets it to None.
	/// </summary>
	public ListType listType = ListType.None;

	/// <summary>
	/// UIDs counted as in use for the current mode, rebuilt on each RefreshUI. CreateGuardianBox
	/// lists them first and IsUsedGuardian reads the set, so it stays null until the first refresh
	/// gets that far.
	/// </summary>
	private HashSet<long> deployedUIDs;

	/// <summary>
	/// Set by InventoryExtendResponse so the next RefreshUI scrolls the camera down once; RefreshUI
	/// clears it at its end.
	/// </summary>
	private bool EndExtend = false;
	/// <summary>
	/// Total grid cells, computed by CreateGuardianBox. RefreshUI fills cells past the last
	/// guardian up to this count with blank or lock boxes.
	/// </summary>
	private int boxCount = 0;
    /// <summary>
    /// Number of guardians hidden by the filters in the last CreateGuardianBox call; it is added
    /// back into the slot count label.
    /// </summary>
    private int hideBoxCount = 0;

	/// <summary>
	/// Columns per grid row: a cell index % 5 gives its column and index / 5 gives its row.
	/// </summary>
	private readonly int limitIndex = 5;


	/// <summary>
	/// Removes the boxes and drops the static list. The singleton slot is cleared only while it
	/// still points at this instance, so a newer instance keeps its registration.
	/// </summary>
	private void OnDestroy()
	{
		DestroyItemBox();
		itemBoxs = null;
        if (m_instance == this)
        {
            instance = null;
        }
	}

	/// <summary>
	/// Looks up by hierarchy path every child and scene object the list uses, and reads both filter
	/// flags from PlayerPrefs. It runs on every Init, and from MessageExtend when listCamera has
	/// not been looked up yet. A renamed object in any of these paths makes the lookup chain throw.
	/// </summary>
	void InitPrefab()
	{
        gHGlobal = GHGlobal.instance;

		if (scrollPosition == null)
		{
			scrollPosition = transform.Find("ScrollBar").GetComponent<ScrollPosition>();
		}

		// Created only once, because the list is static and shared; OnDestroy nulls it.
		if (itemBoxs == null)
		{
			itemBoxs = new BetterList<GameObject>();
		}

		topLeft = transform.root.Find("Camera/GuardianInventoryArea/TopLeft").transform;
		bottomRight = transform.root.Find("Camera/GuardianInventoryArea/BottomRight").transform;
		cameraInitPosTr = transform.root.Find("Camera/GuardianInventoryArea/CameraInitPos").transform;

        // Both the UIScrollBar and the ScrollPosition live on the same ScrollBar child.
        gInvenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();

        textTitle = transform.FindChild("TextTitle").GetComponent<TextMesh>();
        myGuardianInfoUI = transform.FindChild("ItemInfo").GetComponent<MyGuardianInfoUI>();
		guideText = transform.FindChild("GuideText").GetComponent<UILabel>();
        btnChange = transform.FindChild("BtnChange").gameObject;
        btnSell = transform.FindChild("BtnSell").gameObject;
        btnCompose = transform.FindChild("BtnCompose").gameObject;
        btnRune = transform.FindChild("BtnRune").gameObject;
        btnEnchant = transform.FindChild("BtnEnchant").gameObject;
        btnSetAttacker = transform.FindChild("BtnSetAttacker").gameObject;

        alignText = transform.FindChild("BtnAlign/AlignText").GetComponent<TextMesh>();

        sellPriceGroup = transform.FindChild("SellPriceGroup").gameObject;
        crusaderCountGroup = transform.FindChild("CrusaderCountGroup").gameObject;
        selectCount = transform.FindChild("CrusaderCountGroup/SelectCount").GetComponent<TextMesh>();
        unconutable = transform.FindChild("CrusaderCountGroup/Uncountable").gameObject;

        // TextGuardiListText and its background are direct children, while the two filter icons
        // and the extend button sit under TextGuardiList, which Init shows or hides as a group.
        textGuardiListtext = transform.FindChild("TextGuardiListText").GetComponent<TextMesh>(); ;
        textGuardiListBackGround = transform.FindChild("TextGuardiListBackGround").GetComponent<UISprite>(); ;
        gListGuardian = transform.FindChild("TextGuardiList/GListGuardian").GetComponent<UISprite>();
        gListZombie = transform.FindChild("TextGuardiList/GListZombie").GetComponent<UISprite>();
        btnGuardianListExtend = transform.FindChild("TextGuardiList/BtnGuardianListExtend").GetComponent<UISprite>();

        btnAlign = transform.FindChild("BtnAlign").gameObject;
        textGuardiList = transform.FindChild("TextGuardiList").gameObject;

        // These keys must match the ones written by MessageOnOffGlistGuardian,
        // MessageOnOffGlistZombie and InitGlistFilter. Both default to 1, so with no saved value
        // every kind is shown.
        isGListGuardian = PlayerPrefs.GetInt("GListGuardian", 1);
        isGListZombie = PlayerPrefs.GetInt("GListZome", 1);

        // The Change button label is reset on every InitPrefab, and the SelectComposeMaterial
        // branch of Init sets it again.
        btnChangeText = btnChange.transform.Find("StaticText").GetComponent<TextMesh>();
        btnChangeText.text = GetLoc.Get("선택");

        GameObject composeSelect = transform.FindChild("ComposeSelect").gameObject;
        composeSelect.SetActive(true);


        // m_ItemBox is assigned only further down, so on the first call this block is skipped. On
        // later calls it hides the template objects found last time.
        if (m_ItemBox)
		{
			m_ItemBox.SetActive(false);
			m_BlankBox.SetActive(false);
            m_LockBox.SetActive(false);
			m_ExtendBox.SetActive(false);
            m_ExceptBox.SetActive(false);
        }

		// All three buttons start hidden; the second switch in Init turns on only the ones a mode
		// needs.
		btnChange.SetActive(false);
		btnSell.SetActive(false);
		btnCompose.SetActive(false);

		guideText.text = string.Empty;

		// The templates and the grid parent live under the separate MenuMainItemListUI2 root,
		// which has its own camera and is found by name.
		Transform uiRoot = GameObject.Find("MenuMainItemListUI2").transform;
		listCamera = uiRoot.Find("Camera").GetComponent<Camera>();
		uIDraggableCamera = listCamera.GetComponent<UIDraggableCamera>();
		uIDragCamera = transform.Find("GuardianList/BG").GetComponent<UIDragCamera>();
		// Links the background drag area to the list camera, so dragging the background moves the
		// list camera.
		uIDragCamera.draggableCamera = uIDraggableCamera;

		// Templates for guardian, except, blank, lock and extend cells. RefreshUI clones them and
		// never shows them directly.
		m_ItemBox = uiRoot.Find("AnchorCenter/Panel/GuardianItem").transform.gameObject;
        m_ExceptBox = uiRoot.Find("AnchorCenter/Panel/ExceptItem").transform.gameObject;
        m_BlankBox = uiRoot.Find("AnchorCenter/Panel/BlankBox").transform.gameObject;
        m_LockBox = uiRoot.Find("AnchorCenter/Panel/GuardianLockBox").transform.gameObject;

		itemListParent = uiRoot.Find("AnchorCenter/Panel/GuardianList");
		itemListDot = uiRoot.Find("AnchorCenter/Panel/GuardianList/Dot").transform.gameObject;
		itemListDot.SetActive(true);
		uIViewport = uiRoot.Find("Camera").GetComponent<UIViewport>();
		m_ExtendBox = uiRoot.Find("AnchorCenter/Panel/ExtendButton").transform.gameObject;
		m_ItemBoxUIAnchor = uiRoot.FindChild("AnchorCenter").GetComponent<UIAnchor>();
	}

	/// <summary>
	/// Tags the list as the Stage kind, plays the scale tween and pushes a closer entry keyed by
	/// this object's instance ID with MessageClose as closeFn. OnDisable removes the same ID.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.Stage;

		GHGlobal.UIScaleTween(gameObject);
		GHGlobal.UICloser tempCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		tempCloser.closeFn = MessageClose;
		tempCloser.tr = transform;
		GHGlobal.PushUiCloserStack(tempCloser);
	}

	/// <summary>
	/// Entry point that prepares the screen for listType and then starts a sort and refresh. It
	/// clears awakening buffs on avatar stats and on the selected player, then calls InitPrefab, so
	/// it must run before any other member uses the cached objects. guardianUID is the guardian to
	/// focus; in the compose modes it also becomes originalComposeBaseUID.
	/// </summary>
	public void Init(long guardianUID, ListType listType)
	{
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu && MenuContentsUI.instance != null)
		{
			foreach (AvataStat stat in MenuContentsUI.instance.transform.GetComponentsInChildren<AvataStat>(true))
			{
				stat.ClearGuardianAwakningBuff();
			}
		}

		if (Player.SelectPlayer) Player.SelectPlayer.ClearGuardianAwakningBuff();

		InitPrefab();

		isInit = true;

        // Becomes false in attacker and defender modes when the guardian currently in the info
        // panel is an Enchant or Evolution kind; note this is the panel's UID, not the guardianUID
        // argument. The default branch of the second switch then hides the Change button for those
        // modes.
        bool isEnchantef = true;
        Client.GuardianInfo guardianInfo_t = GHGlobal.instance.guardianInfoMap.GetByUID(myGuardianInfoUI.guardianUID);

		switch (listType)
		{
			case ListType.DeleteMode:
				textTitle.text = GetLoc.Get("판매");
                break;
			
            case ListType.Attacker:
			case ListType.SubAttacker:
			case ListType.PartyAttackGuardianSwap:
				textTitle.text = GetLoc.Get("동료선택");
                if (guardianInfo_t != null)
                {
                    if (guardianInfo_t.monsterAttribute.MonsterKind == MonsterType.Enchant || guardianInfo_t.monsterAttribute.MonsterKind == MonsterType.Evolution)
                    {
                        isEnchantef = false;
                    }
                }
                    break;
			
            case ListType.DefenderBoss:
			case ListType.DefenderNormal1:
			case ListType.DefenderNormal2:
			case ListType.DefenderNormal3:
			case ListType.DefenderNormal4:
                if (guardianInfo_t != null)
                {
                    if (guardianInfo_t.monsterAttribute.MonsterKind == MonsterType.Enchant || guardianInfo_t.monsterAttribute.MonsterKind == MonsterType.Evolution)
                    {
                        isEnchantef = false;
                    }
                }
                break;
			case ListType.Defenders:
			case ListType.RaidDeck1:
            case ListType.RaidDeck2:
			case ListType.RaidDeck3:
			case ListType.RaidDeck4:
			case ListType.RaidDeck5:
			case ListType.RaidDeck6:
			case ListType.RaidDeck7:
			case ListType.RaidDeck8:
			case ListType.CrusaderGuardian:
				textTitle.text = GetLoc.Get("가디언선택");
                // Deck-style modes also hide the awaken button on the info panel.
                myGuardianInfoUI.HideAwakeBtn();
                break;
			
            case ListType.SelectComposeBase:
				textTitle.text = GetLoc.Get("베이스가디언선택");
                break;
			
            case ListType.SelectComposeMaterial:
				textTitle.text = GetLoc.Get("소재가디언선택");
                break;
			
            default:
				textTitle.text = GetLoc.Get("가디언");
                break;
        }

        StagePropertie.RegisteUnload(this);

		// Overrides the Stage tag set in OnEnable.
		if (listType == ListType.PartyAttackGuardianSwap)
		{
			GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.PartyPlayRoom;
		}

        //만약 크루세이더 모드 이라면 크루세이더 가디언 수를 초기화 한다.
        if (listType == ListType.CrusaderGuardian)
        {
            // Crusader mode starts with an empty selection and hides the filter bar and sort
            // button. It forces the guardian filter on and the Enchant filter off without saving
            // them, so the saved flags come back on the next InitPrefab. SetBtn(false) leaves the
            // Change button hidden until something is picked.
            GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.CrusaderGuardian;
            m_guardianInfos.Clear();
            textGuardiList.SetActive(false);
            btnAlign.SetActive(false);
            isGListGuardian = 1;
            isGListZombie = 0;
            btnChange.SetActive(true);
            SetBtn(btnChange, false);
            // The 20 here matches the cap enforced in ToggleSelectGuardian.
            selectCount.text = string.Format("{0} / 20", m_guardianInfos.Count);
        }
        else
        {
            crusaderCountGroup.SetActive(false);
            textGuardiList.SetActive(true);
            btnAlign.SetActive(true);
        }

        if (listType == ListType.SelectComposeBase || listType == ListType.SelectComposeMaterial)
		{
			// The focused guardian doubles as the compose base for both compose list types.
			originalComposeBaseUID = guardianUID;
		}

        if (listType != ListType.SelectComposeMaterial)
		{
            // The compose selector panel is shown only during material selection, where the info
            // panel is hidden instead.
            ComposeSelect.instance.gameObject.SetActive(false);
        }
        else
		{
			myGuardianInfoUI.gameObject.SetActive(false);
            ComposeSelect.instance.gameObject.SetActive(true);
        }

        // Points the list viewport and the item anchor at the camera above this object.
        uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		// Rebuilds the working list from every guardian in guardianInfoMap; it stays unsorted
		// until StartSort runs below.
		sortedGuardianList.Clear();

		Dictionary<long, Client.GuardianInfo>.ValueCollection.Enumerator guardianInfo = GHGlobal.instance.guardianInfoMap.GetEnumerator();
		while (guardianInfo.MoveNext())
		{
			Client.GuardianInfo item = guardianInfo.Current;
			sortedGuardianList.Add(item);
		}

		// Drops any sell selection from a previous session.
		deleteGuardianUIDs.Clear();

		// Chooses the action buttons. SetBtn both dims and hides a button, so SetBtn(x, false)
		// leaves it inactive even right after SetActive(true).
		switch (listType)
		{
			case ListType.ComposeInit:
                // With a full inventory, the rune and enchant buttons are hidden in this mode.
                if (AttackMonsterMenu.instance.isFullInvenCheck)
                {
                    btnRune.SetActive(false);
                    btnEnchant.SetActive(false);
                }
				btnChange.SetActive(false);
				btnCompose.SetActive(true);
				SetBtn(btnCompose, true);
				btnSetAttacker.SetActive(false);
				break;
			
            case ListType.SelectComposeMaterial:
				btnChangeText = btnChange.transform.Find("StaticText").GetComponent<TextMesh>();
				btnChange.SetActive(true);
				btnCompose.SetActive(false);
				SetBtn(btnChange, false);
				btnChangeText.text = GetLoc.Get("선택");
				guideText.text = GetLoc.Get("가디언_강화재료선택");
                // Blanks the new guide text and restores it one frame later.
                RefershGuideText();
				break;
			
            case ListType.DeleteMode:
			// Sell starts disabled because nothing is selected yet.
			btnSell.SetActive(true);
				SetBtn(btnSell, false);	// 선택된 가디언이 없으므로 비활성화 시킴
				btnRune.SetActive(false);
                btnEnchant.SetActive(false);
                btnSetAttacker.SetActive(false);
                break;
            case ListType.Normal:
                // Normal mode puts the top menu into its general mode and shows the rune, enchant
                // and set-attacker buttons.
                MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.General);
                guideText.text = string.Empty;
                btnRune.SetActive(true);
                btnEnchant.SetActive(true);
                btnSetAttacker.SetActive(true);
                btnChange.SetActive(false);
                break;

            case ListType.CrusaderGuardian:
                guideText.text = string.Empty;
                // The over-limit marker starts hidden; ToggleSelectGuardian shows it when a 21st
                // pick is attempted.
                unconutable.SetActive(false);

                btnRune.SetActive(false);
                btnEnchant.SetActive(false);
                btnSetAttacker.SetActive(false);

                crusaderCountGroup.SetActive(true);

                sellPriceGroup.SetActive(false);

                break;
            
            // Attacker, defender, raid and party swap modes also end up here, so their Change
            // button follows isEnchantef.
            case ListType.Rune:
            case ListType.TutorialGuardian:
            default:
                btnRune.SetActive(false);
                btnEnchant.SetActive(false);
                btnSetAttacker.SetActive(false);
                btnChange.SetActive(isEnchantef);
                SetBtn(btnChange, isEnchantef);
                break;
		}
        
        // The tutorial forces Grade and crusader mode forces Level. Otherwise the saved sort is
        // used, and the default 5 casts to SortType.Element. StartSort saves the choice back,
        // except in crusader mode, and starts RefreshUI.
        if (TutorialProcess.instance)
        {
            currentSortType = SortType.Grade;
        }
        else if (listType == ListType.CrusaderGuardian)
        {
            currentSortType = SortType.Level;
        }
        else
        {
            int tempSortType= PlayerPrefs.GetInt("currentSortTypeGuardianList", 5);
            currentSortType = (SortType)tempSortType;
        }
			StartSort(currentSortType, guardianUID, listType);
		
	}

    /// <summary>
    /// Restarts RefershGuideTextCo by name. The running copy is stopped first, so a copy still
    /// waiting cannot write older text back over newer text.
    /// </summary>
    private void RefershGuideText()
    {
        StopCoroutine("RefershGuideTextCo");
        StartCoroutine("RefershGuideTextCo");
    }

    /// <summary>
    /// Saves the label text, empties the label for one frame, then writes the saved text back.
    /// </summary>
    private IEnumerator RefershGuideTextCo()
    {
        string originalText = guideText.text;
        guideText.text = string.Empty;
        yield return null;
        guideText.text = originalText;
    }

    /// <summary>
    /// Thin public wrappers that let other components switch one button through SetBtn.
    /// </summary>
    public void SetBtnCompose(bool isOn)
	{
		SetBtn(btnCompose, isOn);
	}

	public void SetBtnSell(bool isOn)
	{
		SetBtn(btnSell, isOn);
	}

	public void SetBtnChange(bool isOn)
	{
		SetBtn(btnChange, isOn);
	}

    public void SetBtnSetAttacker(bool isOn)
    {
        SetBtn(btnSetAttacker, isOn);
    }

    public void SetBtnSetEnchant(bool isOn)
    {
        SetBtn(btnEnchant, isOn);
    }

    public void SetBtnSetRune(bool isOn)
    {
        SetBtn(btnRune, isOn);
    }

    /// <summary>
    /// Switches a button between on and off. It tints the background and icon with UIColor.tr20 or
    /// white, swaps the label colour and enables or disables the collider so clicks are ignored.
    /// The object itself is active only when on. The button needs Background, Icon and StaticText
    /// children with those components, or the lookups throw.
    /// </summary>
    private void SetBtn(GameObject btn, bool isOn)
	{
		UISprite background = btn.transform.FindChild("Background").GetComponent<UISprite>();
        UISprite icon = btn.transform.FindChild("Icon").GetComponent<UISprite>();
        MaterialConfig text = btn.transform.FindChild("StaticText").GetComponent<MaterialConfig>();
        Collider collider = btn.GetComponent<Collider>();
		background.color = ((isOn == false) ? UIColor.tr20 : Color.white);
        icon.color = ((isOn == false) ? UIColor.tr20 : Color.white);
        text.ChangeFontColor((isOn == false) ? UIColor.inactiveBtnText : UIColor.activeBtnText);
		collider.enabled = ((isOn == false) ? false : true);
		btn.SetActive(isOn);
	}

	/// <summary>
	/// Coroutine that rebuilds the whole grid for listType. It destroys the old boxes, may place an
	/// except box, collects the mode's in-use UIDs, and lists in-use guardians and then the rest
	/// through two CreateGuardianBox passes. It then fills blank and lock cells, adds the extend
	/// button and sizes the scroll bar. When _checkGuardian is true and no focus UID is set, the
	/// first guardian box is auto-clicked.
	/// </summary>
	private IEnumerator RefreshUI(long guardianUID, ListType listType, bool _checkGuardian = true)
	{
        // The compose, sell and material branches read _GuardianBaseInfos. If it is not loaded
        // yet, the formation data is requested, this run ends, and the coroutine restarts from the
        // callback with the same arguments.
        if (CrusaderModeManager.instance._GuardianBaseInfos == null)
        {
            CrusaderModeManager.instance.CrusadeFormationInit(() =>
            {
                StartCoroutine(RefreshUI(guardianUID, listType, _checkGuardian));
            });
            yield break;
        }

		hideBoxCount = 0;
        // Resets the draggable camera's scale and moves it back to the CameraInitPos marker before
        // the grid is rebuilt.
        uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

		// Later clicks, ExceptGuardianSlot and OnDisable read these fields.
		initGuardianUID = guardianUID;
		this.listType = listType;

		PopupListCamera.Show(true);
		DestroyItemBox();

		// The sell price group follows whether any guardians are queued for sale.
		if (deleteGuardianUIDs.Count > 0)
		{
            sellPriceGroup.SetActive(true);
		}
		else
		{
			sellPriceGroup.SetActive(false);
		}

        isFirstClick = true;

        itemListDot.SetActive(true);

		// Waits for the end of the frame after DestroyItemBox. Unity defers Destroy, so the old
		// boxes are gone before new ones are laid out.
		yield return new WaitForEndOfFrame();

		// Grid cursor shared with CreateGuardianBox by ref: viewItemIndex is the next cell,
		// lastIndex its column and lastLine its row. For example, cell 7 is column 2, row 1,
		// placed at x = 2 * 95 + 43 = 233 and y = -94 - 45 = -139.
		int lastIndex = 0;
		int lastLine = 0;
		int viewItemIndex = 0;

		bool IsExceptBox = false;

		// The except box is offered for sub attacker and raid slots. For defender slots it is
		// offered only when at least two arena defenders are registered.
		if (listType == ListType.SubAttacker || listType == ListType.RaidDeck1 || listType == ListType.RaidDeck2 || listType == ListType.RaidDeck3 || listType == ListType.RaidDeck4 || listType == ListType.RaidDeck5 || listType == ListType.RaidDeck6 || listType == ListType.RaidDeck7 || listType == ListType.RaidDeck8)
		{
			IsExceptBox = true;
		}
		else if (listType == ListType.DefenderBoss || listType == ListType.DefenderNormal1 || listType == ListType.DefenderNormal2 || listType == ListType.DefenderNormal3 || listType == ListType.DefenderNormal4)
		{
			if (gHGlobal.userInfo.myMatchGuardianInfoMap.Count >= 2)
			{
				IsExceptBox = true;
			}
		}

        // It also needs a guardian already in the slot and no running tutorial. It always takes
        // cell 0, at x 43 and y -45.
        if (IsExceptBox && guardianUID != 0 && TutorialProcess.instance == null)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(m_ExceptBox);
			}

            GameObject itemBox = TG.Instantiate(m_ExceptBox) as GameObject;

            itemBoxs.Add(itemBox);
			itemBox.SetActive(true);

			lastIndex = viewItemIndex % limitIndex;
			lastLine = viewItemIndex / limitIndex;

			itemBox.transform.parent = itemListParent;
			itemBox.transform.localPosition = new Vector3((lastIndex * 95.0f) + 43.0f, -45.0f, 0.0f);
			itemBox.transform.localScale = Vector3.one;

			viewItemIndex++;
		}

		// A fresh set on each refresh, so IsUsedGuardian sees only what the current mode adds
		// here.
		deployedUIDs = new HashSet<long>();

       
        guardianChangeBoxs.Clear();

		// The current raid deck is read up front for the raid branches. allDeck.deck must hold an
		// entry at CurrentSelectIndex.
		RaidGuardianInfo allDeck = GHGlobal.RaidGuardian;
		RadeGuardianDeck currentDeck = allDeck.deck[allDeck.CurrentSelectIndex];

		switch (listType)
		{
			// Attacker-style modes count only the main and sub attack guardians as in use. The
			// first pass runs with showListType Attacker, so only those two are listed first.
			case ListType.Attacker:
			case ListType.SubAttacker:
			case ListType.Normal:
            case ListType.PartyAttackGuardianSwap:
				deployedUIDs.Add(gHGlobal.userInfo.attackGuardianUID);
				deployedUIDs.Add(gHGlobal.userInfo.subAttackGuardianUID);
				CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, deployedUIDs, ListType.Attacker);
				break;
			// Compose and sell modes gather every UID held anywhere: the attack pair, arena
			// defenders, all raid decks, the crusader formation, this user's guild war defenders
			// and the guild war mercenary. Those guardians are listed first, and IsUsedGuardian
			// reports them as used in the material and sell toggles.
			case ListType.SelectComposeMaterial:
			case ListType.ComposeInit:
			case ListType.DeleteMode:
				deployedUIDs.Add(gHGlobal.userInfo.attackGuardianUID);
				deployedUIDs.Add(gHGlobal.userInfo.subAttackGuardianUID);
				foreach (int uid in gHGlobal.userInfo.myMatchGuardianInfoMap.Keys)
				{
					if (uid != 0)
					{
						deployedUIDs.Add(uid);
					}
				}

				foreach (RadeGuardianDeck deck in allDeck.deck)
				{
					foreach (RadeGuardianInfo item in deck.guardians)
					{
						if (item.eid != 0)
						{
							deployedUIDs.Add(item.eid);
						}
					}
				}

				for (int i = 0; i < CrusaderModeManager.instance._GuardianBaseInfos.Count; i++)
				{
					CRUSADE_GUARDIAN item = CrusaderModeManager.instance._GuardianBaseInfos[i];
					if(item.eid != 0)
					{
						deployedUIDs.Add(item.eid);
					}
				}

				if (GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
				{
					foreach (GUILDWAR_GUARDIAN item in GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID])
					{
						if (item != null)
						{
							deployedUIDs.Add(item.eid);
						}
					}
				}

				if (GHGlobal.instance.userInfo.myGuildWarMercenary != 0)
				{
					deployedUIDs.Add(GHGlobal.instance.userInfo.myGuildWarMercenary);
				}

				CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, deployedUIDs, listType);
				break;
			// Defender slots count the registered arena defenders. The first pass runs with
			// showListType Defenders, which lists every one of them.
			case ListType.DefenderBoss:
			case ListType.DefenderNormal1:
			case ListType.DefenderNormal2:
			case ListType.DefenderNormal3:
			case ListType.DefenderNormal4:
				foreach (int uid in gHGlobal.userInfo.myMatchGuardianInfoMap.Keys)
				{
					if (uid != 0)
					{
						deployedUIDs.Add(uid);
					}
				}

				CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, deployedUIDs, ListType.Defenders);
				break;
			// Raid slots count only the guardians of the currently selected deck.
			case ListType.RaidDeck1:
			case ListType.RaidDeck2:
			case ListType.RaidDeck3:
			case ListType.RaidDeck4:
			case ListType.RaidDeck5:
			case ListType.RaidDeck6:
			case ListType.RaidDeck7:
			case ListType.RaidDeck8:
				foreach (RadeGuardianInfo item in currentDeck.guardians)
				{
					if (item.eid != 0)
					{
						deployedUIDs.Add(item.eid);
					}
				}

				CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, deployedUIDs, ListType.RaidDeck1);
				break;
			// Crusader mode adds nothing to the set, so its guardians all come from the UnDeployed
			// pass below.
			case ListType.CrusaderGuardian:
				CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, deployedUIDs, ListType.CrusaderGuardian);
				break;
		}

		// Second pass: lists every filtered-in guardian that is not in deployedUIDs, continuing
		// the same grid cursor.
		CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, deployedUIDs, ListType.UnDeployed);

		// Fills the remaining cells up to boxCount. Cells below maxHaveGuardianCount get a blank
		// box, and cells at or past it get a lock box. With 103 guardians and a maximum of 100,
		// boxCount is 105, so cells 103 and 104 become lock boxes.
		int addedBoxCount = 0;

		for (int i = viewItemIndex; i < boxCount; i++)
		{
            GameObject blankBox;

			if (i >= GHGlobal.instance.userInfo.maxHaveGuardianCount)
			{
                blankBox = TG.Instantiate(m_LockBox) as GameObject;
            }
			else
			{
                blankBox = TG.Instantiate(m_BlankBox) as GameObject;
            }

			itemBoxs.Add(blankBox);
			blankBox.SetActive(true);

			lastIndex = viewItemIndex % limitIndex;
			lastLine = viewItemIndex / limitIndex;

			blankBox.transform.parent = itemListParent;
			// Uses the same grid formula as the guardian boxes, so the blank cells continue the
			// rows without a gap.
			blankBox.transform.localPosition = new Vector3((lastIndex * 95.0f) + 43.0f, (((lastLine) * -94.0f) - 45.0f), 0.0f);
			blankBox.transform.localScale = Vector3.one;

			viewItemIndex++;
			addedBoxCount ++;
		}

		// Waits one frame before adding the extend button.
		yield return null;

        // ExtendButton   
        GameObject extend = TG.Instantiate(m_ExtendBox) as GameObject;
        // The extend button's label shows the cells used before filling, plus the filtered-out
        // guardians, over the maximum. With 40 shown, 10 hidden and a maximum of 60, 20 blanks are
        // added, viewItemIndex ends at 60, and the label reads 60 - 20 + 10 = 50 / 60.
        itemBoxs.Add(extend);
        extend.SetActive(true);

		extend.transform.parent = itemListParent;
		extend.transform.localScale = Vector3.one;
		// Centred under the last row at x 233 (column 2), with 94 units per row.
		extend.transform.localPosition = new Vector3(233.0f, (((lastLine + 1) * -94.0f) - 35.0f), 0.0f);
        extend.transform.Find("SlotCount").GetComponent<TextMesh>().text = string.Format("{0} / {1}", viewItemIndex - addedBoxCount + hideBoxCount, GHGlobal.instance.userInfo.maxHaveGuardianCount);
        if(textGuardiListtext != null)
        {
            textGuardiListtext.text = string.Format("{0} ({1} / {2})", GetLoc.Get("_GuardianList_2Line"), viewItemIndex - addedBoxCount + hideBoxCount, GHGlobal.instance.userInfo.maxHaveGuardianCount);
            textGuardiListBackGround.gameObject.SetActive(true);
            gListGuardian.gameObject.SetActive(true);
            gListZombie.gameObject.SetActive(true);
            btnGuardianListExtend.gameObject.SetActive(true);
            
            // Each filter icon swaps its sprite by its flag: GListOnOff_1 and _2 for guardians, _3
            // and _4 for Enchant kinds.
            if (isGListGuardian == 1)
            {
                gListGuardian.spriteName = "GListOnOff_1";
            }
            else
            {
                gListGuardian.spriteName = "GListOnOff_2";
            }

            if (isGListZombie == 1)
            {
                gListZombie.spriteName = "GListOnOff_3";
            }
            else
            {
                gListZombie.spriteName = "GListOnOff_4";
            }
        }

        // Turns the count red once the cells used before filling exceed the maximum, which happens
        // when more guardians are owned than the limit allows.
        if (viewItemIndex - addedBoxCount > GHGlobal.instance.userInfo.maxHaveGuardianCount)
        {
            extend.transform.Find("SlotCount").GetComponent<MaterialConfig>().ChangeFontColor(Color.red);
        }

		// Routes clicks on the extend button's UIButtonMessage to this object.
		UIButtonMessage uIButtonMessage =  extend.GetComponent<UIButtonMessage>();
		uIButtonMessage.target = gameObject;

		// The scroll height covers lastLine rows of 94 units, and SetScrollbarSize divides the
		// visible area by it.
		float height = (lastLine * 94.0f);

		SetScrollbarSize(height);
		// ScrollPosition gets the grid's world top, the height and the viewport, so it can map
		// camera movement to the bar.
		scrollPosition.InitHeight(itemListParent.position.y, height, uIViewport);


		if (guardianUID == 0 && guardianChangeBoxs.size > 0)
		{
			guardianUID = guardianChangeBoxs[0].guardianInfo.itemUID;
		}

		// With no focus requested, the first box is clicked so the info panel shows a guardian.
		// GuardianSellCB, the extension reply and the filter toggles pass false to skip this.
		if (_checkGuardian && initGuardianUID == 0 && guardianChangeBoxs.size > 0)
		{
			guardianChangeBoxs[0].SendMessage("OnClick");
		}

		// In material selection, boxes are re-enabled or disabled according to gold and the
		// material count.
		if (listType == ListType.SelectComposeMaterial)
		{
			LimitGemCheck();
		}

		// After an inventory extension the camera is moved down once; the flag is cleared in every
		// case.
		if (EndExtend)
		{
			StartCoroutine(List2_CameraMove());
		}

		EndExtend = false;
	}

	/// <summary>
	/// Moves the list camera 88 units below the position saved by MessageExtend, then after one
	/// frame tells the scroll position to follow.
	/// </summary>
	IEnumerator List2_CameraMove()
	{
		List2Camerapos.y -= 88f;

		listCamera.transform.localPosition = List2Camerapos;
		if (scrollPosition != null)
		{
			yield return null;
			scrollPosition.UpdatePosition_Pu();
		}
	}

	/// <summary>
	/// Sets the bar size to the visible height between the TopLeft and BottomRight markers divided
	/// by the list height. For example, a 376-unit view over a 752-unit list gives 0.5.
	/// </summary>
	private void SetScrollbarSize(float itemListHeight)
	{
		float longSize;
		float baseSize;
		float position = bottomRight.transform.localPosition.y;
		longSize = Mathf.Abs(position - topLeft.transform.localPosition.y);
		baseSize = longSize / itemListHeight;

		gInvenScrollBar.barSize = baseSize;
	}

	/// <summary>
	/// Adds a box for each guardian in sortedGuardianList that passes the filters and belongs to
	/// this pass, advancing the shared grid cursor. For UnDeployed, only guardians outside
	/// deployedUIDs are listed; for any other showListType, only those inside it, and Attacker or
	/// PartyAttackGuardianSwap narrow that to the main and sub attack guardians. windowType decides
	/// the compose and sell marks on each box. Each call also recomputes boxCount and hideBoxCount.
	/// </summary>
	private void CreateGuardianBox(ListType windowType, ref int lastIndex, ref int lastLine, ref int viewItemIndex, HashSet<long> deployedUIDs, ListType showListType)
	{
		// 보유한 가디언 수가 최대 보유 가능 수보다 많다면 칸 수를 5단위로 늘린다.
		if (sortedGuardianList.Count > GHGlobal.instance.userInfo.maxHaveGuardianCount)
		{
			// With 103 owned and a maximum of 100 this gives (103 / 5 + 1) * 5 = 105. An exact
			// multiple still adds a row: 105 owned gives 110.
			boxCount = ((sortedGuardianList.Count / limitIndex) + 1) * limitIndex;
		}
		else
		{
			boxCount = GHGlobal.instance.userInfo.maxHaveGuardianCount;
		}

		int viewGuardianCount = 0;
        int hideGuardianCount = 0;

        for (int index = 0; index < sortedGuardianList.Count && index < boxCount; index++)
		{

            Client.GuardianInfo guardianInfo = sortedGuardianList[index];

            bool guardianFilter = true;
            
            // Enchant kinds follow the zombie filter and all other kinds follow the guardian
            // filter. Hidden guardians are counted but take no cell.
            switch (guardianInfo.monsterAttribute.MonsterKind)
            {
                case MonsterType.Enchant:
                    if (isGListZombie == 0)
                    {
                        guardianFilter = false;
                    }
                    break;

                default:
                    if (isGListGuardian == 0)
                    {
                        guardianFilter = false;
                    }
                    break;
            }

            if(guardianFilter == false)
            {
                hideGuardianCount++;
                continue;
            }


            bool isDeployedGuardian = false;

			if (deployedUIDs.Contains(guardianInfo.itemUID))
			{
				isDeployedGuardian = true;
			}

			// Marks an in-use guardian that this pass still skips: the UnDeployed pass skips all
			// of them, and the attacker passes skip any that are not the attack pair.
			bool isContinue = false;

			if (isDeployedGuardian)
			{
				switch (showListType)
				{
					case ListType.Attacker:
					case ListType.PartyAttackGuardianSwap:
						if (guardianInfo.itemUID != GHGlobal.instance.userInfo.attackGuardianUID && guardianInfo.itemUID != GHGlobal.instance.userInfo.subAttackGuardianUID)
						{
							isContinue = true;
						}

						break;
					case ListType.UnDeployed:
						isContinue = true;
						break;
				}
			}
			else
			{
				if (showListType != ListType.UnDeployed)
				{
					continue;
				}
			}

			if (isContinue)
			{
				continue;
			}

			// Counts boxes made in this call; the count becomes the suffix of each box name.
			viewGuardianCount++;

			// Each box is a clone of the template, and its GuardianBox is initialised with the
			// current sort type.
			GameObject itemBox = TG.Instantiate(m_ItemBox) as GameObject;
            GuardianBox guardianInfoBox = itemBox.GetComponent<GuardianBox>();
			guardianInfoBox.InitGuardianInfo(guardianInfo, currentSortType);

			lastIndex = viewItemIndex % limitIndex;
			lastLine = viewItemIndex / limitIndex;

			//오브젝트명 변경
			itemBox.name = string.Format("{0}{1}{2}", m_ItemBox.name, isDeployedGuardian == false ? string.Empty : "Deployed" ,viewGuardianCount);
			itemBox.transform.parent = itemListParent;
			itemBox.transform.localPosition = new Vector3((lastIndex * 95.0f) + 43.0f, (lastLine * -94.0f) - 45.0f, 0.0f);
			itemBox.transform.localScale = Vector3.one;
			itemBox.SetActive(true);
			viewItemIndex++;

			itemBoxs.Add(itemBox);

			guardianChangeBoxs.Add(guardianInfoBox);

			// Only the main attack guardian gets the active deployed mark; every other in-use
			// guardian gets the inactive one.
			if (isDeployedGuardian)
			{
				bool isActivate = false;

				if (guardianInfo.itemUID == gHGlobal.userInfo.attackGuardianUID)
				{
					isActivate = true;
				}

				guardianInfoBox.SetDeployedMark(isActivate);
			}

			// In base selection, the focused guardian is marked as base and current materials as
			// material. In material selection, the base keeps its mark and first-pass guardians
			// are marked as material. In compose and sell modes, first-pass guardians are marked
			// as used.
			switch (windowType)
			{
				case ListType.SelectComposeBase:
					if (initGuardianUID == guardianInfo.itemUID)
					{
						guardianInfoBox.SetComposeBaseGuardian();
					}

					if (GuardianCompose.instance.materialGuardianUIDs.Contains(guardianInfo.itemUID))
					{
						guardianInfoBox.SetComposeMaterialGuardian();
					}
					break;

				case ListType.SelectComposeMaterial:
					if (initGuardianUID == guardianInfo.itemUID)
					{
						guardianInfoBox.SetComposeBaseGuardian();
					}
					else
					{
						switch (showListType)
						{
							case ListType.SelectComposeMaterial:
								guardianInfoBox.SetComposeMaterialGuardian();
								break;

							default:
								break;
						}
					}
					break;

				case ListType.ComposeInit:
					switch (showListType)
					{
						case ListType.ComposeInit:
							guardianInfoBox.SetUsedGuardian();
							break;

						default:
							break;
					}
					break;

				case ListType.DeleteMode:
					switch (showListType)
					{
						case ListType.DeleteMode:
							guardianInfoBox.SetUsedGuardian();
							break;

						default:
							break;
					}
					break;
			}

            // Guardians in the new-guardian alarm set get a new icon attached once its bundle is
            // ready.
            if (GHGlobal.instance.newGuardianAlarm.Contains(guardianInfo.itemUID))
            {
                StartCoroutine(InstantiateIconNewCo(itemBox, guardianInfoBox));
            }

			// Re-selects the focused guardian as soon as its box exists.
			if (initGuardianUID == guardianInfo.itemUID)
			{
				guardianInfoBox.SendMessage("OnClick");
			}

			// viewItemIndex has already advanced, so boxes in cells at or past
			// maxHaveGuardianCount are tinted red. With a maximum of 100, the box in cell 100 (the
			// 101st) is the first red one.
			if (viewItemIndex > GHGlobal.instance.userInfo.maxHaveGuardianCount)
			{
				Color color = new Color32(255, 90, 90, 255);
				guardianInfoBox.SetColor(color);
			}
		}

        // The UnDeployed pass walks every guardian and overwrites the first pass's value, so the
        // stored count is the total hidden by the filters.
        hideBoxCount = hideGuardianCount;
    }
    /// <summary>
    /// Waits for the iconNew bundle, creates the icon under the box on the box's layer, places it
    /// at a fixed offset with sprite depth 35 and stores it on the GuardianBox.
    /// </summary>
    private IEnumerator InstantiateIconNewCo(GameObject obj, GuardianBox itemBox)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
        GameObject newIcon = BundleManager.InstantiateObject("iconNew") as GameObject;
        newIcon.layer = obj.transform.gameObject.layer;
        
        newIcon.transform.parent = obj.transform;
        
        NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
        
        newIcon.transform.localPosition = new Vector3(19f, 34f, -45);
        newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
        UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
        sprite.depth = 35;
        sprite.MakePixelPerfect();
        
        itemBox.newIcon = newIcon;
    }

	/// <summary>
	/// Updates the guide text and box availability during material selection. The cost is (base
	/// level + base StarGrade) * (material count + 1) * UpgradeGold; a level 10, 3-star base with 2
	/// materials and UpgradeGold 100 gives 13 * 3 * 100 = 3900. originalComposeBaseUID must name an
	/// existing guardian.
	/// </summary>
	public void LimitGemCheck()
	{
		Client.GuardianInfo baseGuardian = GHGlobal.instance.guardianInfoMap.GetByUID(originalComposeBaseUID);
		int composeCost = (baseGuardian.lev + GlobalData.GetGuardianAttributeByGuardianID(baseGuardian.guardianID).StarGrade) * (GuardianCompose.instance.materialGuardianUIDs.Count + 1) * baseGuardian.monsterAttribute.UpgradeGold;

		// More than 3 means a fourth material is already picked, which is the most
		// ToggleMaterialGuardian allows.
		if (GuardianCompose.instance.materialGuardianUIDs.Count > 3)
		{
			guideText.text =string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_최대선택"));
		}
		else if (composeCost > GHGlobal.instance.UserGold)
		{
			guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_골드부족"));
		}
		else
		{
			guideText.text = GetLoc.Get("가디언_강화재료선택");
		}

        RefershGuideText();
		if (composeCost > GHGlobal.instance.UserGold || GuardianCompose.instance.materialGuardianUIDs.Count > 3)
		{
			// At the limit, every box that is neither a material nor marked selected is disabled;
			// selected ones are only logged.
			for (int i = 0; i < guardianChangeBoxs.size; i++)
			{
				GuardianBox item = guardianChangeBoxs[i];

				if (GuardianCompose.instance.materialGuardianUIDs.Contains(item.guardianInfo.itemUID) == false)
				{
					if (item.isSelectedMark.enabled == true)
					{
						if (GHGlobal.ShowDebugLog)
						{
							Debug.Log("item.guardianInfo.guardianID="+item.guardianInfo.guardianID);
						}
					}
					else
					{
						item.SetActivation(false);
					}

				}
			}
		}
		else
		{
			// Below the limit, every box whose type is Normal is enabled again, which undoes a
			// previous disable.
			for (int i = 0; i < guardianChangeBoxs.size; i++)
			{
				GuardianBox item = guardianChangeBoxs[i];

				if (item.ItemCurrentType == GuardianBox.GuardianListType.Normal)
				{
					item.SetActivation(true);
				}
			}
		}
	}

	/// <summary>
	/// Destroys every box in the static list and empties it. It is static, so OnDestroy,
	/// MessageClose and the action handlers share one cleanup. It does nothing when the list is
	/// null.
	/// </summary>
	static private void DestroyItemBox()
	{
		if (itemBoxs != null)
		{
			foreach (GameObject item in itemBoxs)
			{
				Destroy(item);
			}

			itemBoxs.Release();
		}
	}
	/// <summary>
	/// Lets other components check whether a selection may start; it returns false while
	/// SelectInfo_co runs.
	/// </summary>
	public bool Get_isSelectOK()
	{
		return isListSelectOK;
	}
	public void Change_isSelectOK(bool B)
	{
		isListSelectOK = B;
	}

	/// <summary>
	/// Loads the info panel for guardianUID. isListSelectOK stays false from one frame before until
	/// one frame after MyGuardianInfoUI.Init finishes.
	/// </summary>
	internal void SelectInfo(long guardianUID)
	{
		StartCoroutine(SelectInfo_co(guardianUID));
	}

	private IEnumerator SelectInfo_co(long guardianUID)
	{
		isListSelectOK = false;
		yield return null;

		yield return StartCoroutine(myGuardianInfoUI.Init(guardianUID, myGuardianInfoUI.transform.localPosition));
		yield return null;

		isListSelectOK = true;
	}

	/// <summary>
	/// Tears down when the list is hidden: closes popups, removes the closer pushed in OnEnable and
	/// resets the per-session fields. isListSelectOK is forced back to true because Unity stops
	/// this object's coroutines on deactivation, so SelectInfo_co may never reach its last line.
	/// </summary>
	void OnDisable()
	{
		if (ShortTimeMessageGuardianOverLap.IsInitInstance)
		{
			ShortTimeMessageGuardianOverLap.instance.Close();
		}

		isListSelectOK = true;
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());

		if (GuardianSkillInfo.IsInitInstance)
		{
			GuardianSkillInfo.instance.Close();
		}

		// In menu-style modes, the GuardianMenu button is turned off when the guardian info menu
		// is not open, except for a ComposeInit list that was closed by starting a compose.
		// Defender modes reinitialise the league defender view.
		switch (listType)
		{
			case ListType.All:
			case ListType.SelectComposeBase:
			case ListType.SelectComposeMaterial:
			case ListType.ComposeInit:
			case ListType.DeleteMode:
            case ListType.Normal:
				{
					if (MenuGuardianinfo.IsInitInstance && !MenuGuardianinfo.instance.isOn)
					{
						if (GuardianMenu.isOn && listType == ListType.ComposeInit && isComposeExecute == false)
						{
							MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
						}
						else if (GuardianMenu.isOn && listType == ListType.DeleteMode)
						{
							MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
						}
                        else if (GuardianMenu.isOn && listType == ListType.Normal)
						{
							MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
						}
					}
					break;
				}
			case ListType.DefenderBoss:
			case ListType.DefenderNormal1:
			case ListType.DefenderNormal2:
			case ListType.DefenderNormal3:
			case ListType.DefenderNormal4:
				LeagueMonsterChange.instance.Init();
				break;
			default:
				break;
		}

		// Runs only after Init, so a list that was never initialised does not reload the castle's
		// guardians.
		if (MenuMainCastle.instance && isInit)
		{
			MenuMainCastle.instance.LoadDeployedGuardian();
		}

		SelectSlot.Show(false);
		// listType must be read before this reset, so MessageClose checks it before it deactivates
		// the object.
		listType = ListType.None;
		initGuardianUID = 0;
		isComposeExecute = false;

        // Closing the list satisfies the tutorial step with index 10800.
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 10800)
        {
            TutorialProcess.instance.CompleteCondition = true;
        }

		if (itemListDot)
		{
			itemListDot.SetActive(false);
		}
	}

	/// <summary>
	/// Close handler for the closer stack, ExceptGuardianSlot and the Message* shortcuts. It
	/// destroys the boxes, clears the new-guardian alarms, then routes by listType. Material
	/// selection drops the materials and reopens the list as Normal; raid, crusader and party swap
	/// hand over to their own screens; anything else hides the info panel and the list.
	/// Deactivating triggers OnDisable, which resets listType, so each branch reads it first.
	/// </summary>
	public void MessageClose()
	{
		if (GuardianSortPopup.IsInitInstance)
		{
			GuardianSortPopup.instance.SendClose();
		}

        DestroyItemBox();
		gHGlobal.newGuardianAlarm.Clear();
		MenuBtnUI.instance.RefreshNewMonsterAlarm();

		itemListDot.SetActive(false);

		{
			if (listType == ListType.SelectComposeMaterial)
			{
				GuardianCompose.instance.materialGuardianUIDs.Clear();
				// The list stays open: Init rebuilds it in Normal mode around the guardian in the
				// info panel.
				MyGuardianList.instance.Init(myGuardianInfoUI.guardianUID, MyGuardianList.ListType.Normal);
			}
			else if (listType == ListType.RaidDeck1 || listType == ListType.RaidDeck2 || listType == ListType.RaidDeck3 || listType == ListType.RaidDeck4 || listType == ListType.RaidDeck5 || listType == ListType.RaidDeck6 || listType == ListType.RaidDeck7 || listType == ListType.RaidDeck8)
			{
				// The deck info is reinitialised before the list is hidden, so it shows the slot
				// change made by MessageChange or ExceptGuardianSlot.
				GHSingleton<BossRaidDeckInfo, BossRaidDeckInfoAttribute>.instance.Init();
				gameObject.SetActive(false);
			}
            else if (listType == ListType.CrusaderGuardian)
            {
                // The selection is cleared before deactivation so the next crusader session starts
                // empty.
                m_guardianInfos.Clear();
                gameObject.SetActive(false);

                CrusaderMatchInfo.instance.Init();
            }
            else if (listType == ListType.PartyAttackGuardianSwap)
			{
				gameObject.SetActive(false);
				// The party room is reopened after the list is hidden.
				PartyPlayRoomUI.instance.OpenUI();
			}
			else
			{
				myGuardianInfoUI.gameObject.SetActive(false);
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Starts material selection for the guardian in the info panel. The base is cached in
	/// enchantBaseGuardianInfo for MessageChange and ComposeMaterialSelecteCB, isComposeExecute is
	/// set for OnDisable and the filter toggles, and Init switches the list to
	/// SelectComposeMaterial. The three action buttons are hidden after Init because that branch of
	/// Init does not touch them.
	/// </summary>
	public void MessageCompose()
	{
		GuardianSkillInfo.instance.Close();

		enchantBaseGuardianInfo = gHGlobal.guardianInfoMap.GetByUID(myGuardianInfoUI.guardianUID);
		isComposeExecute = true;
		myGuardianInfoUI.gameObject.SetActive(false);
        ComposeSelect.instance.Init(enchantBaseGuardianInfo);
        Init(myGuardianInfoUI.guardianUID, MyGuardianList.ListType.SelectComposeMaterial);
        guideText.transform.localScale = new Vector3(8, 8, 8);
        btnRune.SetActive(false);
        btnEnchant.SetActive(false);
        btnSetAttacker.SetActive(false);
	}

	private void ShowPopupListCamera(ConfirmUI.QueryType quaryType)
	{
		PopupListCamera.Show(true);
	}

    /// <summary>
    /// Applies the guardian in the info panel to the slot this list was opened for, and sends the
    /// change to the server where the mode has one. Enchant and Evolution kinds are refused as
    /// attackers, but the list still closes. Afterwards the boxes are destroyed and the list
    /// hidden; material selection closes in ComposeMaterialSelecteCB instead, and crusader mode is
    /// left open here.
    /// </summary>
    private void MessageChange()
    {
        // A UID of 0 means nothing has been selected yet.
        if (myGuardianInfoUI.guardianUID == 0)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("가디언을 먼저 선택해야한다. 가디언을 선택하기 전까지 교체버튼을 비활성화 시키자.");
            }
            return;
        }

        switch (listType)
        {
            case ListType.Attacker:
                Client.GuardianInfo selectAttacker = GHGlobal.instance.guardianInfoMap.GetByUID(myGuardianInfoUI.guardianUID);
                if (selectAttacker.monsterAttribute.MonsterKind == MonsterType.Enchant || selectAttacker.monsterAttribute.MonsterKind == MonsterType.Evolution)
                {
                    break;
                }

                
                // The sub attacker is kept; the local setter and the server message get the same
                // pair.
                GHGlobal.instance.SetAttackerGuardian(myGuardianInfoUI.guardianUID, gHGlobal.userInfo.subAttackGuardianUID);
                ServerMessage.instance.SetMatchAttackGuardianInfo(myGuardianInfoUI.guardianUID, gHGlobal.userInfo.subAttackGuardianUID);
                break;
            case ListType.SubAttacker:
                Client.GuardianInfo selectSubAttacker = GHGlobal.instance.guardianInfoMap.GetByUID(myGuardianInfoUI.guardianUID);
                if (selectSubAttacker.monsterAttribute.MonsterKind == MonsterType.Enchant || selectSubAttacker.monsterAttribute.MonsterKind == MonsterType.Evolution)
                {
                    break;
                }

                
                GHGlobal.instance.SetAttackerGuardian(gHGlobal.userInfo.attackGuardianUID, myGuardianInfoUI.guardianUID);
                ServerMessage.instance.SetMatchAttackGuardianInfo(gHGlobal.userInfo.attackGuardianUID, myGuardianInfoUI.guardianUID);
                break;
            case ListType.PartyAttackGuardianSwap:
                Client.GuardianInfo selectPartyAttacker = GHGlobal.instance.guardianInfoMap.GetByUID(myGuardianInfoUI.guardianUID);
                if (selectPartyAttacker.monsterAttribute.MonsterKind == MonsterType.Enchant || selectPartyAttacker.monsterAttribute.MonsterKind == MonsterType.Evolution)
                {
                    break;
                }

                GHGlobal.instance.SetAttackerGuardian(myGuardianInfoUI.guardianUID, gHGlobal.userInfo.subAttackGuardianUID);
                ServerMessage.instance.SetMatchAttackGuardianInfo(myGuardianInfoUI.guardianUID, gHGlobal.userInfo.subAttackGuardianUID);

                // Party swap also pushes the new user info to the party and reopens the room.
                PartyPlayManager.instance.SendUserInfo();

                PartyPlayRoomUI.instance.OpenUI();
                break;

            case ListType.DefenderBoss:
            case ListType.DefenderNormal1:
            case ListType.DefenderNormal2:
            case ListType.DefenderNormal3:
            case ListType.DefenderNormal4:
                GHGlobal.instance.SetDefenderGuardian(myGuardianInfoUI.guardianUID, listType);
                // The whole defender map is sent after the local change.
                ServerMessage.instance.SendGuardianConfigRequest(gHGlobal.userInfo.myMatchGuardianInfoMap, Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA, ServerMessage.PrintResultMessage);
                break;
            case ListType.SelectComposeBase:
                MessageCompose();
                break;
            case ListType.SelectComposeMaterial:
                // With the base at its MaxLV and skillLev 5, a message is shown and nothing else
                // happens.
                if (enchantBaseGuardianInfo.lev == GlobalData.GetGuardianAttributeByGuardianID(enchantBaseGuardianInfo.guardianID).MaxLV && enchantBaseGuardianInfo.skillLev == 5)
                {
                    ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_가디언강화"), GetLoc.Get("더 이상 강화할 수 없습니다."), Modalable.ModalType.Modal, string.Empty, string.Empty);
                    return;
                }

                bool isConfirmPopUp = false;

                // If any material is above 3 stars, the user is asked to confirm first; otherwise
                // the callback runs directly with Yes.
                for (int i = 0; i < GuardianCompose.instance.materialGuardianUIDs.Count; i++)
                {
                    int guardianId = GHGlobal.instance.guardianInfoMap.GetByUID(GuardianCompose.instance.materialGuardianUIDs[i]).guardianID;
                    if (GlobalData.GetGuardianAttributeByGuardianID(guardianId).StarGrade > 3)
                    {
                        isConfirmPopUp = true;
                    }
                }

                if (isConfirmPopUp)
                {
                    ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(ComposeMaterialSelecteCB, GetLoc.Get("_Warning"), GetLoc.Get("가디언_고급가디언경고"), Modalable.ModalType.Modal, string.Empty, string.Empty);
                }
                else
                {
                    ComposeMaterialSelecteCB(ConfirmUI.QueryType.Yes);
                }

                break;
             case ListType.RaidDeck1:
            case ListType.RaidDeck2:
            case ListType.RaidDeck3:
            case ListType.RaidDeck4:
            case ListType.RaidDeck5:
            case ListType.RaidDeck6:
            case ListType.RaidDeck7:
            case ListType.RaidDeck8:
                // Moves the guardian into the raid slot, then redraws the deck info.
                ChangeRaideDeck(myGuardianInfoUI.guardianUID, listType);
                GHSingleton<BossRaidDeckInfo, BossRaidDeckInfoAttribute>.instance.Init();
                break;
            case ListType.CrusaderGuardian:
                // Crusader picks go to a confirm screen; the list is not closed here.
                CrusaderSelectConfirm.instance.Init();
                break;
            default:
                break;
        }

        // Both excluded modes skip this close.
        if (listType != ListType.SelectComposeMaterial && listType != ListType.CrusaderGuardian)
        {
            DestroyItemBox();
            gameObject.SetActive(false);
        }

    }

	/// <summary>
	/// Places guardianUID in the slot of the current raid deck that matches listType (RaidDeck1 is
	/// index 0, RaidDeck8 is index 7). Any slot already holding the same UID is emptied first, so
	/// moving a guardian between slots never leaves it in two places. The deck needs at least eight
	/// entries for the upper slots.
	/// </summary>
	private void ChangeRaideDeck(long guardianUID, ListType listType)
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("guardianUID: " + guardianUID + " / listType: " + listType);
		}

		RaidGuardianInfo raid = GHGlobal.RaidGuardian;
		RadeGuardianDeck currentDeck = raid.deck[raid.CurrentSelectIndex];

		foreach (RadeGuardianInfo item in currentDeck.guardians)
		{
			if (item.eid == guardianUID)
			{
				item.eid = 0;
			}
		}

		switch (listType)
		{
			case ListType.RaidDeck1:
				currentDeck.guardians[0].eid = guardianUID;
				break;
			case ListType.RaidDeck2:
				currentDeck.guardians[1].eid = guardianUID;
				break;
			case ListType.RaidDeck3:
				currentDeck.guardians[2].eid = guardianUID;
				break;
			case ListType.RaidDeck4:
				currentDeck.guardians[3].eid = guardianUID;
				break;
			case ListType.RaidDeck5:
				currentDeck.guardians[4].eid = guardianUID;
				break;
			case ListType.RaidDeck6:
				currentDeck.guardians[5].eid = guardianUID;
				break;
			case ListType.RaidDeck7:
				currentDeck.guardians[6].eid = guardianUID;
				break;
			case ListType.RaidDeck8:
				currentDeck.guardians[7].eid = guardianUID;
				break;
			default:
				break;
		}
	}

    /// <summary>
    /// Yes starts the compose with the cached base and closes the list; No shows the list camera
    /// again.
    /// </summary>
    private void ComposeMaterialSelecteCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                GuardianCompose.instance.MessageComposeStart(enchantBaseGuardianInfo);
                DestroyItemBox();
                gameObject.SetActive(false);
                break;

            case ConfirmUI.QueryType.No:
                listCamera.gameObject.SetActive(true);
                break;
        }
    }
	

	/// <summary>
	/// Sells the guardians in deleteGuardianUIDs. It closes any open skill info, requires the info
	/// panel's guardian to exist in guardianInfoMap, and asks for confirmation first when any
	/// selected guardian has StarGrade above 3.
	/// </summary>
	private void MessageSell()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(this);
		}

		if (myGuardianInfoUI != null && myGuardianInfoUI.GetisSkillInfoOn())
		{
			myGuardianInfoUI.SetisSkillInfoOn(false);

			if (GuardianSkillInfo.IsInitInstance)
			{
				GuardianSkillInfo.instance.Close();
			}
		}

		if (gHGlobal.guardianInfoMap.ContainsUID(myGuardianInfoUI.guardianUID) == false)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(GetLoc.Get("가디언을 먼저 선택해야한다. 가디언을 선택하기 전까지 팔기버튼을 비활성화 시키자."));
			}
			return;
		}

        bool isConfirmPopUp = false;

        // Every UID in the list must still exist in guardianInfoMap, because GetByUID is
        // dereferenced directly.
        for (int i = 0; i < MyGuardianList.instance.deleteGuardianUIDs.Count; i++)
        {
            int guardianId = GHGlobal.instance.guardianInfoMap.GetByUID(MyGuardianList.instance.deleteGuardianUIDs[i]).guardianID;
            if (GlobalData.GetGuardianAttributeByGuardianID(guardianId).StarGrade > 3)
            {
                isConfirmPopUp = true;
            }
        }

        if (isConfirmPopUp)
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellGuardianSelectCB, GetLoc.Get("_판매확인"), GetLoc.Get("가디언판매_고급가디언경고"), Modalable.ModalType.Modal, string.Empty, string.Empty);
        }
        else
        {
            SellGuardianSelectCB(ConfirmUI.QueryType.Yes);
        }
	}

    /// <summary>
    /// Yes opens the sell window with SellGuardian as its answer callback; No shows the list camera
    /// again.
    /// </summary>
    private void SellGuardianSelectCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                GuardnaiSellWindow.instance.Init(SellGuardian);
                break;

            case ConfirmUI.QueryType.No:
                listCamera.gameObject.SetActive(true);
                break;
        }

    }

	/// <summary>
	/// True when the last RefreshUI gathered the UID into deployedUIDs for the current mode.
	/// </summary>
	private bool IsUsedGuardian(long guardianUID)
	{
		return deployedUIDs.Contains(guardianUID); ;
	}

	/// <summary>
	/// On Yes, sends the sell list to the server with GuardianSellCB as the reply handler and
	/// disables compose and sell until the refresh.
	/// </summary>
	private void SellGuardian(GuardnaiSellWindow.QueryType queryType)
	{
		switch (queryType)
		{
			case GuardnaiSellWindow.QueryType.Yes:
				ServerMessage.instance.SellGuardian(MyGuardianList.instance.deleteGuardianUIDs, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_GUARDIAN_LIST, GuardianSellCB);
                SetBtn(btnCompose, false);
                SetBtn(btnSell, false);
                break;

			case GuardnaiSellWindow.QueryType.No:
				PopupListCamera.Show(true);
				break;
		}
	}

	/// <summary>
	/// Applies the server's sell result. It adds nSumSellMoney to UserGold; for each sold UID it
	/// drops the guardian from sortedGuardianList, removes its four rune UIDs from the rune
	/// inventory map, and finally removes the guardian itself. It then clears the selection and
	/// refreshes in DeleteMode without auto-click.
	/// </summary>
	private void GuardianSellCB(byte[] byteData)
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("GuardianSellCB" + byteData);
		}

		Server.MsgStruct.SMESSAGE_RESULT_SELL_GUARDIAN_LIST recvData = new Server.MsgStruct.SMESSAGE_RESULT_SELL_GUARDIAN_LIST(byteData);

		int sumSellMoney = recvData.nSumSellMoney;

		gHGlobal.UserGold += sumSellMoney;

		foreach (long guardianUID in MyGuardianList.instance.deleteGuardianUIDs)
        {
		    // Both lookups for a UID come before RemoveGuardian for that UID.
		    sortedGuardianList.Remove(gHGlobal.guardianInfoMap.GetByUID(guardianUID));
		    Client.GuardianInfo info = gHGlobal.guardianInfoMap.GetByUID(guardianUID);
		    GHGlobal.inventoryRuneUIDMap.Remove(info.runeEid1);
		    GHGlobal.inventoryRuneUIDMap.Remove(info.runeEid2);
		    GHGlobal.inventoryRuneUIDMap.Remove(info.runeEid3);
		    GHGlobal.inventoryRuneUIDMap.Remove(info.runeEid4);
			gHGlobal.guardianInfoMap.RemoveGuardian(guardianUID);
		}

		deleteGuardianUIDs.Clear();

		// The refresh runs only while the list is visible; the confirm is shown in either case.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(RefreshUI(0, ListType.DeleteMode, false));
			SelectSlot.Show(false);
		}

        ConfirmUI.ShowOnlyConfirm(SellComplete, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료되었습니다."), Modalable.ModalType.Modal, string.Empty, string.Empty);
	}

    private void SellComplete(ConfirmUI.QueryType queryType)
    {
        PopupListCamera.Show(true);
    }

    /// <summary>
    /// Empties the slot this list was opened for, then closes through MessageClose. For defenders,
    /// the slot index is the ListType value itself (DefenderBoss 0 to DefenderNormal4 4); the
    /// matching entry is removed and the remaining map is sent. Attacker and sub attacker send the
    /// pair with 0 in the cleared place. Raid slots are cleared only in the current deck, which
    /// MessageClose then redraws.
    /// </summary>
    public void ExceptGuardianSlot()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(listType);
		}

		switch (listType)
		{
			case ListType.DefenderBoss:
			case ListType.DefenderNormal1:
			case ListType.DefenderNormal2:
			case ListType.DefenderNormal3:
			case ListType.DefenderNormal4:
				{
                    int index = (int)listType;

                    long guardianUID = 0;
                    // If several entries share the index, the last one iterated wins; if none
                    // matches, nothing is sent.
                    foreach (KeyValuePair<long, Client.MyMatchGuardianInfo> item in gHGlobal.userInfo.myMatchGuardianInfoMap)
					{
						if (item.Value.index == index)
						{
							guardianUID = item.Key;
						}
					}

					if (guardianUID != 0)
					{
						gHGlobal.userInfo.myMatchGuardianInfoMap.Remove(guardianUID);
						ServerMessage.instance.SendGuardianConfigRequest(gHGlobal.userInfo.myMatchGuardianInfoMap, Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA, ServerMessage.PrintResultMessage);
					}
					break;
				}
			case ListType.Attacker:
				gHGlobal.userInfo.attackGuardianUID = 0;
				ServerMessage.instance.SetMatchAttackGuardianInfo(0, gHGlobal.userInfo.subAttackGuardianUID);
				break;

			case ListType.SubAttacker:
				gHGlobal.userInfo.subAttackGuardianUID = 0;
				ServerMessage.instance.SetMatchAttackGuardianInfo(gHGlobal.userInfo.attackGuardianUID, 0);
				break;
			case ListType.RaidDeck1:
			case ListType.RaidDeck2:
			case ListType.RaidDeck3:
			case ListType.RaidDeck4:
			case ListType.RaidDeck5:
			case ListType.RaidDeck6:
			case ListType.RaidDeck7:
			case ListType.RaidDeck8:
				// Same index mapping as ChangeRaideDeck, so RaidDeck3 clears slot 2.
				int raidDeckIndex = GetRaidDeckIndexFromListType(listType);
				RaidGuardianInfo raid = GHGlobal.RaidGuardian;
				RadeGuardianDeck currentDeck = raid.deck[raid.CurrentSelectIndex];

				currentDeck.guardians[raidDeckIndex].eid = 0;
				break;
		}

		MessageClose();
	}

	/// <summary>
	/// Maps RaidDeck1..RaidDeck8 to 0..7; any other type gives 0.
	/// </summary>
	private int GetRaidDeckIndexFromListType(ListType listType)
	{
		int raidIndex = 0;

		switch (listType)
		{
			case ListType.RaidDeck1:
				raidIndex = 0;
				break;
			case ListType.RaidDeck2:
				raidIndex = 1;
				break;
			case ListType.RaidDeck3:
				raidIndex = 2;
				break;
			case ListType.RaidDeck4:
				raidIndex = 3;
				break;
			case ListType.RaidDeck5:
				raidIndex = 4;
				break;
			case ListType.RaidDeck6:
				raidIndex = 5;
				break;
			case ListType.RaidDeck7:
				raidIndex = 6;
				break;
			case ListType.RaidDeck8:
				raidIndex = 7;
				break;
			default:
				break;
		}

		return raidIndex;
	}

	public void MessageShowSortingButton()
	{
		GuardianSortPopup.instance.Init();
	}

	/// <summary>
	/// Each handler below sorts by one key and rebuilds the list with the current focus and mode.
	/// </summary>
	public void MessageLevelSort()
	{
		StartSort(SortType.Level);
	}

	public void MessageGradeSort()
	{
		StartSort(SortType.Grade);
	}

    public void MessageAttackSort()
    {
        StartSort(SortType.Attack);
    }


    public void MessageHpSort()
    {
        StartSort(SortType.Hp);
    }

    /// <summary>
    /// Re-runs the current sort, which also starts a fresh RefreshUI.
    /// </summary>
    public void MessageCurrentSort()
    {
        StartSort(currentSortType);
    }

	public void MessageNameSort()
	{
		StartSort(SortType.Name);
	}

    public void MessageDateSort()
    {
        StartSort(SortType.Date);
    }

    public void MessageLikeSort()
    {
        StartSort(SortType.Like);
    }


    public void MessageElementSort()
    {
        StartSort(SortType.Element);
    }

	/// <summary>
	/// Keeps the focus and mode of the current session.
	/// </summary>
	private void StartSort(SortType sortType)
	{
		StartSort(sortType, initGuardianUID, listType);
	}

	/// <summary>
	/// Sorts sortedGuardianList with the comparer for sortType, updates the sort button label and
	/// starts RefreshUI when the object is active. List.Sort is not stable, so entries that compare
	/// equal may change order between sorts. A type without a comparer, such as None, leaves the
	/// order unchanged and shows the generic label.
	/// </summary>
	private void StartSort(SortType sortType, long guardianUID, ListType listType)
	{
		currentSortType = sortType;

		SelectSlot.Show(false);

        //크루세이더 모드라면 정렬을 레벨로 강제 지정하기 때문에 정렬타입을 저장하지 않는다.
        if (listType != ListType.CrusaderGuardian)
        {
            PlayerPrefs.SetInt("currentSortTypeGuardianList", (int)sortType);
        }

		switch (sortType)
		{
			case SortType.Level:
				Level_Comparer level_Comparer = new Level_Comparer();
				sortedGuardianList.Sort(level_Comparer);
				alignText.text = GetLoc.Get("레벨");
				break;
            
            case SortType.Attack:
                Attack_Comparer attack_Comparer = new Attack_Comparer();
                sortedGuardianList.Sort(attack_Comparer);
                alignText.text = GetLoc.Get("공격력");
                break;
            
            case SortType.Hp:
                Hp_Comparer hp_Comparer = new Hp_Comparer();
                sortedGuardianList.Sort(hp_Comparer);
                alignText.text = GetLoc.Get("체력");
                break;
			
            case SortType.Name:
				Name_Comparer name_Comparer = new Name_Comparer();
				sortedGuardianList.Sort(name_Comparer);
				alignText.text = GetLoc.Get("정렬_종류");
				break;
			
            case SortType.Grade:
				Grade_Comparer grade_Comparer = new Grade_Comparer();
				sortedGuardianList.Sort(grade_Comparer);
				alignText.text = GetLoc.Get("등급");
				break;

			case SortType.Date:
				Date_Comparer date_Comparer = new Date_Comparer();
				sortedGuardianList.Sort(date_Comparer);
				alignText.text = GetLoc.Get("_입수");
				break;

            case SortType.Like:
                Like_Comparer like_Comparer = new Like_Comparer();
                sortedGuardianList.Sort(like_Comparer);
                alignText.text = GetLoc.Get("_좋아요");
                break;

            case SortType.Element:
                Element_Comparer element_Comparer = new Element_Comparer();
                sortedGuardianList.Sort(element_Comparer);
                alignText.text = GetLoc.Get("_Attribute");
                break;

			default:
				alignText.text = GetLoc.Get("_정렬");
				break;
		}

		PopupListCamera.Show(true);

		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(RefreshUI(guardianUID, listType, true));
		}
	}

	internal void ToggleMaterialLikeGuardian()
	{
		guideText.text = GetLoc.Get("_가디언_판매좋아요가디언선택");
	}

	/// <summary>
	/// Adds or removes one compose material. It ignores UID 0 and in-use guardians, and refuses a
	/// new pick once 4 materials are chosen. Before adding, the cost with one more material, (level
	/// + StarGrade) * (count + 1) * UpgradeGold of the initGuardianUID base, is checked against
	/// userInfo.Gold, and the mark is reverted if the cost is too high. After a change,
	/// ComposeSelect is refreshed and Change is enabled only while at least one material is chosen.
	/// </summary>
	internal void ToggleMaterialGuardian(long guardianUID, UISprite isSelectedMark)
	{
		guideText.text = GetLoc.Get("가디언_강화재료선택");

		if (guardianUID == 0)
		{
			return;
		}

		if (IsUsedGuardian(guardianUID))
		{
			return;
		}

		if (GuardianCompose.instance.materialGuardianUIDs.Contains(guardianUID) == false && isSelectedMark.enabled == false && GuardianCompose.instance.materialGuardianUIDs.Count >= 4)
		{
			return;
		}

		// The mark is flipped first, and its new state decides whether this is an add or a remove.
		isSelectedMark.enabled = !isSelectedMark.enabled;

		if (isSelectedMark.enabled == true)
		{
			if (GuardianCompose.instance.materialGuardianUIDs.Contains(guardianUID) == false)
			{
				Client.GuardianInfo initGuardian = GHGlobal.instance.guardianInfoMap.GetByUID(initGuardianUID);
				int composeCost1 = (initGuardian.lev + GlobalData.GetGuardianAttributeByGuardianID(initGuardian.guardianID).StarGrade) * (GuardianCompose.instance.materialGuardianUIDs.Count + 1) * initGuardian.monsterAttribute.UpgradeGold;

				if (composeCost1 > GHGlobal.instance.userInfo.Gold)
				{
					if (GHGlobal.ShowDebugLog)
					{
						Debug.Log("return || lack composeCost");
					}
					// The flip is undone, so the box looks unselected again.
					isSelectedMark.enabled = false;
					return;
				}

				GuardianCompose.instance.materialGuardianUIDs.Add(guardianUID);
			}
		}
		else
		{
			GuardianCompose.instance.materialGuardianUIDs.Remove(guardianUID);
		}

		ComposeSelect.instance.RefreshComposeValueI(originalComposeBaseUID, GuardianCompose.instance.materialGuardianUIDs);
		ComposeSelect.instance.RefreshMeterialGuardianList(originalComposeBaseUID, GuardianCompose.instance.materialGuardianUIDs);
		if (GuardianCompose.instance.materialGuardianUIDs.Count > 0)
		{
			SetBtn(btnChange, true);
		}
		else
		{
			SetBtn(btnChange, false);
		}
	}

	internal void ToggleDeleteLikeGuardian()
	{
		guideText.text = GetLoc.Get("_가디언_판매좋아요가디언선택");
	}

	/// <summary>
	/// Shows the sell hint. For an in-use guardian, it also shows the red in-use warning unless
	/// isFirstClick is still set from the last RefreshUI; the flag is then cleared.
	/// </summary>
	internal void ToggleDeleteNoDeleteGuardian(long guardianUID)
	{
		guideText.text =  GetLoc.Get("가디언_판매가디언선택");

		if (IsUsedGuardian(guardianUID))
		{
			if (!isFirstClick)
				guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_사용중가디언판매불가"));
			isFirstClick = false;
			return;
		}
	}

	/// <summary>
	/// Crusader selection toggle. A selected guardian is removed. Otherwise the pick is refused
	/// when 20 are already chosen (the uncountable marker is shown), when a selected guardian has
	/// the same guardianID, or when SameGuardianCheckForDeck flags the pair. Accepted picks are
	/// stored as new CRUSADE_GUARDIAN entries with 0, 0 and 100, and then the mark, Change button
	/// and count label are updated.
	/// </summary>
	internal void ToggleSelectGuardian(Client.GuardianInfo guardianInfo, UISprite isSelectedMark)
	{
        if (guardianInfo.itemUID == 0)
        {
            return;
        }

        unconutable.SetActive(false);

        if (m_guardianInfos.ContainsKey(guardianInfo.itemUID) == true)
        {
            m_guardianInfos.Remove(guardianInfo.itemUID);
            Debug.Log(string.Format("guardianUIDs size : {0}", m_guardianInfos.Count));
        }
        else
        {
            if (isSelectedMark.enabled == false)
            {
                // The limit check applies only when the box is not already marked.
                if (m_guardianInfos.Count >= 20)
                {
                    unconutable.SetActive(true);
                    
                    return;
                }
            }

            if (guardianInfo.itemUID != 0)
            {
                int compareGuardianID = GHGlobal.instance.guardianInfoMap.GetByUID(guardianInfo.itemUID).guardianID;



                // Each already-selected guardian is compared by guardianID and by group; the first
                // conflict shows the overlap balloon in crusader mode and stops.
                foreach (KeyValuePair<long, CRUSADE_GUARDIAN> kitem in m_guardianInfos)
                {
                    if(compareGuardianID == GHGlobal.instance.guardianInfoMap.GetByUID(kitem.Value.eid).guardianID)
                    {
                        if (MyGuardianList.instance.listType == ListType.CrusaderGuardian)
                        {
                            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_GuardianSetOverLap"), new Vector3(187, -197, 0), 2f,48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
                        }
                        return;
                    }    
                    
                    int somnanceGuardianID = GHGlobal.instance.guardianInfoMap.GetByUID(kitem.Value.eid).guardianID;
                    bool sameGuardianCheck = SameGuardianCheckForDeck(somnanceGuardianID, compareGuardianID);
                    if (sameGuardianCheck)
                    {
                        if (MyGuardianList.instance.listType == ListType.CrusaderGuardian)
                        {
                            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_GuardianSetOverLap"), new Vector3(187, -197, 0),2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
                        }
                        return;
                    }
                }
            }
            
            

            m_guardianInfos.Add(guardianInfo.itemUID, new CRUSADE_GUARDIAN(guardianInfo, 0, 0, 100f));
            Debug.Log(string.Format("guardianUIDs size : {0}", m_guardianInfos.Count));
        }

        // Reached for both add and remove, so the mark and the label always reflect the
        // dictionary.
        isSelectedMark.enabled = !isSelectedMark.enabled;
        SetBtn(btnChange, m_guardianInfos.Count > 0);
        selectCount.text = string.Format("{0} / 20", m_guardianInfos.Count);
    }
    /// <summary>
    /// Returns true when _joinID is in _usedID's group in guardianGroupMap but has a different
    /// StarGrade. The same grade within the group, or no group match, gives false. For example,
    /// group members of 3 and 4 stars conflict, while two 3-star members do not.
    /// </summary>
    private bool SameGuardianCheckForDeck(int _usedID, int _joinID)
    {
        List<int> groupification = GlobalData.instance.guardianGroupMap[_usedID];

        if (groupification.Contains(_joinID))
        {
            GlobalData.GuardianAttribute usedGuardian = GlobalData.GetGuardianAttributeByGuardianID(_usedID);
            GlobalData.GuardianAttribute joinGuardian = GlobalData.GetGuardianAttributeByGuardianID(_joinID);

            if (usedGuardian.StarGrade == joinGuardian.StarGrade)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Offers a guardian inventory extension while maxHaveGuardianCount is below 3000, and
	/// otherwise shows the limit message. The list camera position is saved first so
	/// List2_CameraMove can offset it after the purchase; InitPrefab runs if the camera has not
	/// been looked up yet.
	/// </summary>
	public void MessageExtend()
	{
		if (GuardianSkillInfo.IsInitInstance)
		{
			GuardianSkillInfo.instance.Close();
		}

		if (GHGlobal.instance.userInfo.maxHaveGuardianCount < 3000)
		{
            // listCamera 초기화를 위한 코드
            if (listCamera == null)
            {
                InitPrefab();
            }

            List2Camerapos = listCamera.transform.localPosition;

            // The extension is priced from item 500030 in itemAttributesMap; BuyCallBackFn and
            // InventoryExtendResponse read the same entry.
            GlobalData.NormalItemAttribute extendGuardianItemBox = GlobalData.instance.itemAttributesMap[500030];
			TradingConfirmUI.instance.ExtendInventoryItem(BuyCallBackFn, GetLoc.Get("확장 가격"), extendGuardianItemBox);
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_확장한계"), GetLoc.Get("최대가디언인벤토리초과확장"), Modalable.ModalType.Modal, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// On Yes, checks the extension item's price against the user's currency. Too little opens the
	/// crystal purchase prompt; enough sends the extend request.
	/// </summary>
	private void BuyCallBackFn(ConfirmUI.QueryType queryType)
	{
		switch (queryType)
		{
			case ConfirmUI.QueryType.Yes:
				GlobalData.NormalItemAttribute extendGuardianBox = GlobalData.instance.itemAttributesMap[500030];
				if (GHGlobal.instance.EnoughPrice(extendGuardianBox.CashType, extendGuardianBox.PriceBuy) == false)
				{
					ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn, GetLoc.Get("_크리스탈구매"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
				}
				else
				{
					ServerMessage.instance.ExtendInventory(Server.InventoryType.GuardianInventory, Definition.Protocol.CGNETMESSAGE_RESULT_EXTEND_INVENTORY, InventoryExtendResponse);
				}

				break;

			case ConfirmUI.QueryType.No:
				break;
		}
	}

	/// <summary>
	/// Handles the extend reply. An error result shows its message and stops, and a reply for
	/// another inventory type is logged and ignored. Otherwise the new size becomes
	/// maxHaveGuardianCount, EndExtend is set so the refresh scrolls, the list is rebuilt without
	/// auto-click while active, the price is deducted locally and a completion message is shown.
	/// </summary>
	private void InventoryExtendResponse(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY result = new Server.MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY(byteData);

		InventoryType inventoryType = (InventoryType)result.nInventoryType;
		int resultValue = result.nResult;

		if (ErrorDefinition.ShowErrorConfirmMessage(resultValue, null) == true)
		{
			return;
		}

		int extendedInventorySize = result.nInvenSize;

		switch (inventoryType)
		{
			case InventoryType.GuardianInventory:
				break;

			default:

				Debug.LogWarning(string.Format("{0}:{1}", inventoryType, extendedInventorySize));
				return;
		}

		GHGlobal.instance.userInfo.maxHaveGuardianCount = extendedInventorySize;

		EndExtend = true;

		// Uses activeSelf rather than activeInHierarchy, unlike the other refresh calls.
		if (gameObject.activeSelf)
		{
			StartCoroutine(RefreshUI(initGuardianUID, listType, false));
		}

		GlobalData.NormalItemAttribute extendGuardianItemBox = GlobalData.instance.itemAttributesMap[500030];
		
		if (ErrorDefinition.ShowErrorConfirmMessage(resultValue, null) == false)
		{
			GHGlobal.instance.SpendMoney(extendGuardianItemBox.CashType, extendGuardianItemBox.PriceBuy);
		}

        ConfirmUI.ShowOnlyConfirm(ExtendedConfirmCB, GetLoc.Get("_확장완료"), GetLoc.Get("가디언보관함확장됨"), Modalable.ModalType.Modal, string.Empty, string.Empty);

        if (scrollPosition != null)
        {
            scrollPosition.InitCameraPos();
        }
	}

    /// <summary>
    /// Callback for the completion dialog; nothing needs doing on close.
    /// </summary>
    public void ExtendedConfirmCB(ConfirmUI.QueryType quaryType)
    {
    }


    /// <summary>
    /// Records the box last selected. SetLikeIcon and the Rune, AwakeningReady and ExtraGrowth
    /// handlers act on it, so it must be set before they run.
    /// </summary>
    public void SetSelectGuardianBox(GuardianBox selectGuardianBox)
    {
        this.selectGuardianBox = selectGuardianBox;
    }

    /// <summary>
    /// Updates both the icon and the flag on the selected box.
    /// </summary>
    public void SetLikeIcon(bool isLike)
    {
        selectGuardianBox.SetLikeIcon(isLike);
        selectGuardianBox.isLikeGuardian = isLike;
    }

    /// <summary>
    /// Each of these handlers sets listType to a value that MessageClose and OnDisable treat as a
    /// plain close, closes the list, then opens the target screen for the selected guardian.
    /// </summary>
    private void MessageRune()
    {
        listType = ListType.Rune;
        MessageClose();
        // Started on GHGlobal because this object has just been deactivated and can no longer run
        // coroutines.
        GHGlobal.instance.StartCoroutine(RuneInventory.instance.Init(selectGuardianBox.guardianInfo));
    }
    private void MessageAwakeningReady()
    {
        listType = ListType.AwakeningReady;
        MessageClose();
        AwakeningReady.instance.Init(selectGuardianBox.guardianInfo);
    }
    private void MessageExtraGrowth()
    {
        listType = ListType.None;
        MessageClose();
        GuardianExtraGrowth.instance.Init(GuardianExtraGrowth.ExtraGrowthType.Exceed, selectGuardianBox.guardianInfo.itemUID);
    }
	private void MessageSetAttacker()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageSetAttacker: " + myGuardianInfoUI.guardianUID);
        }

        listType = ListType.None;
        MessageClose();
        GuardianAttacker.instance.Init(myGuardianInfoUI.guardianUID);

    }
	/// <summary>
	/// Shortcut from the filter bar to MessageExtend.
	/// </summary>
	private void MessageGuardianListExtend()
    {
        MessageExtend();
    }

    /// <summary>
    /// Flips the guardian filter and saves it. It is refused while the Enchant filter is off, so
    /// both kinds cannot be hidden at once. During a compose the refresh keeps the base focused;
    /// otherwise it passes 0, and it never auto-clicks.
    /// </summary>
    private void MessageOnOffGlistGuardian()
    {
        if (isGListZombie == 0)
        {
            return;
        }

        if (isGListGuardian == 1)
        {
            isGListGuardian = 0;
            PlayerPrefs.SetInt("GListGuardian", 0);
        }
        else if(isGListGuardian == 0)
        {
            isGListGuardian = 1;
            PlayerPrefs.SetInt("GListGuardian", 1);
        }

        if (gameObject.activeInHierarchy)
        {
            if (isComposeExecute)
            {
                StartCoroutine(RefreshUI(initGuardianUID, listType, false));
            }
            else
            {
                StartCoroutine(RefreshUI(0, listType, false));
            }
        }
    }

    /// <summary>
    /// Mirror of MessageOnOffGlistGuardian for the Enchant filter, refused while the guardian
    /// filter is off.
    /// </summary>
    private void MessageOnOffGlistZombie()
    {
        if (isGListGuardian == 0)
        {
            return;
        }

        if (isGListZombie == 1)
        {
            isGListZombie = 0;
            PlayerPrefs.SetInt("GListZome", 0);
        }
        else if (isGListZombie == 0)
        {
            isGListZombie = 1;
            PlayerPrefs.SetInt("GListZome", 1);
        }

        if (gameObject.activeInHierarchy)
        {
            if (isComposeExecute)
            {
                StartCoroutine(RefreshUI(initGuardianUID, listType, false));
            }
            else
            {
                StartCoroutine(RefreshUI(0, listType, false));
            }
        }
    }

    /// <summary>
    /// Turns both filters back on, in PlayerPrefs and in memory.
    /// </summary>
    public void InitGlistFilter()
    {
        PlayerPrefs.SetInt("GListZome", 1);
        PlayerPrefs.SetInt("GListGuardian", 1);
        isGListGuardian = 1;
        isGListZombie = 1;
    }

    #region Custom Comparer

    public class Population_Comparer : IComparer<Client.GuardianInfo>
	{
		public Population_Comparer()
		{
		}

		/// <summary>
		/// Orders by StarGrade from guardianCollectRateAttributeMap, highest first; equal grades
		/// compare as 0.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{
			int guardianStarGrade1 = GlobalData.instance.guardianCollectRateAttributeMap[param1.guardianID].StarGrade;
			int guardianStarGrade2 = GlobalData.instance.guardianCollectRateAttributeMap[param2.guardianID].StarGrade;
			if (guardianStarGrade1 == guardianStarGrade2)
			{
				return 0;
			}
			else if (guardianStarGrade1 > guardianStarGrade2)
			{
				return -1;
			}
			return 1;
		}
	}

	public class Defence_Comparer : IComparer<Client.GuardianInfo>
	{
		public Defence_Comparer()
		{
		}

		/// <summary>
		/// Orders by attack damage from MonsterFSM.SetAttackDamege at each guardian's level,
		/// highest first. Both levels must exist in guardianLevelAttributesMap.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{

			GlobalData.GuardianLevelAttribute guardianLevelInfo1 = GlobalData.instance.guardianLevelAttributesMap[param1.lev];

			GlobalData.GuardianLevelAttribute guardianLevelInfo2 = GlobalData.instance.guardianLevelAttributesMap[param2.lev];

			float damage1 = MonsterFSM.SetAttackDamege(param1.monsterAttribute, guardianLevelInfo1);
			float damage2 = MonsterFSM.SetAttackDamege(param2.monsterAttribute, guardianLevelInfo2);

			if (damage1 == damage2)
			{
				return 0;
			}
			else if (damage1 > damage2)
			{
				return -1;
			}
			return 1;
		}
	}

    public class Attack_Comparer : IComparer<Client.GuardianInfo>
    {
        public Attack_Comparer()
        {
        }

        /// <summary>
        /// Orders by attack damage from MonsterFSM.SetAttackDamege at each guardian's level,
        /// highest first; used by MessageAttackSort.
        /// </summary>
        public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
        {
            GlobalData.GuardianLevelAttribute guardianLevelInfo1 = GlobalData.instance.guardianLevelAttributesMap[param1.lev];
            GlobalData.GuardianLevelAttribute guardianLevelInfo2 = GlobalData.instance.guardianLevelAttributesMap[param2.lev];

            float damage1 = MonsterFSM.SetAttackDamege(param1.monsterAttribute, guardianLevelInfo1);
            float damage2 = MonsterFSM.SetAttackDamege(param2.monsterAttribute, guardianLevelInfo2);

            if (damage1 == damage2)
            {
                return 0;
            }
            else if (damage1 > damage2)
            {
                return -1;
            }
            return 1;
        }
    }

    public class Level_Comparer : IComparer<Client.GuardianInfo>
	{
		public Level_Comparer()
		{
		}

		/// <summary>
		/// Orders by level, highest first, then by skill level, highest first. Enchant and
		/// Evolution kinds count as level 0, so they sort after every guardian above level 0 and
		/// are ordered among themselves by skill level.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{
			float lv1value = param1.lev;
			float lv2value = param2.lev;

			float skill1 = param1.skillLev;
			float skill2 = param2.skillLev;


			if (param1.monsterAttribute.MonsterKind == MonsterType.Enchant || param1.monsterAttribute.MonsterKind == MonsterType.Evolution)
			{
				lv1value = 0;
			}

			if (param2.monsterAttribute.MonsterKind == MonsterType.Enchant || param2.monsterAttribute.MonsterKind == MonsterType.Evolution)
			{
				lv2value = 0;
			}

			if (lv1value == lv2value)
			{
				if (skill1 == skill2)
				{
					return 0;
				}
				else if (skill1 > skill2)
				{
					return -1;
				}
				return 1;
			}
			else if (lv1value > lv2value)
			{
				return -1;
			}

			return 1;
		}
	}

	public class Grade_Comparer : IComparer<Client.GuardianInfo>
	{
		public Grade_Comparer()
		{
		}

		/// <summary>
		/// Orders by StarGrade, highest first, then by guardianID, highest first, so guardians of
		/// the same kind and grade sit together.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{
			GlobalData.GuardianAttribute guardianAttribute1 = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
			GlobalData.GuardianAttribute guardianAttribute2 = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

			float guardian1 = guardianAttribute1.StarGrade;
			float guardian2 = guardianAttribute2.StarGrade;
			float guardianID1 = param1.guardianID;
			float guardianID2 = param2.guardianID;
			
            if (guardian1 == guardian2)
			{
                if (guardianID1 == guardianID2)
                {
                    return 0;
                }
                else if(guardianID1 > guardianID2)
                {
                    return -1;
                }
                    return 1;
                
            }
			else if (guardian1 > guardian2)
			{
				return -1;
			}
			return 1;
		}
	}

	public class Hp_Comparer : IComparer<Client.GuardianInfo>
	{
		public Hp_Comparer()
		{
		}

		/// <summary>
		/// Orders by max HP from MonsterFSM.SetHelperGuardianMaxHp at each level, highest first.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{
			GlobalData.GuardianLevelAttribute guardianLevelInfo1 = GlobalData.instance.guardianLevelAttributesMap[param1.lev];

			GlobalData.GuardianLevelAttribute guardianLevelInfo2 = GlobalData.instance.guardianLevelAttributesMap[param2.lev];


			float hp1 = MonsterFSM.SetHelperGuardianMaxHp(param1.monsterAttribute, guardianLevelInfo1);
			float hp2 = MonsterFSM.SetHelperGuardianMaxHp(param2.monsterAttribute, guardianLevelInfo2);

			if (hp1 == hp2)
			{
				return 0;
			}
			else if (hp1 > hp2)
			{
				return -1;
			}
			return 1;
		}
	}

	public class Name_Comparer : IComparer<Client.GuardianInfo>
	{
		public Name_Comparer()
		{
		}

		/// <summary>
		/// Orders by localized name in ascending order using string.CompareTo, which is
		/// culture-sensitive.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{
			return GetLoc.Get(param1.monsterAttribute.Name).CompareTo(GetLoc.Get(param2.monsterAttribute.Name));
		}
	}

    public class Date_Comparer : IComparer<Client.GuardianInfo>
    {
        public Date_Comparer()
        {
        }

        /// <summary>
        /// Orders by itemUID, highest first; the UIDs are compared as float.
        /// </summary>
        public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
        {
            float guardian1value = param1.itemUID;
            float guardian2value = param2.itemUID;

            if (guardian1value == guardian2value)
            {
                return 0;
            }
            else if (guardian1value > guardian2value)
            {
                return -1;
            }
            return 1;
        }
    }

    public class Like_Comparer : IComparer<Client.GuardianInfo>
    {
        public Like_Comparer()
        {
        }

        /// <summary>
        /// Puts guardians in likeGuardianList first, then orders by level, highest first.
        /// </summary>
        public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
        {
            float guardian1value = GHGlobal.instance.likeGuardianList.Contains(param1.itemUID) ? 1 : 0;
            float guardian2value = GHGlobal.instance.likeGuardianList.Contains(param2.itemUID) ? 1 : 0;

            if (guardian1value == guardian2value)
            {
                float lv1value = param1.lev;
                float lv2value = param2.lev;

                if (lv1value == lv2value)
                {
                    return 0;
                }
                else if (lv1value > lv2value)
                {
                    return -1;
                }
                return 1;
            }
            else if (guardian1value > guardian2value)
            {
                return -1;
            }
            return 1;
        }
    }

    public class Element_Comparer : IComparer<Client.GuardianInfo>
    {
        public Element_Comparer()
        {
        }

        /// <summary>
        /// Orders by element value, ascending, with Enchant and Evolution kinds given element 6.
        /// Ties go by StarGrade, then level, then skill level, each highest first.
        /// </summary>
        public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
        {
            Attackable.MonsterElement guardian1value = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID).AttributeType;
            Attackable.MonsterElement guardian2value = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID).AttributeType;

            GlobalData.GuardianAttribute guardianAttribute1 = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
            GlobalData.GuardianAttribute guardianAttribute2 = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

            float guardian1 = guardianAttribute1.StarGrade;
            float guardian2 = guardianAttribute2.StarGrade;

            float skill1 = param1.skillLev;
            float skill2 = param2.skillLev;

            float lv1value = param1.lev;
            float lv2value = param2.lev;

            int temp1 = (int)guardian1value;
            int temp2 = (int)guardian2value;

            if (param1.monsterAttribute.MonsterKind == MonsterType.Enchant || param1.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                temp1 = 6;
            }

            if (param2.monsterAttribute.MonsterKind == MonsterType.Enchant || param2.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                temp2 = 6;
            }

            if (temp1 == temp2)
            {
                if (guardian1 == guardian2)
                {
                    if (lv1value == lv2value)
                    {
                        if (skill1 == skill2)
                        {
                            return 0;
                        }
                        else if (skill1 < skill2)
                        {
                            return 1;
                        }
                        return -1;
                    }
                    else if (lv1value < lv2value)
                    {
                        return 1;
                    }
                    return -1;
                }
                else if (guardian1 > guardian2)
                {
                    return -1;
                }
                return 1;
            }
            else if (temp1 < temp2)
            {
                return -1;
            }
            else if (temp1 == 0)
            {
                return -1;
            }
            return 1;
        }
    }

    public class SkillLevel_Comparer : IComparer<Client.GuardianInfo>
	{
		public SkillLevel_Comparer()
		{
		}

		/// <summary>
		/// Orders by StarGrade, then by skill level, both highest first.
		/// </summary>
		public int Compare(Client.GuardianInfo param1, Client.GuardianInfo param2)
		{
			GlobalData.GuardianAttribute guardianAttribute1 = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
			GlobalData.GuardianAttribute guardianAttribute2 = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

			float guardian1 = guardianAttribute1.StarGrade;
			float guardian2 = guardianAttribute2.StarGrade;

			float skill1 = param1.skillLev;
			float skill2 = param2.skillLev;

			if (guardian1 == guardian2)
			{
				if (skill1 == skill2)
				{
					return 0;
				}
				else if (skill1 < skill2)
				{
					return 1;
				}
				return -1;
			}
			else if (guardian1 > guardian2)
			{
				return -1;
			}

			return 1;
		}
	}

	#endregion
}
