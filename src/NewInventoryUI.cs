/*
 * Builds and tears down the inventory screen, which shows the player's items as a grid of cloned
 * boxes under a draggable camera, split into an equipment tab and a consumable tab. Init resolves
 * the scene references once. TapRefreshUI then resets the camera and viewport, fills itemTypeList
 * from the global inventory map and starts the ItemCreateBox coroutine, which counts used space,
 * clones one box per entry and sizes the scroll bar. The boxes live in a static list that every
 * rebuild and MessageClose destroy first. Closing clears new-item marks, restores the camera
 * bounds and refreshes the scene characters. An inventory extension is bought through a confirm
 * dialog and applied when the server replies.
 */
using Client;
using static Definition;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewInventoryUI : GHSingleton<NewInventoryUI, NewInventoryUIAttribute>
{
    /// <summary>
    /// Tab selector: ITEM lists unequipped gear, CONSUMABLE lists shared items that are not gear or
    /// stones.
    /// </summary>
    public enum eInvenTapType { ITEM, CONSUMABLE };
    /// <summary>
    /// Set by TypeItem_Add_Sort or TypeConsumable_Show to the tab whose list was built last.
    /// </summary>
    public eInvenTapType IvenTapType;

    #region RefPrefabs
    /// <summary>
    /// Scene references are resolved only in SettingPrefabs, so they stay null until Init has run,
    /// and any method that touches them needs Init first.
    /// </summary>
    private Transform menuMainItemListUI2;
    private Transform menuContentsUI;

    private ScrollPosition scrollPosition;
    private UIScrollBar InvenScrollBar;

    /// <summary>
    /// Templates kept inactive by TapRefreshUI; ItemCreateBox clones m_ItemBox for every entry and
    /// activates each clone on its own.
    /// </summary>
    private GameObject m_ItemBox;
    private GameObject m_BlankBox;
    private GameObject m_LockBox;

    private UIDraggableCamera uIDraggableCamera;
    private Transform originRootForBound;
    private UIViewport uIViewport;
    /// <summary>
    /// topLeft and bottomRight bound the viewport and the scroll bar area; cameraInitPosTr holds
    /// the position the drag camera is reset to on each tab refresh.
    /// </summary>
    private Transform topLeft;
    private Transform bottomRight;
    private Transform cameraInitPosTr;
    private UIAnchor m_ItemBoxUIAnchor;

    // 리스트 카운트
    private Transform itemListParent;
    /// <summary>
    /// Child of itemListParent; TapRefreshUI turns it on and MessageClose turns it off.
    /// </summary>
    private GameObject itemListDot;
    private UILabel m_InventoryCnt;

    // 리스트 카운트
    private UILabel m_lblItem;
    private UILabel m_lblConsumable;
    private GameObject m_ItemBlack;
    private GameObject m_ConsumableBlack;

    // 인벤토리 개수 확인
    private GameObject m_InventorySpace;

    #endregion RefPrefabs

    /// <summary>
    /// Slots in use as computed by CountAllItems, shown in the space label; it is not
    /// itemTypeList.size, which only holds the current tab.
    /// </summary>
    private int itemCount;

    /// <summary>
    /// Entries for the current tab, sorted by ListOrder; ItemCreateBox makes one box per entry in
    /// this order.
    /// </summary>
    private BetterList<Client.InventorySlotData> itemTypeList = new BetterList<Client.InventorySlotData>();
    /// <summary>
    /// Columns per grid row: entry i goes to column i % 4 and row i / 4, so entry 6 lands in column
    /// 2 of row 1.
    /// </summary>
    private readonly int limitIndex = 4;

    /// <summary>
    /// Static and shared by every instance: DestroyItemBox empties it, OnDestroy releases and nulls
    /// it, and SettingPrefabs recreates it when null.
    /// </summary>
    private static BetterList<GameObject> itemBoxs = new BetterList<GameObject>();
    /// <summary>
    /// Makes SettingPrefabs run its lookups only once per instance.
    /// </summary>
    private bool IsSettingPrefabs;

    /// <summary>
    /// Static flags read by MessageClose. A level-up flagged while the screen is open shows its
    /// alarm only on close, and an equipment change makes the close re-initialise the scene
    /// characters; the close resets both flags.
    /// </summary>
    private static bool isLevelUp = false;
    private static bool isChangeEquipInfo = false;

    public bool IsLevelUp { get { return isLevelUp; } set { isLevelUp = value; } }

    #region Mono
    /// <summary>
    /// Registers MessageClose on the global UI closer stack under this object's instance id;
    /// OnDisable removes the same id, so each activation adds one entry and each deactivation
    /// removes it.
    /// </summary>
    private void OnEnable()
    {
        MenuBtnTopUI.instance.gameObject.SetActive(true); // 새로운 아이템 알림 표시 갱신
        MenuBtnTopUI.instance.Set_MenuTitle($"인벤토리");

        GHGlobal.UICloser uicloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uicloser.closeFn = new GHGlobal.ReturnVoidFn(MessageClose);
        uicloser.tr = transform;
        GHGlobal.PushUiCloserStack(uicloser);
    }

    /// <summary>
    /// Same effect as the close button.
    /// </summary>
    public void Hide()
    {
        MessageClose();
    }

	private void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public bool IsChangeEquipInfo
    {
        get { return isChangeEquipInfo; }
        set { isChangeEquipInfo = value; }
    }

    // Close Button
    public void MessageClose()
	{
        // New-item marks are cleared and saved on every close, so the new icons added in
        // ItemCreateBox show only until the first close after the item arrived.
        GHGlobal.instance.newItemAlarm.Clear(); // 읽었으니 지운다.
        GHGlobal.instance.newItemAlarm.Save();

        if (InventoryStateUI.instances != null) InventoryStateUI.instances.MessageCloseDetailInfo();

		menuMainItemListUI2.FindChild("Camera").gameObject.SetActive(true);
        MenuBtnUI.instance.RefreshNewItemAlarm(); 
        MenuBtnUI.CloseButton(MenuMainCastle.UIType.Inventory);
		MenuStateUI.Show(false, true, false);
		SelectSlot.Show(false);
        NewItemInfoBox.Show(false);

        // Restores the drag bounds captured in SettingPrefabs, because TapRefreshUI pointed them
        // at the item list; it needs Init to have run, since uIDraggableCamera is null before
        // that.
        uIDraggableCamera.rootForBounds = originRootForBound;

        // NewItemInfoBox 정보 클리어
        if (GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.IsInitInstance) GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.ClearItemInfo();

        // After an equipment change the scene characters are rebuilt first, and their meshes are
        // refreshed afterwards.
        if (IsChangeEquipInfo == true) MenuMainCastle.instance.InitSceneCharacter();
        UpdateSceneCharacterMesh();

        // The boxes are destroyed and running coroutines stopped before the asset bundles and
        // unused assets are unloaded.
        DestroyItemBox();
        itemListDot.SetActive(false);

        StopAllCoroutines();
        BundleManager.UnLoadBundles();
        Resources.UnloadUnusedAssets();

        // 인벤토리 닫을때 레벨업 알람
        if (isLevelUp == true)
        {
            // Started on GHGlobal.instance rather than on this object, whose coroutines were just
            // stopped and which is deactivated below; Unity halts coroutines on inactive objects.
            GHGlobal.instance.StartCoroutine(LevelUpAlarm.instance.Init());
            IsLevelUp = false;
        }

        IsChangeEquipInfo = false;{
			gameObject.SetActive(false);
		}
	}

    private void OnDestroy()
    {
        if (itemBoxs != null)
        {
            itemBoxs.Release();
            itemBoxs = null;
        }

        // Clears the singleton only if it still points at this object, so destroying a different
        // instance leaves the registered one in place.
        if (GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.m_instance == this)
            GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance = null;
    }
    #endregion Mono

    #region public Method

    /// <summary>
    /// Resolves every scene and child reference by name or path; after the first run
    /// IsSettingPrefabs makes calls return at once. The named objects must exist, or the chained
    /// calls throw. originRootForBound is read here, before TapRefreshUI changes it, so that
    /// MessageClose can restore it.
    /// </summary>
    private void SettingPrefabs()
    {
        if (IsSettingPrefabs) return;

        if (itemBoxs == null) itemBoxs = new BetterList<GameObject>();

        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        menuContentsUI = GameObject.Find("MenuContentsUI").transform;
        uIDraggableCamera = menuMainItemListUI2.FindChild("Camera").GetComponent<UIDraggableCamera>();
        originRootForBound = uIDraggableCamera.rootForBounds;
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
        topLeft = menuContentsUI.FindChild("Camera/ItemAreaInventory/TopLeft").transform;
        bottomRight = menuContentsUI.FindChild("Camera/ItemAreaInventory/BottomRight").transform;
        cameraInitPosTr = menuContentsUI.FindChild("Camera/ItemAreaInventory/CameraInitPos").transform;

        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/ItemBox").gameObject;
        m_BlankBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/BlankItemBox").gameObject;
        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/ItemListInventory");
        itemListDot = itemListParent.FindChild("Dot").gameObject;
        m_LockBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LockItemBox").gameObject;

        m_InventoryCnt = transform.FindChild("Inventory/InventorySpace/lblInventoryCnt").GetComponent<UILabel>();

        m_ItemBlack = transform.FindChild("Inventory/ItemTpyeTap/Item/ItemBlack").gameObject;
        m_ConsumableBlack = transform.FindChild("Inventory/ItemTpyeTap/Consumable/ConsumableBlack").gameObject;
        m_lblItem = transform.FindChild("Inventory/ItemTpyeTap/Item/lblItem").GetComponent<UILabel>();
        m_lblConsumable = transform.FindChild("Inventory/ItemTpyeTap/Consumable/lblConsumable").GetComponent<UILabel>();

        m_InventorySpace = transform.FindChild("Inventory/InventorySpace").gameObject;

        scrollPosition = transform.FindChild("Inventory/ScrollBar").GetComponent<ScrollPosition>();
        InvenScrollBar = transform.FindChild("Inventory/ScrollBar").GetComponent<UIScrollBar>();

        IsSettingPrefabs = true;
    }

    /// <summary>
    /// Entry point: registers this object with StagePropertie for unloading, resolves references,
    /// shows the state panel and opens the equipment tab. NewItemInfoBox is shown and then hidden
    /// at once, so it ends closed.
    /// </summary>
    public void Init()
    {
        StagePropertie.RegisteUnload(this);
        SettingPrefabs();
        MenuStateUI.Show(true);
        NewItemInfoBox.Show(true);
        NewItemInfoBox.Show(false);
        TapRefreshUI(eInvenTapType.ITEM);
    }

    /// <summary>
    /// Rebuilds the whole screen for a tab. It hides popups and templates, binds the viewport and
    /// anchor to the nearest parent named Camera, resets the drag camera, refreshes the side
    /// panels, fills the list and restarts ItemCreateBox. It returns at once while the object is
    /// inactive in the hierarchy, where a coroutine could not start.
    /// </summary>
    public void TapRefreshUI(eInvenTapType TapType)
    {
        if (!gameObject.activeInHierarchy) return;
        NewItemInfoBox.Show(false);
        SelectSlot.Show(false);
        m_ItemBox.SetActive(false);
        m_BlankBox.SetActive(false);
        m_LockBox.SetActive(false);

        m_InventorySpace.SetActive(false);
        InvenScrollBar.gameObject.SetActive(true);
        itemListDot.SetActive(true);

        PopupListCamera.Show(true);
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Disabling the spring keeps any running snap motion from moving the camera away from the
        // reset position set next.
        SpringPosition sp = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        // A drag scale of (0, 1) lets the camera move only vertically, and its bounds are taken
        // from the boxes under itemListParent.
        uIDraggableCamera.scale = new Vector2(0f, 1f);
        uIDraggableCamera.rootForBounds = itemListParent;

        InventoryStateUI.RefreshUI();
        MenuStateUI.instance.RefreshHeroMesh();
        InventoryAvata.RefreshUI();
        EquipItemButton.RefreshUI();

        StopCoroutine(ItemCreateBox());

        // Each branch stops all running coroutines before starting a new build, so a build started
        // for the previous tab cannot keep adding boxes from a list that has just been replaced.
        switch (TapType)
        {
            case eInvenTapType.ITEM:
                {
                    TypeItem_Add_Sort();
                    StopAllCoroutines();
                    StartCoroutine(ItemCreateBox());
                }
                break;

            case eInvenTapType.CONSUMABLE:
                {
                    StopAllCoroutines();
                    TypeConsumable_Show();
                    StartCoroutine(ItemCreateBox());
                }
                break;
        }
    }

    /// <summary>
    /// Builds the grid across several frames. It shows the space panel, waits one frame, updates
    /// the space label and destroys the old boxes. It then clones and fills one box per
    /// itemTypeList entry, waiting on each box's own Init coroutine and on any bundle load. Because
    /// it yields, itemTypeList must not change while it runs, which is why every rebuild stops
    /// coroutines first.
    /// </summary>
    private IEnumerator ItemCreateBox()
    {
        m_InventorySpace.SetActive(true);
        yield return null;

        // Refresh 인벤토리 개수
            CountAllItems();

        // Shows used and maximum slots: for example, 37 counted items with a maximum of 40 reads
        // (37 / 40).
        m_InventoryCnt.text = $"{GetLoc.Get("공간")} ({itemCount} / {GHGlobal.instance.userInfo.maxHaveItemCount})";

        DestroyItemBox();
        int lastIndex = 0;
        int lastLine = 0;
        // Falls back to level 1 when the selected class has no attribute entry, which makes every
        // item above level 1 unusable below.
        int chracterLevel = GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) ? GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level : 1;
        bool isScroll = true;

        for (int i = 0; i < itemTypeList.size; ++i)
        {
            GameObject itemBoxObj = null;

            if (i < itemTypeList.size)
            {
                itemBoxObj = TG.Instantiate(m_ItemBox) as GameObject;
                ShopItemBox itemBox = itemBoxObj.GetComponent<ShopItemBox>();
                yield return StartCoroutine(itemBox.Init(itemTypeList[i], isScroll));

                // 새로운 아이템 아이콘
                if (GHGlobal.instance.newItemAlarm.Contains(itemTypeList[i].itemUID))
                {  
                    // Items still in the new-item alarm get an icon from the iconNew bundle. It is
                    // parented to the box, moved to the box's layer so the same camera renders it,
                    // and kept in itemBox.newIcon.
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

                #region Gem
                // Only armour and weapons show gem sockets. leftStyle, midStyle and rightStyle
                // decide how many sockets are visible and where they sit. The eid values decide
                // which sockets are filled: each one above zero is looked up in inventoryGemUIDMap
                // to pick its sprite, and an eid of zero disables that sprite.
                if (itemTypeList[i].attribute.ItemType == Server.ITEM_TYPE.ARMOR || itemTypeList[i].attribute.ItemType == Server.ITEM_TYPE.WEAPON)
                {
                    int leftEid = (int)itemTypeList[i].eidGemLeftStyle;
                    int midEid = (int)itemTypeList[i].eidGemMidStyle;
                    int rightEid = (int)itemTypeList[i].eidGemRightStyle;

                    Client.GemInventorySlotData gemInfo = null;

                    if (itemTypeList[i].leftStyle > 0) itemBox.gemSlot.SetActive(true);
                    // Visible sockets are 14 units apart and centred: three sit at -14, 0 and 14,
                    // two at -7 and 7, one at 0. With leftStyle at zero no socket parent is moved
                    // or toggled here.
                    if (itemTypeList[i].leftStyle > 0 && itemTypeList[i].midStyle > 0)
                    {
                        if (itemTypeList[i].rightStyle > 0)
                        {
                            // left + mid + right
                            itemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(-14, 0, 0);
                            itemBox.gemSlot2.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
                            itemBox.gemSlot3.transform.parent.transform.localPosition = new Vector3(14, 0, 0);

                            itemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot2.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot3.transform.parent.gameObject.SetActive(true);
                        }
                        else
                        {
                            // only left mid
                            itemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(-7, 0, 0);
                            itemBox.gemSlot2.transform.parent.transform.localPosition = new Vector3(7, 0, 0);

                            itemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot2.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot3.transform.parent.gameObject.SetActive(false);
                        }
                    }
                    else if (itemTypeList[i].leftStyle > 0)
                    {
                        // Single
                        itemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(0, 0, 0);

                        itemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
                        itemBox.gemSlot2.transform.parent.gameObject.SetActive(false);
                        itemBox.gemSlot3.transform.parent.gameObject.SetActive(false);
                    }

                    if (leftEid > 0)
                    {
                        gemInfo = GHGlobal.inventoryGemUIDMap[leftEid];
                        itemBox.gemSlot1.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                        itemBox.gemSlot1.enabled = true;
                    }
                    else
                    {
                        itemBox.gemSlot1.enabled = false;
                    }

                    if (midEid > 0)
                    {
                        gemInfo = GHGlobal.inventoryGemUIDMap[midEid];
                        itemBox.gemSlot2.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                        itemBox.gemSlot2.enabled = true;
                    }
                    else
                    {
                        itemBox.gemSlot2.enabled = false;
                    }

                    if (rightEid > 0)
                    {
                        gemInfo = GHGlobal.inventoryGemUIDMap[rightEid];
                        itemBox.gemSlot3.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                        itemBox.gemSlot3.enabled = true;
                    }
                    else
                    {
                        itemBox.gemSlot3.enabled = false;
                    }
                }
                #endregion Gem

                #region 아이템 레벨 확인 로직
                // 레벨이 부족하여 사용이 불가능한 아이템에 대한 처리
                if (itemTypeList[i].attribute.EquipClass == MenuMainCastle.SelectCharacterType ||    // 선택 클래스 장비 아이템
                    itemTypeList[i].attribute.EquipClass == Server.ClassType.PC_Public)              // 공용 소모품 아이템
                {
                    // 아이템 레벨이 현재 캐릭터의 레벨 이하이면
                    if (itemTypeList[i].attribute.Lv <= chracterLevel)
                    {
                        // Usable only if the item belongs to the selected class or is shared, and
                        // its level is at most the character's; for example, a level 12 item with
                        // a level 10 character is drawn dark.
                        itemBox.SetUseable(true);   // 정상적으로 사용가능 (검은색 아님)
                    }
                    else
                    {
                        itemBox.SetUseable(false);  // 사용불가 (검은색)
                    }
                }
                else
                {
                    itemBox.SetUseable(false);      // 사용불가 (검은색)
                }

                // Entries past the slot limit are darkened: with a limit of 40 and 45 entries,
                // indices 40 to 44 get the black sprite.
                if (i >= GHGlobal.instance.userInfo.maxHaveItemCount)   // 인벤 한계 수치 도달 시
                {
                    itemBox.spriteBlack.enabled = true; // 어둡게
                }
                #endregion 아이템 레벨 확인 로직
                itemBoxs.Add(itemBoxObj);
                itemBoxObj.SetActive(true);
                lastIndex = i % limitIndex;
                lastLine = i / limitIndex;
                itemBoxObj.transform.parent = itemListParent;
                // Box centres are 100 units apart with a (60, -50) offset, so entry 6 (column 2,
                // row 1) lands at (260, -150).
                itemBoxObj.transform.localPosition = new Vector3(100 * lastIndex + 60, -100 * lastLine - 50, 0);
                itemBoxObj.transform.localScale = Vector3.one;
            }
            else
            {
                if(i >= GHGlobal.instance.userInfo.maxHaveItemCount)
                {
                    itemBoxObj = TG.Instantiate(m_LockBox) as GameObject;
                }
                else
                {
                    itemBoxObj = TG.Instantiate(m_BlankBox) as GameObject;
                }
                if (i % limitIndex == 0) yield return null;
            }
            itemBoxs.Add(itemBoxObj);
            itemBoxObj.SetActive(true);
            lastIndex = i % limitIndex;
            lastLine = i / limitIndex;
            itemBoxObj.transform.parent = itemListParent;
            itemBoxObj.transform.localPosition = new Vector3(100 * lastIndex + 60, -100 * lastLine - 50, 0);
            itemBoxObj.transform.localScale = Vector3.one;
        }
        // 스크롤바 사이즈
        float itemListHeight = 100 * lastLine;
        // The height is 100 per row index of the last entry: 9 entries end on row 2, giving 200,
        // and an empty list leaves it at 0.
        scrollPosition.SetScrollbarSize(itemListHeight, InvenScrollBar, topLeft, bottomRight);
        scrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);
        InvenScrollBar.alpha = isScroll == false ? 0 : 1;
    }

    /// <summary>
    /// Fills itemTypeList for the equipment tab with rings, armour, necklaces, weapons, earrings
    /// and skins. It leaves out any slot that the warrior, archer or magician has equipped, matched
    /// by itemUID in that class's entry for the same item type. The list is sorted by ListOrder
    /// ascending, and the item tab is highlighted.
    /// </summary>
    private void TypeItem_Add_Sort()
    {
        IvenTapType = eInvenTapType.ITEM;

        itemTypeList.Clear();
        DestroyItemBox();

        // 캐릭터에게 착용하지 않은 장비 아이템만 리스트 출력
        foreach (Client.InventorySlotData slot in GHGlobal.inventoryItemUIDMap.Values)
        {
            // 캐릭터 장비아이템이 아니면 출력할필요 없음
            if (slot.attribute.ItemType != Server.ITEM_TYPE.RING &&
                slot.attribute.ItemType != Server.ITEM_TYPE.ARMOR &&
                slot.attribute.ItemType != Server.ITEM_TYPE.NECKLACE &&
                slot.attribute.ItemType != Server.ITEM_TYPE.WEAPON &&
                slot.attribute.ItemType != Server.ITEM_TYPE.EARRING &&
                slot.attribute.ItemType != Server.ITEM_TYPE.Skin)
            {
                continue;
            }

            if (GHGlobal.classAttributeMap.ContainsKey(Server.ClassType.PC_Warrior))
            {
                if (GHGlobal.classAttributeMap[Server.ClassType.PC_Warrior].equipItemMap.ContainsKey(slot.attribute.ItemType))
                {
                    if (GHGlobal.classAttributeMap[Server.ClassType.PC_Warrior].equipItemMap[slot.attribute.ItemType] != null)
                    {
                        if (GHGlobal.classAttributeMap[Server.ClassType.PC_Warrior].equipItemMap[slot.attribute.ItemType].itemUID == slot.itemUID)
                        {
                            continue;
                        }
                    }
                }
            }

            if (GHGlobal.classAttributeMap.ContainsKey(Server.ClassType.PC_Archer))
            {
                if (GHGlobal.classAttributeMap[Server.ClassType.PC_Archer].equipItemMap.ContainsKey(slot.attribute.ItemType))
                {
                    if (GHGlobal.classAttributeMap[Server.ClassType.PC_Archer].equipItemMap[slot.attribute.ItemType] != null)
                    {
                        if (GHGlobal.classAttributeMap[Server.ClassType.PC_Archer].equipItemMap[slot.attribute.ItemType].itemUID == slot.itemUID)
                        {
                            continue;
                        }
                    }
                }
            }

            if (GHGlobal.classAttributeMap.ContainsKey(Server.ClassType.PC_Magician))
            {
                if (GHGlobal.classAttributeMap[Server.ClassType.PC_Magician].equipItemMap.ContainsKey(slot.attribute.ItemType))
                {
                    if (GHGlobal.classAttributeMap[Server.ClassType.PC_Magician].equipItemMap[slot.attribute.ItemType] != null)
                    {
                        if (GHGlobal.classAttributeMap[Server.ClassType.PC_Magician].equipItemMap[slot.attribute.ItemType].itemUID == slot.itemUID)
                        {
                            continue;
                        }
                    }
                }
            }

            itemTypeList.Add(slot);
        }

        // 리스트 정렬
        itemTypeList.Sort((p1, p2) => (p1.attribute.ListOrder).CompareTo(p2.attribute.ListOrder));


        // Tab look: the active tab's black cover is off and its label is fully opaque, while the
        // other tab is dimmed to half alpha.
        m_ItemBlack.SetActive(false);
        m_ConsumableBlack.SetActive(true);
        m_lblItem.alpha = 1f;
        m_lblConsumable.alpha = 0.5f;

    }

    /// <summary>
    /// Fills itemTypeList for the consumable tab with shared (PC_Public) items, leaving out
    /// attribute stones, soul stones and the gear types. It sorts them by ListOrder and highlights
    /// the consumable tab. Non-gear items tied to a specific class appear in neither tab.
    /// </summary>
    private void TypeConsumable_Show()
    {
        IvenTapType = eInvenTapType.CONSUMABLE;

        DestroyItemBox();

        itemTypeList.Clear();

        foreach (Client.InventorySlotData slot in GHGlobal.inventoryItemUIDMap.Values)
        {
            if (slot.attribute.EquipClass == Server.ClassType.PC_Public)
            {
                if (slot.attribute.ItemType == Server.ITEM_TYPE.ATTRIBUTE_STONE)
                    continue;

                if (slot.attribute.ItemType == Server.ITEM_TYPE.SOUL_STONE)
                    continue;

                // 공용 기어아이템이면 소비 공용 아이템 리스트에 출력할 필요 없음
                if (slot.attribute.ItemType == Server.ITEM_TYPE.RING ||
                    slot.attribute.ItemType == Server.ITEM_TYPE.ARMOR ||
                    slot.attribute.ItemType == Server.ITEM_TYPE.NECKLACE ||
                    slot.attribute.ItemType == Server.ITEM_TYPE.WEAPON ||
                    slot.attribute.ItemType == Server.ITEM_TYPE.EARRING ||
                    slot.attribute.ItemType == Server.ITEM_TYPE.Skin)
                {
                    continue;
                }

                itemTypeList.Add(slot); // 소모 공용 기어아이템 아니면 리스트에 추가함
            }
        }

        // 리스트 정렬
        itemTypeList.Sort((p1, p2) => (p1.attribute.ListOrder).CompareTo(p2.attribute.ListOrder));

        m_ItemBlack.SetActive(true);
        m_ConsumableBlack.SetActive(false);
        // Hides the scroll bar that TapRefreshUI had just turned on; ItemCreateBox only changes
        // its alpha, so it stays hidden on this tab.
        InvenScrollBar.gameObject.SetActive(false);
        m_lblItem.alpha = 0.5f;
        m_lblConsumable.alpha = 1f;
    }

    /// <summary>
    /// Counts the slots that take space: every inventory entry except attribute and soul stones,
    /// and except gear equipped by the warrior, archer or magician. Equipped POTION1 or POTION2
    /// items still count. For example, one equipped weapon, one equipped potion and three
    /// unequipped items give 4.
    /// </summary>
    private void CountAllItems()
    {
        itemCount = 0;

        #region 인벤토리 개수 확인 로직
        foreach (Client.InventorySlotData slot in GHGlobal.inventoryItemUIDMap.Values)
        {
            if (slot.attribute.ItemType == Server.ITEM_TYPE.ATTRIBUTE_STONE)
                continue;

            if (slot.attribute.ItemType == Server.ITEM_TYPE.SOUL_STONE)
                continue;

            if (GHGlobal.classAttributeMap.ContainsKey(Server.ClassType.PC_Warrior))
            {
                if (GHGlobal.classAttributeMap[Server.ClassType.PC_Warrior].equipItemMap.ContainsKey(slot.attribute.ItemType))
                {
                    if (GHGlobal.classAttributeMap[Server.ClassType.PC_Warrior].equipItemMap[slot.attribute.ItemType] != null)
                    {
                        if (GHGlobal.classAttributeMap[Server.ClassType.PC_Warrior].equipItemMap[slot.attribute.ItemType].itemUID == slot.itemUID)
                        {
                            if (slot.attribute.ItemType != Server.ITEM_TYPE.POTION1 && slot.attribute.ItemType != Server.ITEM_TYPE.POTION2)
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            if (GHGlobal.classAttributeMap.ContainsKey(Server.ClassType.PC_Archer))
            {
                if (GHGlobal.classAttributeMap[Server.ClassType.PC_Archer].equipItemMap.ContainsKey(slot.attribute.ItemType))
                {
                    if (GHGlobal.classAttributeMap[Server.ClassType.PC_Archer].equipItemMap[slot.attribute.ItemType] != null)
                    {
                        if (GHGlobal.classAttributeMap[Server.ClassType.PC_Archer].equipItemMap[slot.attribute.ItemType].itemUID == slot.itemUID)
                        {
                            if (slot.attribute.ItemType != Server.ITEM_TYPE.POTION1 && slot.attribute.ItemType != Server.ITEM_TYPE.POTION2)
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            if (GHGlobal.classAttributeMap.ContainsKey(Server.ClassType.PC_Magician))
            {
                if (GHGlobal.classAttributeMap[Server.ClassType.PC_Magician].equipItemMap.ContainsKey(slot.attribute.ItemType))
                {
                    if (GHGlobal.classAttributeMap[Server.ClassType.PC_Magician].equipItemMap[slot.attribute.ItemType] != null)
                    {
                        if (GHGlobal.classAttributeMap[Server.ClassType.PC_Magician].equipItemMap[slot.attribute.ItemType].itemUID == slot.itemUID)
                        {
                            if (slot.attribute.ItemType != Server.ITEM_TYPE.POTION1 && slot.attribute.ItemType != Server.ITEM_TYPE.POTION2)
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            ++itemCount;
        }
        #endregion 인벤토리 개수 확인 로직
    }

    /// <summary>
    /// Destroys every box in the shared list and empties it. Unity removes the objects at the end
    /// of the frame, but the list is cleared at once, so a rebuild can start adding right away.
    /// </summary>
    private static void DestroyItemBox()
    {
    	if (itemBoxs != null) {
    		foreach (GameObject itemBox in itemBoxs) {
    			Destroy(itemBox);
    		}
    		itemBoxs.Clear();
    	}
    }

    /// <summary>
    /// Passes the chosen slot to the item info box for display.
    /// </summary>
    internal void SelectItem(InventorySlotData itemAttribute)
    {
        GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.ShowItemInfo(itemAttribute);
    }

    /// <summary>
    /// For each selected class whose player object exists, restarts its mesh and idle animation and
    /// enables only the collider on the player's root object, disabling the colliders on its
    /// children. A selected class without a player is only logged, and only when debug logging is
    /// on.
    /// </summary>
    internal void UpdateSceneCharacterMesh()
	{
        foreach (var item in GHGlobal.classAttributeMap)
        {
            if (item.Value.IsSelect == false) continue;

            if (Player.Players.ContainsKey(item.Key))
            {
                Player.Players[item.Key].StartCoroutine(Player.Players[item.Key].PutOnMeshAndPlayIdleAnimation());
                Collider[] colliders = Player.Players[item.Key].GetComponentsInChildren<Collider>();
                GameObject rotateChar = Player.Players[item.Key].gameObject;
                foreach (Collider collider in colliders)
                {
                    collider.enabled = collider.gameObject == rotateChar;
                }
            }
            else
            {
                if (GHGlobal.ShowDebugLog) Debug.Log("Error");
            }
        }
    }
    #endregion public Method

	#region NGUI_Method
    /// <summary>
    /// While the limit is under 1000 slots, opens a purchase dialog priced from the item attribute
    /// at a fixed key, whose answer goes to BuyCallBackFn; at 1000 or more it only shows a notice.
    /// </summary>
    public void MessageExtend()
    {
        // UserInfo에 MaxHaveItemCount 최대값 입력
        if (GHGlobal.instance.userInfo.maxHaveItemCount < 1000)
        {
            GlobalData.NormalItemAttribute item = GlobalData.instance.itemAttributesMap[500029];
            GHSingleton<TradingConfirmUI, TradingConfirmUIAttribute>.instance.ExtendInventoryItem(BuyCallBackFn, GetLoc.Get("확장 가격"), item);
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("최대아이템인벤토리초과확장"), Modalable.ModalType.Modal);
        }
    }

    /// <summary>
    /// On Yes it checks the price of the same fixed item; if funds are short it opens the crystal
    /// purchase prompt and stops. Otherwise it deducts the price locally before sending the
    /// extension request, whose reply goes to InventoryExtendResponse. No does nothing.
    /// </summary>
    void BuyCallBackFn(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                {
                    GlobalData.NormalItemAttribute item = GlobalData.instance.itemAttributesMap[500029];
                    // 충분한 재화인지 확인 - 충분하지 않은 경우 부족하다는 메세지 + 구매창 연결
                    if (!GHGlobal.instance.EnoughPrice(item.CashType, item.PriceBuy))
                    {
                        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn, GetLoc.Get("_크리스탈구매"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
                        return;
                    }

                    // 충분하다면 재화 차감
                    GHGlobal.instance.SpendMoney(item.CashType, item.PriceBuy);

                    ServerMessage.instance.ExtendInventory(Server.InventoryType.ItemInventory, Protocol.CGNETMESSAGE_RESULT_EXTEND_INVENTORY, InventoryExtendResponse);
                }
                break;
            case ConfirmUI.QueryType.No:
                {

                }
                break;
        }

    }

    /// <summary>
    /// Parses the server reply. For the item inventory it adopts the new size, recounts, updates
    /// the label if it exists, rebuilds the grid when the screen is visible and shows a completion
    /// notice. Other inventory types are only logged.
    /// </summary>
    private void InventoryExtendResponse(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY message =
            new Server.MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY(byteData);

        Server.InventoryType InventoryType = (Server.InventoryType)message.nInventoryType;
        int invenSize = message.nInvenSize;

        switch (InventoryType)
        {
            case Server.InventoryType.ItemInventory:
                {
                    // 클라이언트 인벤토리 리미트 값 변경
                    GHGlobal.instance.userInfo.maxHaveItemCount = invenSize;

                    CountAllItems();
                    // Unity's object test, which is false when the label was never found or has
                    // been destroyed.
                    if (m_InventoryCnt)
                    {
                        m_InventoryCnt.text = $"{GetLoc.Get("공간")} ({itemCount} / {GHGlobal.instance.userInfo.maxHaveItemCount})";
                    }

                    // The rebuild runs only while the screen is active, since coroutines cannot
                    // start on an inactive object; it reuses the current tab's itemTypeList.
                    if (NewInventoryUI.instance.gameObject.activeInHierarchy)
                    {
                        StartCoroutine(ItemCreateBox());
                    }
                    // UI 출력
                    ConfirmUI.ShowOnlyConfirm(null,GetLoc.Get("_확장완료"), GetLoc.Get("아이템보관함확장됨"));
                }
                break;
            default:
                {
                    Debug.LogWarning(InventoryType + ":" + invenSize);
                }
                break;
        }
    }

    /// <summary>
    /// Tab buttons: each one rebuilds the screen for its tab through TapRefreshUI.
    /// </summary>
    void MessageItemTap() { TapRefreshUI(eInvenTapType.ITEM); }
    void MessageConsumableTap() { TapRefreshUI(eInvenTapType.CONSUMABLE); }
    #endregion NGUI_Method
}
