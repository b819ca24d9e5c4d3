/*
 * Shows the player's unequipped gems for one tab, weapon or armor, as a grid of boxes. The same
 * window serves browsing, a compose mode and a craft mode. In compose mode the player picks five
 * gems of one grade to send to the server for an upgrade. Craft mode opens when an item's slot
 * data was supplied before Init. The tab loaders fill itemGemList. StartSort orders it, and the
 * ItemCreateBox coroutine turns it into clones of a template box under itemListParent, tracked in
 * the static itemBoxs list. Compose picks live in selectedGemItems and are mirrored into the five
 * materialGemIcons slots. Init must run while the object is active, after any SetSelectedSlotData
 * call, because only Init resolves the scene parts that every later refresh needs. MessageClose
 * undoes the camera, selection and list state before hiding the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GemInventoryUI : GHSingleton<GemInventoryUI, GemInventoryUIAttribute>
{
    /// <summary>
    /// Current tab. SetSelectedSlotData sets it from an item's type, and every TapRefreshUI call
    /// overwrites it; it decides which loader fills itemGemList.
    /// </summary>
    public eInvenTapType InvenTapType;
    /// <summary>
    /// Current mode. Init sets Default or GemCraftMode, MessageSumGem and MessageBack switch
    /// between compose and Default, and the mode chooses which buttons show and how each box is
    /// flagged.
    /// </summary>
    public eGemInvenMode InvenMode;
    public enum eInvenTapType
	{
        WEAPON,
        ARMOR,
	}

    public enum eGemInvenMode
    {
        Default,
        GemComposeMode,
        GemCraftMode,
        ViewMode,
    }

    /// <summary>
    /// Last chosen sort order. It is reapplied whenever a tab reloads the list, and before any
    /// choice it holds GradeHigh, the enum's zero value.
    /// </summary>
    private SortType sortType;
    public enum SortType
	{
        GradeHigh, GradeLow, Obtain, Attribute,
	}

    private Transform menuMainItemListUI2;
    private Transform menuContentsUI2;

    private ScrollPosition scrollPosition;
    private UIScrollBar InvenScrollBar;
    private GameObject m_ItemBox;
    private GameObject m_BlankBox;
    private GameObject m_LockBox;
    private UIDraggableCamera uIDraggableCamera;
    /// <summary>
    /// Saved by SettingPrefabs before TapRefreshUI points the shared drag camera at this window's
    /// list, so MessageClose can hand the camera back its own bounds root.
    /// </summary>
    private Transform originRootForBounds;
    private UIDragCamera uIDragCamera;
    private UIViewport uIViewport;
    private Transform topLeft;
    private Transform bottomRight;
    private Transform cameraInitPosTr;
    private UIAnchor m_ItemBoxUIAnchor;
    private Transform itemListParent;
    private GameObject itemListDot;
    /// <summary>
    /// Static, so it is shared by every instance. OnDestroy releases it and sets it to null,
    /// SettingPrefabs recreates it when null, and DestroyItemBox skips the work when it is null.
    /// </summary>
    private static BetterList<GameObject> itemBoxs = new BetterList<GameObject>();

    private UILabel m_InventoryCnt;
    private UILabel m_lblWeapon;
    private UILabel m_lblArmor;
    private UISprite m_BtnWeaponGem;
    private UISprite m_BtnArmorGem;

    private GameObject m_composeMode;
    private GameObject m_IconGold;
    private GameObject m_InventorySpace;
    private GameObject m_btnUpgradeGroup;
    private GameObject m_btnSumGem;
    private BoxCollider m_btnUpgradeGem;
    private UISprite m_btnUpgradeGemBG;
    private UISprite m_btnUpgradeIcon;
    private TextMesh m_btnUpgradeText;
    private UILabel m_lblGoldMount;

    private TextMesh m_AlignText;

    /// <summary>
    /// The single highlighted box used for info or equip selection. It is separate from
    /// selectedGemItems, which holds the compose materials.
    /// </summary>
    private GemItemBox selectedGem;

    /// <summary>
    /// Filtered and sorted gems for the current tab. A gem's index is its grid cell, and outside
    /// compose mode an index at or beyond maxHaveGemCount also switches on a box flag.
    /// </summary>
    private List<Client.GemInventorySlotData> itemGemList = new List<Client.GemInventorySlotData>();

    /// <summary>
    /// Compose materials, at most five and all of one grade, kept in pick order; entry i is drawn
    /// in materialGemIcons[i].
    /// </summary>
    List<Client.GemInventorySlotData> selectedGemItems = new List<Client.GemInventorySlotData>();

    UITexture[] materialGemIcons = new UITexture[5];
    /// <summary>
    /// Becomes true once SettingPrefabs has resolved the scene parts. Until then TapRefreshUI does
    /// nothing, and later SettingPrefabs calls return at once.
    /// </summary>
    bool IsSettingPrefabs = false;

    /// <summary>
    /// Pushes a closer record keyed by this object's instance ID, so the shared close stack can
    /// call MessageClose; MessageClose removes the record under the same ID.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    public void Hide()
    {
        MessageClose();
    }

    /// <summary>
    /// MessageClose itself calls SetActive(false), which runs this handler at once; by then
    /// activeSelf is already false, so MessageClose's guard stops a second pass.
    /// </summary>
    void OnDisable()
    {
        MessageClose();
    }

    /// <summary>
    /// Releases the shared box list and clears the singleton reference, but only when that
    /// reference points at this object.
    /// </summary>
    void OnDestroy()
    {
        if (itemBoxs != null)
        {
            itemBoxs.Release();
            itemBoxs = null;
        }

        if (m_instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Looks up every scene part once by path. GameObject.Find returns null when a name is missing,
    /// so MenuMainItemListUI2 and MenuContentsUI2 must exist before Init runs.
    /// </summary>
    void SettingPrefabs()
    {
        if (IsSettingPrefabs)
            return;

        if (itemBoxs == null)
        {
            itemBoxs = new BetterList<GameObject>();
        }

        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        uIDraggableCamera = menuMainItemListUI2.FindChild("Camera").GetComponent<UIDraggableCamera>();
        // Must be captured before TapRefreshUI overwrites rootForBounds; MessageClose restores
        // this value.
        originRootForBounds = uIDraggableCamera.rootForBounds;
        uIDragCamera = transform.Find("Inventory/Inventory/ItemListBG").GetComponent<UIDragCamera>();
        // Links dragging on the list background to the list camera, so a drag anywhere on the
        // panel scrolls the grid.
        uIDragCamera.draggableCamera = uIDraggableCamera;
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
        topLeft = menuContentsUI2.FindChild("Camera/GemAreaInventory/TopLeft").transform;
        bottomRight = menuContentsUI2.FindChild("Camera/GemAreaInventory/BottomRight").transform;
        cameraInitPosTr = menuContentsUI2.FindChild("Camera/GemAreaInventory/CameraInitPos").transform;
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GemItemBox").gameObject;
        m_BlankBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/BlankItemBox").gameObject;
        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GemListInventory").transform;
        itemListDot = itemListParent.FindChild("Dot").gameObject;
        m_LockBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LockItemBox").gameObject;
        m_InventoryCnt = transform.FindChild("Inventory/InventorySpace/lblInventoryCnt").GetComponent<UILabel>();

        m_BtnWeaponGem = transform.FindChild("Inventory/ItemTpyeTap/Weapon/BtnWeaponGem").GetComponent<UISprite>();
        m_BtnArmorGem = transform.FindChild("Inventory/ItemTpyeTap/Armor/BtnArmorGem").GetComponent<UISprite>();
        m_lblWeapon = transform.FindChild("Inventory/ItemTpyeTap/Weapon/lblWeapon").GetComponent<UILabel>();
        m_lblArmor = transform.FindChild("Inventory/ItemTpyeTap/Armor/lblArmor").GetComponent<UILabel>();
        m_InventorySpace = transform.FindChild("Inventory/InventorySpace").gameObject;
        m_btnUpgradeGroup = transform.FindChild("ComposeMode/Slot/BtnGroup").gameObject;
        m_btnSumGem = transform.FindChild("BtnSumGem").gameObject;
        m_btnUpgradeGem = transform.FindChild("ComposeMode/Slot/BtnGroup/BtnUpgradeGem").GetComponent<BoxCollider>();
        m_btnUpgradeGemBG = transform.FindChild("ComposeMode/Slot/BtnGroup/BtnUpgradeGem/Background").GetComponent<UISlicedSprite>();
        m_btnUpgradeIcon = transform.FindChild("ComposeMode/Slot/BtnGroup/BtnUpgradeGem/Icon").GetComponent<UISprite>();
        m_btnUpgradeText = transform.FindChild("ComposeMode/Slot/BtnGroup/BtnUpgradeGem/Text_Upgrade").GetComponent<TextMesh>();

        m_lblGoldMount = transform.FindChild("ComposeMode/Slot/lblGoldMount").GetComponent<UILabel>();
        m_IconGold = transform.FindChild("ComposeMode/Slot/Icon_Gold").gameObject;

        // Finds the slots Gem1 to Gem5 and hides them until a material is picked.
        for (int i = 0; i < 5; i++)
        {
            materialGemIcons[i] = transform.FindChild(string.Format("ComposeMode/Slot/Gem{0}", (i + 1))).GetComponent<UITexture>();
            materialGemIcons[i].enabled = false;
        }
        m_composeMode = transform.FindChild("ComposeMode").gameObject;

        m_AlignText = transform.FindChild("Inventory/BtnAlign/AlignText").GetComponent<TextMesh>();
        scrollPosition = transform.FindChild("Inventory/ScrollBar").GetComponent<ScrollPosition>();
        InvenScrollBar = transform.FindChild("Inventory/ScrollBar").GetComponent<UIScrollBar>();

        IsSettingPrefabs = true;
    }

    Client.InventorySlotData inventorySlotData;

    /// <summary>
    /// Must be called before Init for craft mode to take effect. Only ARMOR and WEAPON items change
    /// the tab; any other item type keeps the previous tab but still counts as craft data.
    /// </summary>
    public void SetSelectedSlotData(Client.InventorySlotData _inventorySlotData)
    {
        inventorySlotData = _inventorySlotData;
        if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.ARMOR)
        {
            InvenTapType = eInvenTapType.ARMOR;

        }
        else if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.WEAPON)
        {
            InvenTapType = eInvenTapType.WEAPON;
        }
    }

    /// <summary>
    /// Order matters here. The parts are resolved first, the mode is chosen next (craft when slot
    /// data is present, Default otherwise), and only then is the grid built through TapRefreshUI.
    /// </summary>
    public void Init()
    {
        StagePropertie.RegisteUnload(this, false, null);

        SettingPrefabs();
        GemInfoBox.Show(true);
        MenuMainCastle.instance.currentUI = MenuMainCastle.UIType.GemInventory;

        InvenMode = eGemInvenMode.Default;
        if (inventorySlotData != null)
        {
            InvenMode = eGemInvenMode.GemCraftMode;
        }

        TapRefreshUI(InvenTapType, InvenMode);
    }

    public void TapRefreshUI(eInvenTapType TapType, eGemInvenMode ModeType)
    {
        // Refreshing is skipped while hidden or before Init found the parts (a craft started from
        // the item inventory creates the window first). Init must be called after the object is
        // active, or nothing is built.
        if (!gameObject.activeInHierarchy || !IsSettingPrefabs)
            return;

        // Stores the requested tab and mode, then resets the view. The viewport and anchor are
        // pointed at the camera that encloses this window.
        InvenTapType = TapType;
        InvenMode = ModeType;
        itemListDot.SetActive(true);
        PopupListCamera.Show(true);

        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Turns off the spring motion left over from an earlier drag, so it cannot pull the camera
        // away from the start position set just below.
        SpringPosition springPosition = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if (springPosition != null)
        {
            springPosition.enabled = false;
        }

        // A zero x scale keeps horizontal drags from moving the camera, so the list scrolls only
        // vertically.
        uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

        // Makes the drag limits follow this window's boxes; MessageClose puts the saved root back.
        uIDraggableCamera.rootForBounds = itemListParent;

        GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
        SelectSlot.Show(false);

        // The item, blank and lock boxes are templates. They stay hidden, and ItemCreateBox
        // activates each clone on its own.
        m_ItemBox.SetActive(false);
        m_BlankBox.SetActive(false);
        m_LockBox.SetActive(false);
        m_InventorySpace.SetActive(false);
        m_btnUpgradeGroup.SetActive(false);
        m_IconGold.SetActive(false);
        m_lblGoldMount.text = string.Empty;
        m_composeMode.SetActive(false);

        m_btnSumGem.SetActive(false);
        InvenScrollBar.gameObject.SetActive(true);

        // Stops any running build before the selection is cleared, so a half-built grid cannot
        // keep going with stale selection data.
        StopCoroutine("ItemCreateBox");
        selectedGemItems.Clear();
        // Craft mode hands the item to GemCraftUI and hides the compose controls. Compose mode
        // shows the material panel with empty icons and a disabled upgrade button. Default shows
        // the panel with only the compose entry button.
        if (ModeType == eGemInvenMode.GemCraftMode)
        {
            if (inventorySlotData != null)
            {
                GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.Init(inventorySlotData);
                m_composeMode.SetActive(false);
                m_btnUpgradeGroup.SetActive(false);
                m_btnSumGem.SetActive(false);
                MessageCanUpgrade(false);
            }
        }
        else if (ModeType == eGemInvenMode.GemComposeMode)
        {
            m_composeMode.SetActive(true);
            m_btnUpgradeGroup.SetActive(true);
            m_btnSumGem.SetActive(false);
            MessageCanUpgrade(false);
            for (int i = 0; i < 5; i++)
            {
                materialGemIcons[i].mainTexture = TG.GetIcon("Icon_EmptyGem");
                materialGemIcons[i].shader = StagePropertie.AlphaTest;
            }
        }
        else
        {
            m_composeMode.SetActive(true);
            m_btnUpgradeGroup.SetActive(false);
            m_btnSumGem.SetActive(true);
        }

        // Each loader ends in StartSort, which already starts ItemCreateBox. StopAllCoroutines
        // cancels that run and the build is started again, so exactly one build runs after a
        // refresh.
        switch (InvenTapType)
        {
            case eInvenTapType.WEAPON:
                TypeWeapon_Add_Sort();
                StopAllCoroutines();
                StartCoroutine("ItemCreateBox");
                break;
            case eInvenTapType.ARMOR:
                TypeArmor_Show();
                StopAllCoroutines();
                StartCoroutine("ItemCreateBox");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Number of columns in the grid, and also how many boxes are made between the frame yields in
    /// ItemCreateBox.
    /// </summary>
    private readonly int limitIndex = 5;

    /// <summary>
    /// Rebuilds the grid from itemGemList. It refreshes the space label, destroys the old clones,
    /// and clones one box per gem, marking gems that are compose picks or flagged new. It then
    /// sizes the scrollbar to the finished height.
    /// </summary>
    private IEnumerator ItemCreateBox()
    {
        m_InventorySpace.SetActive(true);
        yield return null;

        // The count leaves out equipped gems. For example, 40 gems with 3 set into items show 37
        // against maxHaveGemCount. equipedGems comes from the last tab load.
        int currentCnt = GHGlobal.inventoryGemUIDMap.Count - equipedGems.Count;

        m_InventoryCnt.text = string.Format("{0} ({1} / {2})", GetLoc.Get("공간"), currentCnt, GHGlobal.instance.userInfo.maxHaveGemCount);

        DestroyItemBox();

        int lastIndex = 0;
        int lastLine = 0;

        bool isScroll = true;
        for (int i = 0; i < itemGemList.Count; i++)
        {
            GameObject obj = null;
            obj = (GameObject)TG.Instantiate(m_ItemBox);

            var itemBox = obj.GetComponent<GemItemBox>();

            bool isSelectForCompose = false;

            // Matching by itemUID keeps a gem's compose mark after a rebuild, for example after
            // sorting while in compose mode.
            if (selectedGemItems != null && selectedGemItems.Count > 0)
            {
                for (int j = 0; j < selectedGemItems.Count; j++)
                {
                    if (selectedGemItems[j].itemUID == itemGemList[i].itemUID)
                    {
                        isSelectForCompose = true;
                        break;
                    }
                }
            }
            // The fourth init argument is true in compose mode for gems above grade 3. In other
            // modes it is true for index positions past the capacity: with maxHaveGemCount 30 and
            // 32 gems, indexes 30 and 31 get it.
            if (InvenMode == eGemInvenMode.GemComposeMode)
            {
                if (itemGemList[i].attribute.GemGrade > 3)
                {
                    itemBox.init(InvenTapType, itemGemList[i], isScroll, true, isSelectForCompose);
                }
                else
                {
                    itemBox.init(InvenTapType, itemGemList[i], isScroll, false, isSelectForCompose);
                }
            }
            else
            {
                //초과된 인벤에 있는 보석을 잠금 처리한다
                if (i >= GHGlobal.instance.userInfo.maxHaveGemCount)
                {
                    itemBox.init(InvenTapType, itemGemList[i], isScroll, true, isSelectForCompose);
                }
                else
                {
                    itemBox.init(InvenTapType, itemGemList[i], isScroll, false, isSelectForCompose);
                }
            }

            //newGem Check
            if (GHGlobal.instance.newGemAlarm.Contains(itemGemList[i].itemUID))
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
                GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
                newIcon.transform.parent = itemBox.transform;
                NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
                newIcon.layer = newIcon.transform.parent.gameObject.layer;
                newIcon.transform.localPosition = new Vector3(15, 30, -45);

                UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
                sprite.depth = 19;
                sprite.MakePixelPerfect();
                itemBox.newIcon = newIcon;
            }

            // Yields one frame on indexes 0, 5, 10 and so on, spreading the work out: 23 gems give
            // five yields. Each clone already exists before it is added to itemBoxs.
            if (i % limitIndex == 0)
            {
                yield return null;
            }

            itemBoxs.Add(obj);

            obj.SetActive(true);
            // Column is i % 5 and row is i / 5. For example, i = 7 gives column 2 and row 1, so
            // the box lands at (255, -150).
            lastIndex = i % limitIndex;
            lastLine = i / limitIndex;
            obj.transform.parent = itemListParent;

            obj.transform.localPosition = new Vector3(100 * lastIndex + 55, -100*lastLine - 50, 0);
            obj.transform.localScale = Vector3.one;
        }

        // lastLine is the last row's index, so one row gives height 0 and 12 gems (rows 0 to 2)
        // give 200. An empty list also gives 0.
        float itemListHeight = 100 * lastLine;

        scrollPosition.SetScrollbarSize(itemListHeight, InvenScrollBar, topLeft, bottomRight, false);
        scrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);
        InvenScrollBar.alpha = !isScroll ? 0 : 1;
    }

    /// <summary>
    /// Holds the gem entries set into any of the three gem slots of every inventory item. Both tab
    /// loaders compare against it, and ItemCreateBox uses its count.
    /// </summary>
    List<Client.GemInventorySlotData> equipedGems = new List<Client.GemInventorySlotData>();
    void GetEquipedGem()
    {
        equipedGems.Clear();
        foreach (Client.InventorySlotData slotData in GHGlobal.inventoryItemUIDMap.Values)
        {
            // An id of 0 means the slot is empty. Every nonzero id must be a key in
            // inventoryGemUIDMap for the lookup to succeed.
            if (slotData.eidGemLeftStyle > 0)
            {
                equipedGems.Add(GHGlobal.inventoryGemUIDMap[slotData.eidGemLeftStyle]);
            }

            if (slotData.eidGemMidStyle > 0)
            {
                equipedGems.Add(GHGlobal.inventoryGemUIDMap[slotData.eidGemMidStyle]);
            }

            if (slotData.eidGemRightStyle > 0)
            {
                equipedGems.Add(GHGlobal.inventoryGemUIDMap[slotData.eidGemRightStyle]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the weapon tab list from every gem whose PartsType differs from ARMOR's value (1)
    /// and which is not set into an item. Parts types other than 0 and 1 therefore show on both
    /// tabs. It sorts with the remembered order and styles the tab buttons.
    /// </summary>
    void TypeWeapon_Add_Sort()
    {
        itemGemList.Clear();

        DestroyItemBox();

        GetEquipedGem();

        foreach (Client.GemInventorySlotData slotData in GHGlobal.inventoryGemUIDMap.Values)
        {
            // Logs the id, when debug logging is on, for a gem that has no entry in
            // gemAttributesMap; the next lookup uses the indexer.
            if (!GlobalData.instance.gemAttributesMap.ContainsKey(slotData.id) && GHGlobal.ShowDebugLog)
            {
                Debug.Log(slotData.id);
            }

            slotData.attribute = GHGlobal.inventoryGemUIDMap[slotData.itemUID].attribute;
            if (GlobalData.instance.gemAttributesMap[slotData.id].PartsType == (int)eInvenTapType.ARMOR)
            { continue; }

            // equipedGems holds entries fetched from the same map, so a gem is skipped when its
            // own map entry was collected there.
            if (equipedGems.Contains(GHGlobal.inventoryGemUIDMap[slotData.itemUID]))
            {
                continue;
            }
            itemGemList.Add(slotData);
        }

        StartSort(sortType);

        m_AlignText.text = GetLoc.Get("_정렬");

        m_BtnWeaponGem.spriteName = "BtnTabAActive";
        m_BtnArmorGem.spriteName = "BtnTabADeactive";

        m_lblWeapon.alpha = 1;
        m_lblArmor.alpha = 0.5f;
    }

    /// <summary>
    /// Mirror of the weapon loader: skips gems whose PartsType equals WEAPON's value (0) and gems
    /// set into items, then sorts and styles the tabs.
    /// </summary>
    void TypeArmor_Show()
    {
        itemGemList.Clear();
        DestroyItemBox();

        GetEquipedGem();

        foreach (Client.GemInventorySlotData slotData in GHGlobal.inventoryGemUIDMap.Values)
        {
            if (!GlobalData.instance.gemAttributesMap.ContainsKey(slotData.id) && GHGlobal.ShowDebugLog)
            {
                Debug.Log(slotData.id);
            }

            slotData.attribute = GHGlobal.inventoryGemUIDMap[slotData.itemUID].attribute;

            if (GlobalData.instance.gemAttributesMap[slotData.id].PartsType == (int)eInvenTapType.WEAPON)
            { continue; }

            if (equipedGems.Contains(GHGlobal.inventoryGemUIDMap[slotData.itemUID]))
            {
                continue;
            }
            itemGemList.Add(slotData);
        }


        StartSort(sortType);

        m_AlignText.text = GetLoc.Get("_정렬");

        m_BtnArmorGem.spriteName = "BtnTabAActive";
        m_BtnWeaponGem.spriteName = "BtnTabADeactive";

        m_lblWeapon.alpha = 0.5f;
        m_lblArmor.alpha = 1;
    }

    /// <summary>
    /// Static because the list it empties is static. Unity's Destroy takes effect at the end of the
    /// frame, but the list is cleared at once.
    /// </summary>
    static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject item in itemBoxs)
            {
                Destroy(item);
            }
            itemBoxs.Clear();
        }
    }

    /// <summary>
    /// Offers a capacity purchase only while capacity is below 200. The price comes from item entry
    /// 500029, and BuyCallBackFn handles the answer; at the cap the player gets a notice instead.
    /// </summary>
    public void MessageExtend()
    {
        if (GHGlobal.instance.userInfo.maxHaveGemCount < 200)
        {
            GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.itemAttributesMap[500029];
            GHSingleton<TradingConfirmUI, TradingConfirmUIAttribute>.instance.ExtendInventoryItem(BuyCallBackFn, GetLoc.Get("확장 가격"), itemAttribute);
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("최대아이템인벤토리초과확장"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        }
    }

    /// <summary>
    /// Only Yes does anything. The price is checked again, and a shortfall opens the crystal
    /// purchase prompt. Otherwise the money is deducted on the client before the extend request
    /// goes out, and InventoryExtendResponse handles the reply.
    /// </summary>
    private void BuyCallBackFn(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                {
                    // 상품의 가격 유효성 검사한다
                    var itemAttribute = GlobalData.instance.itemAttributesMap[500029];

                    if (!GHGlobal.instance.EnoughPrice(itemAttribute.CashType, itemAttribute.PriceBuy))
                    {
                        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                            .ShowConfirmUI(new ConfirmUI.ExcuteFn(CashBuyWindow.InsufficientCrystalkFn),
                            GetLoc.Get("_크리스탈구매"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless,
                            GetLoc.Get("확인"), GetLoc.Get("취소"), true);
                    }
                    else
                    {
                        GHGlobal.instance.SpendMoney(itemAttribute.CashType, itemAttribute.PriceBuy);
                        ServerMessage.instance.ExtendInventory(
                            Server.InventoryType.GemInventory,
                            Definition.Protocol.CGNETMESSAGE_RESULT_EXTEND_INVENTORY,
                            InventoryExtendResponse);
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 인벤토리확장 응답
    /// </summary>
    void InventoryExtendResponse(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY rMsg = new Server.MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY(byteData);

        Server.InventoryType inventoryType = (Server.InventoryType)rMsg.nInventoryType;
        int invenSize = rMsg.nInvenSize;

        if (inventoryType != Server.InventoryType.GemInventory)
        {
            Debug.LogWarning(string.Format("{0}:{1}", inventoryType, invenSize));
            return;
        }

        // 인벤토리 정보 갱신
        GHGlobal.instance.userInfo.maxHaveGemCount = invenSize;
        // This label counts every gem, equipped ones included. The rebuild started below rewrites
        // it with equipped gems left out.
        if (m_InventoryCnt)
            m_InventoryCnt.text = string.Format("{0} ({1} / {2})", GetLoc.Get("공간"), GHGlobal.inventoryGemUIDMap.Count, GHGlobal.instance.userInfo.maxHaveGemCount);

        // The check uses the singleton, but the coroutine runs on this object, so the grid is
        // rebuilt with the new capacity and locking limit.
        if (IsInitInstance && instance.gameObject.activeInHierarchy)
        {
            StartCoroutine("ItemCreateBox");
        }

        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_확장완료"), GetLoc.Get("보석함확장됨"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    /// <summary>
    /// In craft mode the tab switch keeps craft mode. Otherwise it drops any compose picks, empties
    /// the material slots and returns to Default, so switching tabs always leaves compose mode.
    /// </summary>
    void MessageWeaponTap()
    {
        if (InvenMode == eGemInvenMode.GemCraftMode)
        {
            TapRefreshUI(eInvenTapType.WEAPON, eGemInvenMode.GemCraftMode);
        }
        else
        {
            selectedGemItems.Clear();
            SubMaterialGem();
            TapRefreshUI(eInvenTapType.WEAPON, eGemInvenMode.Default);
        }

        if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
        {
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
        }
    }

    /// <summary>
    /// Same as MessageWeaponTap, for the armor tab.
    /// </summary>
    void MessageArmorTap()
    {
        if (InvenMode == eGemInvenMode.GemCraftMode)
        {
            TapRefreshUI(eInvenTapType.ARMOR, eGemInvenMode.GemCraftMode);
        }
        else
        {
            selectedGemItems.Clear();
            SubMaterialGem();
            TapRefreshUI(eInvenTapType.ARMOR, eGemInvenMode.Default);
        }

        if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
        {
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
        }
    }

    /// <summary>
    /// Toggles a compose pick. A new pick is refused when five are already chosen, when its grade
    /// differs from the first pick's, or when it is grade 4. Removal compacts the remaining picks
    /// into the leading slots, and the grade rule then follows the new first pick.
    /// </summary>
    public void SelectedBox(GemItemBox gemItem)
    {
        if (!selectedGemItems.Contains(gemItem.item))
        {
            if (selectedGemItems.Count >= 5)
                return;

            if (selectedGemItems.Count > 0 && selectedGemItems[0].attribute.GemGrade != gemItem.item.attribute.GemGrade)
                return;

            if (gemItem.item.attribute.GemGrade == 4)
                return;

            selectedGemItems.Add(gemItem.item);
            AddMaterialGem();
            gemItem.IsSelectedMark(true);

            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ShowItemInfo(gemItem.item, null);

            // The cost shows only at five picks. It is the code-table entry indexed by the shared
            // grade, so grade 2 reads entry 2.
            if (selectedGemItems.Count == 5)
            {
                m_IconGold.SetActive(true);
                m_lblGoldMount.text = CodeMGR.GetCode("Gem", "UpgradeGold", true)[selectedGemItems[0].attribute.GemGrade];
            }
            else
            {
                m_IconGold.SetActive(false);
                m_lblGoldMount.text = string.Empty;
            }

            // The upgrade button is enabled only when exactly five materials are chosen;
            // MessageUpgradeGem(QueryType) reads all five.
            if (selectedGemItems.Count < 5)
            {
                MessageCanUpgrade(false);
            }
            else
            {
                MessageCanUpgrade(true);
            }

        }
        else
        {
            selectedGemItems.Remove(gemItem.item);
            SubMaterialGem();
            MessageCanUpgrade(false);
            gemItem.IsSelectedMark(false);

            if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
            {
                GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
            }
        }
    }

    /// <summary>
    /// Single-selection toggle for info. No selection selects the box, another box moves the mark
    /// there, and the same box again clears the mark and the info panel.
    /// </summary>
    public void SelectedBoxInfo(GemItemBox gemItem)
    {
        if (selectedGem == null)
        {
            selectedGem = gemItem;
            selectedGem.IsSelectedMark(true);
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ShowItemInfo(gemItem.item, null);
        }
        else if (selectedGem != gemItem)
        {
            selectedGem.IsSelectedMark(false);
            gemItem.IsSelectedMark(true);
            selectedGem = gemItem;
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ShowItemInfo(gemItem.item, null);
        }
        else
        {
            gemItem.IsSelectedMark(false);
            selectedGem = null;

            if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
            {
                GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
            }
        }
    }



    /// <summary>
    /// Same toggle as SelectedBoxInfo, but it also passes the craft item to the info box.
    /// </summary>
    public void SelectedGemForEquip(GemItemBox gemItem)
    {
        if (selectedGem == null)
        {
            selectedGem = gemItem;
            selectedGem.IsSelectedMark(true);
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ShowItemInfo(gemItem.item, inventorySlotData);
        }
        else if (selectedGem != gemItem)
        {
            selectedGem.IsSelectedMark(false);
            gemItem.IsSelectedMark(true);
            selectedGem = gemItem;
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ShowItemInfo(gemItem.item, inventorySlotData);
        }
        else
        {
            gemItem.IsSelectedMark(false);
            selectedGem = null;

            if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
            {
                GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
            }
        }
    }

    /// <summary>
    /// Starts the effect bundle load without waiting for it. It then redraws every picked gem's
    /// icon from IconIndex plus the shape derived from iStyle. A shine effect is added only to a
    /// slot with no children, so repeated calls do not stack effects.
    /// </summary>
    void AddMaterialGem()
    {
        StartCoroutine(BundleManager.ReadyToLoadAssetBundle("gemShineEffect"));

        for (int i = 0; i < selectedGemItems.Count; i++)
        {
            string iconName = string.Format("{0}{1}", selectedGemItems[i].attribute.IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(selectedGemItems[i].iStyle));
            materialGemIcons[i].mainTexture = TG.GetIcon(iconName);
            materialGemIcons[i].shader = StagePropertie.AlphaTest;
            materialGemIcons[i].enabled = true;

            if (materialGemIcons[i].transform.childCount == 0)
            {
                GameObject bombObj = (GameObject)BundleManager.InstantiateObject("gemShineEffect");
                bombObj.transform.parent = materialGemIcons[i].transform;
                bombObj.transform.localPosition = new Vector3(0, 0, 1);
                bombObj.layer = materialGemIcons[i].gameObject.layer;
            }
        }
    }

    /// <summary>
    /// Redraws the picks into the leading slots and clears every slot after them. _lastClearIndex
    /// ends equal to the pick count: with 3 picks the loop leaves 2, plus 1 gives 3, so slots 3 and
    /// 4 are hidden. With no picks all five are cleared.
    /// </summary>
    void SubMaterialGem()
    {
        int _lastClearIndex = 0;
        if (selectedGemItems.Count > 0)
        {
            for (int i = 0; i < selectedGemItems.Count; i++)
            {
                string iconName = string.Format("{0}{1}", selectedGemItems[i].attribute.IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(selectedGemItems[i].iStyle));
                materialGemIcons[i].mainTexture = TG.GetIcon(iconName);
                materialGemIcons[i].shader = StagePropertie.AlphaTest;
                _lastClearIndex = i;
            }
            _lastClearIndex = _lastClearIndex + 1;

        }

        for (int i = _lastClearIndex; i < 5; i++)
        {
            materialGemIcons[i].enabled = false;

            if (materialGemIcons[i].transform.childCount > 0 && materialGemIcons[i].transform.FindChild("gemShineEffect").gameObject != null)
                Destroy(materialGemIcons[i].transform.FindChild("gemShineEffect").gameObject);
        }

        // Fewer than five picks can never have a cost, so the cost display is always reset here.
        m_IconGold.SetActive(false);
        m_lblGoldMount.text = string.Empty;
    }

    /// <summary>
    /// Enters compose mode. The grid is rebuilt first, then the info highlight is unmarked, though
    /// selectedGem keeps its reference. The compose controls are then set with the upgrade button
    /// disabled.
    /// </summary>
    void MessageSumGem()
    {
        InvenMode = eGemInvenMode.GemComposeMode;
        TapRefreshUI(InvenTapType, InvenMode);
        if (selectedGem != null)
        {
            selectedGem.IsSelectedMark(false);
        }
        selectedGemItems.Clear();
        m_btnUpgradeGroup.SetActive(true);
        m_IconGold.SetActive(false);
        m_lblGoldMount.text = string.Empty;
        m_btnSumGem.SetActive(false);

        MessageCanUpgrade(false);
    }

    /// <summary>
    /// Leaves compose mode. It drops the picks, empties the slots, restores the compose entry
    /// button and rebuilds the grid in Default mode.
    /// </summary>
    void MessageBack()
    {
        selectedGemItems.Clear();
        SubMaterialGem();
        m_IconGold.SetActive(false);
        m_lblGoldMount.text = string.Empty;
        m_btnUpgradeGroup.SetActive(false);
        m_btnSumGem.SetActive(true);
        InvenMode = eGemInvenMode.Default;
        TapRefreshUI(InvenTapType, InvenMode);
        if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
        {
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
        }
    }

    /// <summary>
    /// Grade of the first material, captured when upgrade is pressed. CompleteUpgradeGem charges
    /// gold with it later, and it keeps its last value if no pick exists.
    /// </summary>
    int gradeNum;

    /// <summary>
    /// Checks gold against the code-table cost for the grade. If there is enough, it shows a
    /// confirm whose callback is the QueryType overload below, picked by the delegate's signature.
    /// If not, the answer is routed to OnNeedMoneyConfirmCB.
    /// </summary>
    void MessageUpgradeGem()
    {
        if (selectedGemItems.Count > 0)
        {
            gradeNum = selectedGemItems[0].attribute.GemGrade;
        }

        if (GHGlobal.instance.UserGold >= int.Parse(CodeMGR.GetCode("Gem", "UpgradeGold", true)[gradeNum]))
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(MessageUpgradeGem), GetLoc.Get("_보석합성"), GetLoc.Get("_보석재료사라짐경고"), Modalable.ModalType.Modeless, string.Empty, string.Empty, true);
        else
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(OnNeedMoneyConfirmCB), GetLoc.Get("골드 부족"), GetLoc.Get("골드 부족_상점유도"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        }

    }

    /// <summary>
    /// Yes opens the gold shop; any other answer does nothing.
    /// </summary>
    void OnNeedMoneyConfirmCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);
        }
    }

    /// <summary>
    /// On Yes, sends the five material itemUIDs in pick order. The reply lists the consumed gems,
    /// which are removed from the gem map. The new gem is added under its eid and passed to
    /// CompleteUpgradeGem.
    /// </summary>
    void MessageUpgradeGem(ConfirmUI.QueryType query)
    {
        if (query == ConfirmUI.QueryType.Yes)
        {
            Server.MsgStruct.SMESSAGE_REQUEST_UPGRADE_GEM rMsg = new Server.MsgStruct.SMESSAGE_REQUEST_UPGRADE_GEM();

            for (int i = 0; i < 5; i++)
            {
                rMsg.array_eidMaterialGem[i] = selectedGemItems[i].itemUID;
                print(string.Format("보석재료eid : {0}", rMsg.array_eidMaterialGem[i]));
            }

            ServerMessage.instance.SendToServer(rMsg, Definition.Protocol.CGNETMESSAGE_RESULT_UPGRADE_GEM, (rByte) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_UPGRADE_GEM sMsg = new Server.MsgStruct.SMESSAGE_RESULT_UPGRADE_GEM(rByte);

                for (int i = 0; i < 5; i++)
                {
                    GHGlobal.inventoryGemUIDMap.Remove(sMsg.array_eidMaterialGem[i]);
                }

                REWARD_OBJECT infoReward = new REWARD_OBJECT(2, sMsg.eNewGem.eid, sMsg.eNewGem.cid, 1, 0, 0, 0, sMsg.eNewGem.iStyle, sMsg.eNewGem.iOptionType1, sMsg.eNewGem.iOptionLev1);

                GHGlobal.inventoryGemUIDMap[sMsg.eNewGem.eid] = new Client.GemInventorySlotData(new DATA_GEM_INFO(infoReward));

                CompleteUpgradeGem(infoReward);

            });
        }
        else if (query == ConfirmUI.QueryType.No)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("return : QueryType.No");
            return;
        }
    }

    /// <summary>
    /// Marks the new gem so the next build shows its badge, deducts the gold on the client using
    /// gradeNum, and opens the reveal box. The grid is not rebuilt here.
    /// </summary>
    void CompleteUpgradeGem(REWARD_OBJECT infoReward)
    {
        GHGlobal.instance.newGemAlarm.AddID(infoReward.eid);
        GHGlobal.instance.SpendMoney(REWARD_TYPE.eREWARD_GOLD, int.Parse(CodeMGR.GetCode("Gem", "UpgradeGold", true)[gradeNum]));
        GHSingleton<OpenItemBox, OpenItemBoxAttribute>.instance.Init(infoReward, true);
        m_InventorySpace.SetActive(false);
    }

    /// <summary>
    /// Does nothing while the window is inactive. MessageBack already rebuilds in Default mode, and
    /// the extra refresh rebuilds again with the same tab and mode. The list camera is reactivated
    /// if something turned it off.
    /// </summary>
    public void GemUpgradeConfirm()
    {
        if (gameObject.activeInHierarchy)
        {
            MessageBack();
            TapRefreshUI(InvenTapType, InvenMode);

            GameObject panelCamera = menuMainItemListUI2.transform.FindChild("Camera").gameObject;
            if (!panelCamera.activeSelf)
            {
                panelCamera.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Disabling the collider makes the button ignore clicks; the sprite, icon alpha and text alpha
    /// only show that state.
    /// </summary>
    void MessageCanUpgrade(bool b)
    {
        if (b)
        {
            m_btnUpgradeGem.enabled = true;
            m_btnUpgradeGemBG.spriteName = "btnC";
            m_btnUpgradeIcon.alpha = 1;
            m_btnUpgradeText.color = new Color32(255, 255, 255, 255);
        }
        else
        {
            m_btnUpgradeGem.enabled = false;
            m_btnUpgradeGemBG.spriteName = "btnCB";
            m_btnUpgradeIcon.alpha = 0.4f;
            m_btnUpgradeText.color = new Color32(255, 255, 255, 100);
        }
    }

    void MessageShowSortingButton()
    {
        GHSingleton<GemSortPopup, GemSortPopupAttribute>.instance.Init();
    }

    public void MessageSortGradeHigh()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("MessageSortGradeHigh");

        StartSort(SortType.GradeHigh);
    }

    public void MessageSortGradeLow()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("MessageSortGradeLow");

        StartSort(SortType.GradeLow);
    }

    public void MessageSortObtain()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("MessageSortObtain");

        StartSort(SortType.Obtain);
    }

    public void MessageSortAttribute()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("MessageSortAttribute");

        StartSort(SortType.Attribute);
    }

    /// <summary>
    /// Stops any running build, stores the order and sorts by obtain order first. It then sorts
    /// again by the chosen key and restarts the build so the grid follows the new order. The label
    /// is set to the generic text first and replaced in each case.
    /// </summary>
    void StartSort(SortType _sortType)
    {
        StopCoroutine("ItemCreateBox");

        sortType = _sortType;
        Obtain_Comparer _obtain = new Obtain_Comparer();
        itemGemList.Sort(_obtain);
        m_AlignText.text = GetLoc.Get("_정렬");
        switch (sortType)
        {
            case SortType.GradeHigh:
                GradeHigh_Comparer _high = new GradeHigh_Comparer();
                itemGemList.Sort(_high);
                m_AlignText.text = GetLoc.Get("높은등급");
                break;
            case SortType.GradeLow:
                GradeLow_Comparer _low = new GradeLow_Comparer();
                itemGemList.Sort(_low);
                m_AlignText.text = GetLoc.Get("낮은등급");
                break;
            case SortType.Obtain:
                itemGemList.Sort(_obtain);
                m_AlignText.text = GetLoc.Get("획득");
                break;
            case SortType.Attribute:
                Attribute_Comparer _att = new Attribute_Comparer();
                itemGemList.Sort(_att);
                m_AlignText.text = GetLoc.Get("_Attribute");
                break;
            default:
                Debug.LogWarning("Warning check sortType!");
                break;
        }

        StartCoroutine("ItemCreateBox");
    }

    /// <summary>
    /// Highest grade first: grades 3 and 1 compare as -1, so the grade 3 gem comes first.
    /// </summary>
    private class GradeHigh_Comparer : IComparer<Client.GemInventorySlotData>
    {
        public int Compare(Client.GemInventorySlotData param1, Client.GemInventorySlotData param2)
        {
            int value1 = param1.attribute.GemGrade;
            int value2 = param2.attribute.GemGrade;

            if (value1 == value2)
                return 0;
            else if (value1 > value2)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Lowest grade first.
    /// </summary>
    private class GradeLow_Comparer : IComparer<Client.GemInventorySlotData>
    {
        public int Compare(Client.GemInventorySlotData param1, Client.GemInventorySlotData param2)
        {
            int value1 = param1.attribute.GemGrade;
            int value2 = param2.attribute.GemGrade;

            if (value1 == value2)
                return 0;
            else if (value1 < value2)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Larger itemUID first; the UIDs are converted to float before comparing.
    /// </summary>
    private class Obtain_Comparer : IComparer<Client.GemInventorySlotData>
    {
        public int Compare(Client.GemInventorySlotData param1, Client.GemInventorySlotData param2)
        {
            float value1 = param1.itemUID;
            float value2 = param2.itemUID;

            if (value1 == value2)
                return 0;
            else if (value1 > value2)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Ascending by GemAttributeType.
    /// </summary>
    private class Attribute_Comparer : IComparer<Client.GemInventorySlotData>
    {
        public int Compare(Client.GemInventorySlotData param1, Client.GemInventorySlotData param2)
        {
            int value1 = param1.attribute.GemAttributeType;
            int value2 = param2.attribute.GemAttributeType;

            if (value1 == value2)
                return 0;
            else if (value1 < value2)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Forgets the info selection and clears the info panel, but leaves the box's mark as it is.
    /// </summary>
    public void ClearSelectedInfo()
    {
        selectedGem = null;
        if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
        {
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
        }
    }

    /// <summary>
    /// Runs at most once per opening, because deactivation makes later calls return at the guard.
    /// It tears down in a fixed order: the closer record and popups, the boxes, new-gem alarms
    /// (cleared and saved), the camera bounds, picks and coroutines. The window is deactivated
    /// last.
    /// </summary>
    public void MessageClose()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        SelectSlot.Show(false);
        GemInfoBox.Show(false);
        if (GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsInitInstance)
        {
            GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.ClearItemInfo();
        }

        DestroyItemBox();
        if (GHGlobal.instance)
        {
            GHGlobal.instance.newGemAlarm.Clear();
            GHGlobal.instance.newGemAlarm.Save();
        }
        uIDraggableCamera.rootForBounds = originRootForBounds;
        selectedGem = null;

        selectedGemItems.Clear();
        SubMaterialGem();
        StopAllCoroutines();

        if (itemListDot != null)
        {
            itemListDot.SetActive(false);
        }
        gameObject.SetActive(false);

        // After closing from craft mode, the craft and item-info windows close and the inventory
        // button is restored; otherwise the inventory menu button is restored.
        if (MenuBtnUI.instance)
        {
            MenuBtnUI.instance.RefreshNewItemAlarm();
            if (InvenMode == eGemInvenMode.GemCraftMode)
            {
                MenuStateUI.Show(false, true, false);
                SelectSlot.Show(false);
                NewItemInfoBox.Show(false);
                GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.ClearItemInfo();
                GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.MessageClose();
                MenuBtnUI.SetButton(MenuMainCastle.UIType.Inventory, false);

                // Calls AddAndChangeEquipItem only when the selected character's equipped item of
                // this type has the same itemUID as the craft item.
                if (GHGlobal.classAttributeMap[inventorySlotData.attribute.EquipClass]
                    .equipItemMap[inventorySlotData.attribute.ItemType] != null
                    && GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap.ContainsKey(inventorySlotData.attribute.ItemType)
                    && GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType] != null
                    && GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType].itemUID
                    == inventorySlotData.itemUID)
                {
                    GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].AddAndChangeEquipItem(inventorySlotData);
                }
                EquipItemButton.RefreshUI();
                InventoryStateUI.RefreshUI();
                InventoryStateUI.instances.ViewDetailInfo();
            }
            else
            {
                MenuBtnUI.SetButton(MenuMainCastle.UIType.InventoryMenu, false);
            }
        }
        // Cleared so the next Init opens in Default unless SetSelectedSlotData is called again.
        inventorySlotData = null;
    }
}
