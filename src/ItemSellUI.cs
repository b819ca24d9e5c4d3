/*
 * Runs a sell screen over the player's inventory: it lists sellable items in a scrolling
 * five-column grid, lets the player pick up to twenty of them into a four-column sell grid, and
 * sends the picked set to the server. Init locates the scene objects, then ItemListRefresh
 * rebuilds the filtered, sorted item list and starts the coroutine that creates one box per entry.
 * SelectItem toggles an item in or out of itemSellList, and Co_CreateSelectItem adds it, keeping
 * the slot index, gold total, labels and sell button in step. The confirm callback sends the
 * request, and the result callback updates shared inventory, equipment, gem and gold state before
 * clearing the sell list and rebuilding the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;
using Server;

/// <summary>
/// Keeps two parallel sets of state: itemList with its boxes in itemBoxs for the inventory grid,
/// and itemSellList for the picked items. m_SellItemIndex and m_SellTotalGold must always match
/// itemSellList, so every add, remove or sale either updates them step by step or recomputes them
/// from scratch.
/// </summary>
public class ItemSellUI : BasicMainUI<ItemSellUI, ItemSellUIAttribute>
{
    private Transform menuMainItemListUI2;
    private Transform menuContentsUI;

    /// <summary>
    /// Template box that is cloned for every inventory entry and every sell entry. The clones are
    /// parented and positioned by this class.
    /// </summary>
    GameObject m_ItemBox;
    private Transform itemListParent;
    private Transform itemListSell;
    private GameObject itemListDot;

    ScrollPosition scrollPosition;
    UIScrollBar InvenScrollBar;
    /// <summary>
    /// Scroll camera for the inventory grid. ItemListRefresh resets its position and chooses its
    /// drag scale.
    /// </summary>
    UIDraggableCamera uIDraggableCamera;
    UIViewport uIViewport;
    Transform topLeft;
    Transform bottomRight;
    Transform cameraInitPosTr;
    UIAnchor m_ItemBoxUIAnchor;

    /// <summary>
    /// Second camera that shows the sell area. It is turned on and moved aside while the screen is
    /// open, and turned off and moved back to the origin in Clear.
    /// </summary>
    GameObject uICamera2;
    UIViewport uIViewport2;
    Transform topLeft2;
    Transform bottomRight2;

    [HideInInspector]
    public Transform uICameraPos;
    UILabel m_BgaSpaceCnt;
    UILabel m_BgaSpaceCnt2;
    UILabel m_SellItemCnt;
    UILabel m_lblSellTotalGold;

    UISprite m_imgSellBtnBG;
    UISprite m_imgSellBtnIcon;
    UILabel m_lblSellBtn;

    /// <summary>
    /// Grid slot that the next sell entry takes, counted from zero. It equals the number of entries
    /// after each add or recompute.
    /// </summary>
    int m_SellItemIndex = 0;
    /// <summary>
    /// Running sum of PriceSell times SellCount over itemSellList, shown with digit grouping and no
    /// decimals.
    /// </summary>
    int m_SellTotalGold = 0;

    Transform m_SelectItem;
    /// <summary>
    /// Becomes true after the first SettingPrefabs call, so the label and button lookups under this
    /// transform run only once.
    /// </summary>
    bool IsSettingPrefabs = false;

    /// <summary>
    /// Number of columns in the inventory grid.
    /// </summary>
    private readonly int m_LimitIndex = 5;
    /// <summary>
    /// Number of columns in the sell grid.
    /// </summary>
    private readonly int m_SellLimitIndex = 4;
    /// <summary>
    /// Most entries the sell list may hold, and the right-hand number shown in the "x / 20" label.
    /// </summary>
    private readonly int m_LimitSellCnt = 20;
    /// <summary>
    /// Sellable inventory items in ListOrder order. Index i here matches box i in itemBoxs and its
    /// grid slot.
    /// </summary>
    BetterList<InventorySlotData> itemList = new BetterList<InventorySlotData>();
    /// <summary>
    /// Box objects created for itemList. They are destroyed and cleared before each rebuild.
    /// </summary>
    BetterList<GameObject> itemBoxs = new BetterList<GameObject>();
    /// <summary>
    /// Items picked for sale, each with its box and count. An itemUID appears at most once, because
    /// SelectItem removes an entry when its item is clicked again.
    /// </summary>
    BetterList<ITEM_SELL_LIST> itemSellList = new BetterList<ITEM_SELL_LIST>();

    /// <summary>
    /// True once the list holds twenty entries or more. SelectItem then ignores new picks, but a
    /// click on an item that is already listed still removes it.
    /// </summary>
    public bool IsSellMaxCount()
    {
        return itemSellList.size >= m_LimitSellCnt;
    }

    /// <summary>
    /// Looks up every scene object the screen needs. The objects under MenuMainItemListUI2 and
    /// MenuContentsUI are looked up again on every call. The labels, scroll bar and sell-button
    /// parts under this transform are looked up only on the first call.
    /// </summary>
    private void SettingPrefabs()
    {

        // Both root objects must exist and be active when this runs. GameObject.Find returns null
        // otherwise, and reading .transform on that null throws.
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        menuContentsUI = GameObject.Find("MenuContentsUI").transform;

        uIDraggableCamera = menuMainItemListUI2.FindChild("Camera").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
        topLeft = menuContentsUI.FindChild("Camera/ItemAreaSellItem/TopLeft").transform;
        bottomRight = menuContentsUI.FindChild("Camera/ItemAreaSellItem/BottomRight").transform;
        cameraInitPosTr = menuContentsUI.FindChild("Camera/ItemAreaSellItem/CameraInitPos").transform;
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        uIViewport2 = menuMainItemListUI2.FindChild("Camera2").GetComponent<UIViewport>();
        topLeft2 = menuContentsUI.FindChild("Camera/ItemSellArea/TopLeft").transform;
        bottomRight2 = menuContentsUI.FindChild("Camera/ItemSellArea/BottomRight").transform;
        uICameraPos = menuMainItemListUI2.FindChild("Camera");
        uICamera2 = menuMainItemListUI2.FindChild("Camera2").gameObject;

        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/ItemBox").gameObject;
        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/ItemListInventory").transform;
        itemListSell = menuMainItemListUI2.FindChild("AnchorCenter/Panel/ItemListSell").transform;

        itemListDot = itemListParent.FindChild("Dot").gameObject;

        // The child lookups below are relative to this UI's own transform, so one lookup is enough
        // for the lifetime of this instance.
        if (IsSettingPrefabs == false)
        {
            // 상점 대상 아이템 갯수
            m_BgaSpaceCnt = transform.FindChild("ItemList/lblBgaSpace").GetComponent<UILabel>();
            m_BgaSpaceCnt2 = transform.FindChild("ItemList/lblBgaSpace2").GetComponent<UILabel>();

            // 판매 아이템 갯수
            m_SellItemCnt = transform.FindChild("SellItemList/SellCntLabels/lblSellCnt").GetComponent<UILabel>();
            m_lblSellTotalGold = transform.FindChild("SellItemList/SellTotalGold/lblTotalGoldCnt").GetComponent<UILabel>();

            scrollPosition = transform.FindChild("ScrollBar").GetComponent<ScrollPosition>();
            InvenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();

            m_imgSellBtnBG = transform.FindChild("SellItemList/SellBtn/ImageBtn").GetComponent<UISprite>();
            m_imgSellBtnIcon = transform.FindChild("SellItemList/SellBtn/SellImage").GetComponent<UISprite>();
            m_lblSellBtn = transform.FindChild("SellItemList/SellBtn/lblSell").GetComponent<UILabel>();


            IsSettingPrefabs = true;
        }

    }

    /// <summary>
    /// Opens the UI with the closer option and must run before any other public method, because
    /// SettingPrefabs fills the fields they use. The labels show the current sell list (normally "0
    /// / 20" and 0). The sell button starts disabled even if entries remain, and the inventory grid
    /// is then rebuilt.
    /// </summary>
    public void Init()
    {
        UIOpen( BasicMainUI<ItemSellUI, ItemSellUIAttribute>.OPTION.UICloser  );

        SettingPrefabs();

        // 판매 리스트 갯수 표시해 주기
        m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCnt);
        // The n0 format groups digits and shows no decimals, so a total of 12345 is shown as
        // 12,345 in a culture that uses commas.
        m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

        // The button starts disabled. Co_CreateSelectItem enables it once an entry exists.
        SellBtnActivation(false);

        ItemListRefresh();
    }

    /// <summary>
    /// Points both viewports at their corner markers and source camera, and puts the scroll camera
    /// back at its start position. It then rebuilds itemList and starts the box-building coroutine.
    /// The list must be built first, because the coroutine reads itemList and sizes the grid from
    /// it.
    /// </summary>
    private void ItemListRefresh()
    {
        itemListDot.SetActive(true);
        PopupListCamera.Show(true);

        uICamera2.SetActive(true);

        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        // The same ancestor camera is used as the source for both viewports and as the anchor
        // camera for the item box panel.
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        // Shifts the second camera sideways while the screen is open. Clear puts it back at (0, 0,
        // 0).
        uICamera2.transform.localPosition = new Vector3(273, -21, 0);

        uIViewport2.topLeft = topLeft2;
        uIViewport2.bottomRight = bottomRight2;
        uIViewport2.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // An active spring would keep moving the camera toward its old target after the position
        // below is set, so it is switched off first.
        SpringPosition sp = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if( sp != null ) sp.enabled = false;
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        
        // At a capacity of 25 or less, a zero drag scale stops dragging from moving the camera.
        // Above 25, the scale (0, 1) allows vertical dragging only.
        if (GHGlobal.instance.userInfo.maxHaveItemCount <= 25)
        {
            uIDraggableCamera.scale = new Vector2(0f, 0f);
        }
        else
        {
            uIDraggableCamera.scale = new Vector2(0f, 1f);
        }
        InvenScrollBar.gameObject.SetActive(true);
        // Runs synchronously, so itemList is complete before the coroutine below starts reading
        // it.
        TypeItem_Add_Sort();

        StartCoroutine(CreateItemBox());
    }


    /// <summary>
    /// Fills itemList from the global inventory and destroys the old boxes. An item is skipped if
    /// it is marked as liked, is not sellable, or has a sell price of zero. Public items are also
    /// skipped if they are attribute or soul stones, or if they are non-potions equipped by the
    /// Warrior, Archer or Magician. Class items are skipped if they are non-potions whose class or
    /// item type is missing from classAttributeMap, or which that class has equipped. The list is
    /// then sorted by ListOrder.
    /// </summary>
    void TypeItem_Add_Sort()
    {
        itemList.Clear();
        // The boxes are destroyed here so none stays tied to an item that is no longer in
        // itemList.
        DestroyItemBox();

        foreach (InventorySlotData item in GHGlobal.inventoryItemUIDMap.Values)
        {
            // Each continue inside the nested checks below skips to the next inventory item, so an
            // item is added only if it passes every check.
            if (GHGlobal.instance.likeItemList.Contains(item.itemUID) == true)
                continue;
            if (item.attribute.EnableSale == 0)
                continue;
            if (item.attribute.PriceSell == 0)
                continue;

            // Public items can be worn by any class, so each of the three class equip maps is
            // checked for this itemUID.
            if (item.attribute.EquipClass == ClassType.PC_Public)
            {
                if(item.attribute.ItemType == ITEM_TYPE.ATTRIBUTE_STONE) // 속성석은 인벤에서 표시되지 않음
                    continue;

                if(item.attribute.ItemType == ITEM_TYPE.SOUL_STONE)  // 영혼석은 인벤에서 표시되지 않음
                    continue;

                // Potions are never treated as equipped, so they go straight to the add below.
                if (item.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION)
                {
                    // Each map step is checked before it is read, so a class or item type that is
                    // missing only means no match.
                    if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Warrior) == true)
                    {
                        if (GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                        {
                            if (GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[item.attribute.ItemType] != null)
                            {
                                if (GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Archer) == true)
                    {
                        if (GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                        {
                            if (GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[item.attribute.ItemType] != null)
                            {
                                if (GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician) == true)
                    {
                        if (GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                        {
                            if (GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[item.attribute.ItemType] != null)
                            {
                                if (GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }
                }
                // Reached only when no class has this public item equipped, or when it is a
                // potion.
                itemList.Add(item);
            }
            // 서로 다른 직업이라면
            else
            {
                // A class item is compared only with the equip map of its own EquipClass.
                if (item.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION)
                {
                    // An item whose class has no entry is skipped and not listed. With debug
                    // logging on, its attribute is written to the log.
                    if (!GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass))
                    {
                        if (GHGlobal.ShowDebugLog)
                            UnityEngine.Debug.Log(string.Format("GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass) == false :: {0}", item.attribute));
                        continue;
                    }
                    // A non-potion type that the class's equip map does not know is skipped, with
                    // a warning logged.
                    if (!GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap.ContainsKey(item.attribute.ItemType))
                    {
                        Debug.LogWarning(string.Format("{0}, {1}", item.id, item.itemUID, item.attribute.Name));
                        continue;
                    }

                    if (GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass) == true)
                    {
                        if (GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap[item.attribute.ItemType] != null)
                        {
                            if (GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                            {
                                if (GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }
                }

                itemList.Add(item);
            }
        }

        // Sorts in ascending ListOrder, so an item with ListOrder 3 comes before one with 7. This
        // order decides each item's grid slot.
        itemList.Sort((p1, p2) => { return p1.attribute.ListOrder.CompareTo(p2.attribute.ListOrder); });
    }

    /// <summary>
    /// Rebuilds the inventory grid one box at a time and waits for each box's Init (and any
    /// new-item icon) before it places the box. The header counts inventory items against capacity,
    /// and the second label shows how many are sellable. After the loop, the scroll bar and scroll
    /// range are sized from the last row that was used.
    /// </summary>
    IEnumerator CreateItemBox()
    {
        // Counts inventory items using the stone and equipped-item rules only, without the like,
        // sale-flag or price filters. This count can therefore be larger than itemList.size.
        int invenItemCount = 0;

        // Repeats the equipped-item checks of TypeItem_Add_Sort, but only counts the items that
        // pass.
        foreach (InventorySlotData item in GHGlobal.inventoryItemUIDMap.Values)
        {
            if (item.attribute.EquipClass == ClassType.PC_Public)
            {
                if (item.attribute.ItemType == ITEM_TYPE.ATTRIBUTE_STONE) // 속성석은 인벤에서 표시되지 않음
                    continue;

                if (item.attribute.ItemType == ITEM_TYPE.SOUL_STONE)  // 영혼석은 인벤에서 표시되지 않음
                    continue;

                if (item.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION)
                {
                    if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Warrior) == true)
                    {
                        if (GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                        {
                            if (GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[item.attribute.ItemType] != null)
                            {
                                if (GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Archer) == true)
                    {
                        if (GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                        {
                            if (GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[item.attribute.ItemType] != null)
                            {
                                if (GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician) == true)
                    {
                        if (GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                        {
                            if (GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[item.attribute.ItemType] != null)
                            {
                                if (GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }
                }

                invenItemCount++;
            }
            else
            {
                if (item.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION)
                {
                    if (!GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass))
                    {
                        if (GHGlobal.ShowDebugLog)
                            UnityEngine.Debug.Log(string.Format("GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass) == false :: {0}", item.attribute));
                        continue;
                    }
                    if (!GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap.ContainsKey(item.attribute.ItemType))
                    {
                        Debug.LogWarning(string.Format("{0}, {1}", item.id, item.itemUID, item.attribute.Name));
                        continue;
                    }

                    if (GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass) == true)
                    {
                        if (GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap[item.attribute.ItemType] != null)
                        {
                            if (GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap.ContainsKey(item.attribute.ItemType) == true)
                            {
                                if (GHGlobal.classAttributeMap[item.attribute.EquipClass].equipItemMap[item.attribute.ItemType].itemUID == item.itemUID) // 내 인벤의 아이템 uid가 현재 착용하고 있는 아이템이다.
                                {
                                    continue;
                                }
                            }
                        }
                    }
                }

                invenItemCount++;
            }
        }

        // Shows a capacity line of the form "label ( count / maxHaveItemCount )", built from the
        // count above.
        m_BgaSpaceCnt2.text = string.Format("{0} ( {1} / {2} )", GetLoc.Get("인벤토리"), invenItemCount, GHGlobal.instance.userInfo.maxHaveItemCount);
        // Shows the number of entries in itemList, between two localized texts.
        m_BgaSpaceCnt.text = string.Format("{0} {1}{2}", GetLoc.Get("판매가능 개수"), itemList.size, GetLoc.Get("개"));
        // Destroys any boxes left over from an earlier run before new ones are made.
        DestroyItemBox();

        int lastIndex = 0;
        int lastLine = 0;

        bool isScroll = true;
        for (int i = 0; i < itemList.size; ++i)
        {
            // Each clone is added to itemBoxs straight away, so DestroyItemBox can remove it even
            // if a rebuild starts before this coroutine ends.
            GameObject obj = (GameObject)TG.Instantiate(m_ItemBox);
            itemBoxs.Add(obj);

            ShopItemBox itemBox = obj.GetComponent<ShopItemBox>();
            // Waits for the box's own Init coroutine before the gem, icon and position steps run
            // on it.
            yield return StartCoroutine(itemBox.Init(itemList[i], isScroll));
            // Items whose UID is in the new-item alarm list get an icon. Its asset bundle is
            // loaded first, then the icon is instantiated, parented to the box and put on the
            // box's layer so the same camera draws it.
            if (GHGlobal.instance.newItemAlarm.Contains(itemList[i].itemUID))
			{
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
                GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
                newIcon.transform.parent = itemBox.transform;
                NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
                newIcon.layer = newIcon.transform.parent.gameObject.layer;
                newIcon.transform.localPosition = new Vector3(15f, 30, -45f);

                UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();

                sprite.depth = 19;
                sprite.MakePixelPerfect();
                itemBox.newIcon = newIcon;
            }
            // 보석 장착 슬롯을 활성화
            // 보석이 왼쪽에만 장착 되어 있을 경우
            // 보석이 왼쪽정렬로 장착되어있을 경우
            if (itemList[i].attribute.ItemType == ITEM_TYPE.ARMOR || itemList[i].attribute.ItemType == ITEM_TYPE.WEAPON)
            {
                // The eid values choose which gem sprite is shown in each slot. The leftStyle,
                // midStyle and rightStyle values below decide how many slots are shown and where.
                int leftEid = (int)itemList[i].eidGemLeftStyle;
                int midEid = (int)itemList[i].eidGemMidStyle;
                int rightEid = (int)itemList[i].eidGemRightStyle;
                GemInventorySlotData gemInfo = null;

                // Slots are opened from left to right. Mid is checked only when left is above
                // zero, and right only when mid is. When leftStyle is zero, the gem slot objects
                // are left as they are.
                if (itemList[i].leftStyle > 0)
                {
                    itemBox.gemSlot.SetActive(true);
                    if (itemList[i].midStyle > 0)
                    {
                        if (itemList[i].rightStyle > 0)
                        {
                            // With three slots, they sit at x = -14, 0 and 14, so the row stays
                            // centred.
                            itemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(-14f, 0f, 0f);
                            itemBox.gemSlot2.transform.parent.transform.localPosition = new Vector3(0f, 0f, 0f);
                            itemBox.gemSlot3.transform.parent.transform.localPosition = new Vector3(14f, 0f, 0f);
                            itemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot2.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot3.transform.parent.gameObject.SetActive(true);
                        }
                        else
                        {
                            // With two slots, they sit at -7 and 7, and the third is hidden.
                            itemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(-7f, 0f, 0f);
                            itemBox.gemSlot2.transform.parent.transform.localPosition = new Vector3(7f, 0f, 0f);
                            itemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot2.transform.parent.gameObject.SetActive(true);
                            itemBox.gemSlot3.transform.parent.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // With one slot, it is centred at 0, and the other two are hidden.
                        itemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(0f, 0f, 0f);
                        itemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
                        itemBox.gemSlot2.transform.parent.gameObject.SetActive(false);
                        itemBox.gemSlot3.transform.parent.gameObject.SetActive(false);
                    }
                }

                // An eid above zero is looked up in the gem inventory map to pick the slot sprite.
                // Otherwise that slot's sprite is turned off.
                if (leftEid > 0)
                {                    
                    gemInfo = GHGlobal.inventoryGemUIDMap[leftEid];
                    itemBox.gemSlot1.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                    itemBox.gemSlot1.enabled = true;
                }
                else
                    itemBox.gemSlot1.enabled = false;

                if (midEid > 0)
                {
                    gemInfo = GHGlobal.inventoryGemUIDMap[midEid];
                    itemBox.gemSlot2.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                    itemBox.gemSlot2.enabled = true;
                }
                else
                    itemBox.gemSlot2.enabled = false;

                if (rightEid > 0)
                {
                    gemInfo = GHGlobal.inventoryGemUIDMap[rightEid];
                    itemBox.gemSlot3.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                    itemBox.gemSlot3.enabled = true;
                }
                else
                    itemBox.gemSlot3.enabled = false;
            }

            // Boxes whose index is at or beyond the player's capacity are drawn with the dark
            // overlay. For example, with a capacity of 30, boxes 30 and above are darkened.
            if (i >= GHGlobal.instance.userInfo.maxHaveItemCount)
            {

                itemBox.spriteBlack.enabled = true;
            }

            // Converts the list index to a column and row in a five-wide grid. For i = 7, that is
            // column 2 and row 1.
            lastIndex = i % m_LimitIndex;
            lastLine = i / m_LimitIndex;


            obj.transform.parent = itemListParent;

            // Slots are 100 units apart, starting at x = -320 and y = -35. For i = 7, the box goes
            // to (-120, -135).
            obj.transform.localPosition = new Vector3((float)(lastIndex * 100 - 320), (float)(-1 * lastLine * 100 - 35), 0f);
            obj.transform.localScale = Vector3.one;

            obj.SetActive(true);

        }

        // lastLine is the row index of the last box, not the row count. With 12 items the last i
        // is 11, giving row 2 and a height of 200. With one item or none, the height is 0.
        float itemListHeight = 100 * lastLine;

        // The scroll bar and the scroll range are both sized from the same height, so the bar and
        // the scroll limits agree.
        scrollPosition.SetScrollbarSize(itemListHeight, InvenScrollBar, topLeft, bottomRight, false);
        scrollPosition.InitHeight(itemListParent.position.y,
                                    itemListHeight,
                                    uIViewport);

        InvenScrollBar.alpha = (isScroll == false ? 0 : 1);
    }

    /// <summary>
    /// Called when an inventory box is clicked. If the item is already listed for sale, it is taken
    /// out, and the grid, total and button are updated. Otherwise it is added, unless the list is
    /// full. A stack of more than one opens the quantity window in MultipleSell mode. A single item
    /// is added at once with a count of 1.
    /// </summary>
    public void SelectItem(InventorySlotData itemAttribute, Transform selectItem)
    {
        // Matching is by itemUID, so a click on an item that is already listed always removes it
        // instead of adding it again.
        foreach (ITEM_SELL_LIST info in itemSellList)
        {
            if (info.SlotItemInfo.itemUID == itemAttribute.itemUID)
            {
                selectItem.FindChild("IsSelectedMark").gameObject.SetActive(false);
                Destroy(info.ItemBox);

                // The method returns right after this removal, so the foreach never moves on over
                // the changed list.
                itemSellList.Remove(info);

                // Moves the remaining boxes into consecutive slots and recomputes the gold total
                // from the entries that are left.
                ResetSellItemListPos_TotalGold();

                // 판매 리스트 갯수 표시해 주기
                m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCnt);
                m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

                if (itemSellList.size <= 0)
                {
                    SellBtnActivation(false);
                }
                else
                {
                    SellBtnActivation(true);
                }

                // A click that removes an entry never goes on to add the item again.
                return;
            }
        }

        // A new pick is ignored when twenty entries are already listed.
        if (IsSellMaxCount() == true)
        {
            return;
        }

        m_SelectItem = selectItem;

        // For a stack, the quantity is chosen in the sell window. m_SelectItem is set first, so
        // the selection mark can be shown once an entry is created for this box.
        if (itemAttribute.count > 1)
        {
            GHSingleton<ItemSellWindow, ItemSellWindowAttribute>.instance.Init(itemAttribute, ItemSellWindow.SellUIType.MultipleSell);            
        }
        else
        {
            // The coroutine is started without a count, so the entry gets a SellCount of 1.
            StartCoroutine(Co_CreateSelectItem(itemAttribute));
        }
    }

    /// <summary>
    /// Adds one sell entry for an item. m_SelectItem must already be set, because its selection
    /// mark is turned on here. A count of 0 means one unit, and any other value is shown on the
    /// box. The entry is added to the list before the box finishes its Init. The box is then placed
    /// in the next slot of the four-column grid, its collider is turned off, and the total, labels
    /// and button are updated.
    /// </summary>
    public IEnumerator Co_CreateSelectItem(InventorySlotData itemAttribute, short nSellCount = 0)
    {
        bool temp = false;
        ITEM_SELL_LIST NewSellITem = new ITEM_SELL_LIST();

        GameObject ItemBox = (GameObject)TG.Instantiate(m_ItemBox);
        ShopItemBox shopItemBox = ItemBox.GetComponent<ShopItemBox>();

        // The count label is written only for an explicit count. Single picks keep whatever Init
        // shows.
        if (nSellCount != 0)
            shopItemBox.count.text = string.Format("{0}", nSellCount);

        // The mark goes on the clicked inventory box, which SelectItem stored in m_SelectItem.
        m_SelectItem.FindChild("IsSelectedMark").gameObject.SetActive(true);

        NewSellITem.SlotItemInfo = itemAttribute;
        NewSellITem.ItemBox = ItemBox;
        // A count of 0 becomes 1, so the gold math and the request below never use a zero
        // quantity.
        NewSellITem.SellCount = nSellCount == 0 ? (short)1 : nSellCount;

        // The entry is listed before the yield, so IsSellMaxCount counts it while its box is still
        // loading.
        itemSellList.Add(NewSellITem);

        // Passes false as the second Init argument, where the inventory grid passes isScroll.
        yield return StartCoroutine(shopItemBox.Init(itemAttribute, temp));

        // The count is written again once Init has run, so the label holds nSellCount at the end.
        if (nSellCount != 0)
            shopItemBox.count.text = string.Format("{0}", nSellCount);  

        // Four columns with a spacing of 77. For slot 5, that is column 1 and row 1, so the box
        // goes to (77, -77).
        int lastIndex = m_SellItemIndex % m_SellLimitIndex;
        int lastLine = m_SellItemIndex / m_SellLimitIndex;


        ItemBox.transform.parent = itemListSell;
        ItemBox.layer = itemListSell.gameObject.layer;
        ItemBox.transform.localPosition = new Vector3((float)(lastIndex * 77), (float)(-1 * lastLine * 77), 0f);

        // Sell boxes are drawn at 80% of the template size.
        ItemBox.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        ItemBox.SetActive(true);

        // With its collider off, the copy in the sell grid does not receive clicks. An item is
        // taken out by clicking its inventory box again.
        BoxCollider bc = ItemBox.GetComponent<BoxCollider>();

        if (bc != null)
            bc.enabled = false;

        // Slot numbers keep counting up here. Only a removal, through
        // ResetSellItemListPos_TotalGold, closes the gaps.
        m_SellItemIndex++;

        // Adds price times count. With a PriceSell of 150 and a SellCount of 3, the total grows by
        // 450.
        m_SellTotalGold += (itemAttribute.attribute.PriceSell * NewSellITem.SellCount);

        // 판매 리스트 갯수 표시해 주기
        m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCnt);
        m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

        if (itemSellList.size <= 0)
        {
            SellBtnActivation(false);
        }
        else
        {
            SellBtnActivation(true);
        }
    }

    /// <summary>
    /// Rebuilds the slot positions and the gold total from itemSellList alone, in list order. This
    /// keeps the grid without gaps after an entry is removed, and makes the total match the
    /// remaining entries.
    /// </summary>
    private void ResetSellItemListPos_TotalGold()
    {
        // Both counters start from zero, because the loop rebuilds them one entry at a time.
        m_SellItemIndex = 0;
        m_SellTotalGold = 0;

        foreach (ITEM_SELL_LIST info in itemSellList)
        {
            int lastIndex = m_SellItemIndex % m_SellLimitIndex;
            int lastLine = m_SellItemIndex / m_SellLimitIndex;

            info.ItemBox.transform.localPosition = new Vector3( (float)(lastIndex * 77), (float)(-1 * lastLine * 77), 0f);
            m_SellItemIndex++;

            // After the loop, m_SellItemIndex equals the entry count, ready for the next add.
            m_SellTotalGold += info.SlotItemInfo.attribute.PriceSell * info.SellCount;
        }
    }

    /// <summary>
    /// Opens a modal yes/no box before selling. If any listed item has a gem eid above zero, it
    /// shows the gem warning text instead of the plain sell warning. Both boxes send the answer to
    /// SellConfirmBoxCB.
    /// </summary>
    private void MessageSell()
    {
        bool gemEquip = false;
        // Stops at the first entry with any gem eid, since one match is enough to pick the gem
        // warning.
        foreach (ITEM_SELL_LIST sell in itemSellList)
        {
            if (sell.SlotItemInfo.eidGemLeftStyle > 0 || sell.SlotItemInfo.eidGemMidStyle > 0 || sell.SlotItemInfo.eidGemRightStyle > 0)
            {                
                gemEquip = true;
                break;
            }
        }

        // Only the message text differs between the two branches. The callback and modal type are
        // the same.
        if (gemEquip)
        {
            gemEquip = false;
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                    .ShowConfirmUI(SellConfirmBoxCB,
                                    GetLoc.Get("_판매확인"),
                                    GetLoc.Get("_보석장착된아이템판매경고"),
                                    Modalable.ModalType.Modal);            
        }
        else
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                    .ShowConfirmUI(SellConfirmBoxCB,
                                    GetLoc.Get("_판매확인"),
                                    GetLoc.Get("_아이템판매경고"),
                                    Modalable.ModalType.Modal);
          
        }
    }

    /// <summary>
    /// Only a Yes answer sends the sale. Any other answer leaves the sell list and the screen
    /// unchanged.
    /// </summary>
    private void SellConfirmBoxCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                {
                    // One request row is built per entry, holding its UID, the chosen count and
                    // the unit sell price.
                    List<SELL_ITEMS_INFO> items = new List<SELL_ITEMS_INFO>();

                    foreach (ITEM_SELL_LIST NewSellITem in itemSellList)
                    {
                        SELL_ITEMS_INFO newItems = new SELL_ITEMS_INFO();

                        newItems.eidItem = NewSellITem.SlotItemInfo.itemUID;
                        newItems.sItemSellCount = NewSellITem.SellCount;
                        // Sends the unit price, not price times count.
                        newItems.nItemSellPrice = NewSellITem.SlotItemInfo.attribute.PriceSell;

                        items.Add(newItems);
                    }

					// The reply arrives in SellItemsResultCB, which applies the sale locally.
					ServerMessage.instance.SellItems(items, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_ITEM, SellItemsResultCB);                    
                    break;
                }
            // Other answers do nothing, so the player can keep changing the list.
            default:
                {
                    break;
                }
        }        
    }

    /// <summary>
    /// Applies a server sell result. Any result other than 1 shows a network error and returns with
    /// nothing changed, so the list can be sent again. On success, the gold from the reply is
    /// added. Fully sold stacks are removed from the inventory and unequipped from any class, and
    /// gems in sold weapons and armour are removed. Partly sold stacks lose the sold count. The
    /// sell list and counters are then cleared, the result popup is shown and the grid is rebuilt.
    /// </summary>
    private void SellItemsResultCB(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_RESULT_SELL_ITEM packet = new Server.MsgStruct.SMESSAGE_RESULT_SELL_ITEM(byteData);
        // Only logs an error when no singleton instance exists. The method goes on processing the
        // reply either way.
        if (GHSingleton<ItemSellUI, ItemSellUIAttribute>.IsInitInstance == false)
            Debug.LogError("ItemSellUI.instance == null");

        // The reply code must be exactly 1 to count as a success.
        if (packet.nResult != 1)
        {
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_Network_Error"), GetLoc.Get("_Network_Error"), Modalable.ModalType.Modal);			
			return;
        }

        // The gold comes from the price in the reply, not from m_SellTotalGold.
        GHGlobal.instance.UserGold += packet.nSellPrice;

        // 판매 처리
        foreach (ITEM_SELL_LIST sell in itemSellList)
        {
            // Selling a whole stack removes the item. For example, a count of 5 with a SellCount
            // of 5 removes it, while a SellCount of 3 leaves 2.
            if ((int)sell.SlotItemInfo.count == (int)sell.SellCount)
            {
                GHGlobal.inventoryItemUIDMap.Remove(sell.SlotItemInfo.itemUID);

                // Only the types listed below can be equipped, so only they are checked against
                // the three class equip maps.
                switch (sell.SlotItemInfo.attribute.ItemType)
                {
                    case ITEM_TYPE.WEAPON:
                    case ITEM_TYPE.ARMOR:
                    case ITEM_TYPE.NECKLACE:
                    case ITEM_TYPE.EARRING:
                    case ITEM_TYPE.RING:
                    case ITEM_TYPE.POTION1:
                    case ITEM_TYPE.POTION2:
                    case ITEM_TYPE.Skin:
                        {
                            // Each class and ITEM_TYPE key is checked before it is read, since a
                            // class or its equip map may lack the entry.
                            Dictionary<ITEM_TYPE, Client.InventorySlotData> e = GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Warrior) ? GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap : null;

                            // An item is removed only from a class whose slot for this type holds
                            // this same sold item.
                            if (e != null && e.ContainsKey(sell.SlotItemInfo.attribute.ItemType) && e[sell.SlotItemInfo.attribute.ItemType] == sell.SlotItemInfo)
                            {
                                GHGlobal.classAttributeMap[ClassType.PC_Warrior].RemoveEquipItem(sell.SlotItemInfo);
                            }
                            
                            Dictionary<ITEM_TYPE, Client.InventorySlotData> e2 = GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Archer) ? GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap : null;
                            if (e2 != null && e2.ContainsKey(sell.SlotItemInfo.attribute.ItemType) && e2[sell.SlotItemInfo.attribute.ItemType] == sell.SlotItemInfo)
                            {
                                // The Archer and Magician matches call RemoveEquipItem on the
                                // class that has the item equipped.
                                GHGlobal.classAttributeMap[ClassType.PC_Archer].RemoveEquipItem(sell.SlotItemInfo);
                            }
                            
                            Dictionary<ITEM_TYPE, Client.InventorySlotData> e3 = GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician) ? GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap : null;
                            if (e3 != null && e3.ContainsKey(sell.SlotItemInfo.attribute.ItemType) && e3[sell.SlotItemInfo.attribute.ItemType] == sell.SlotItemInfo)
                            {
                                GHGlobal.classAttributeMap[ClassType.PC_Magician].RemoveEquipItem(sell.SlotItemInfo);
                            }
                        }
                        break;
                    default:
                        break;
                }

                // 장착 중인 보석이 있다면 인벤에서 제거한다.
                if (sell.SlotItemInfo.attribute.ItemType == ITEM_TYPE.WEAPON || sell.SlotItemInfo.attribute.ItemType == ITEM_TYPE.ARMOR)
                {
                    // Each gem eid above zero is removed from the gem inventory, so gems are
                    // removed along with the weapon or armour that holds them.
                    if (sell.SlotItemInfo.eidGemLeftStyle > 0)
                    {
                        GHGlobal.inventoryGemUIDMap.Remove(sell.SlotItemInfo.eidGemLeftStyle);
                    }
                    if (sell.SlotItemInfo.eidGemMidStyle > 0)
                    {
                        GHGlobal.inventoryGemUIDMap.Remove(sell.SlotItemInfo.eidGemMidStyle);
                    }
                    if (sell.SlotItemInfo.eidGemRightStyle > 0)
                    {
                        GHGlobal.inventoryGemUIDMap.Remove(sell.SlotItemInfo.eidGemRightStyle);
                    }
                }                
            }
            // 갯수만 줄인다
            else
            {
                // A partial sale keeps the item under the same UID and only lowers its count. For
                // example, a count of 10 minus 3 leaves 7.
                sell.SlotItemInfo.count -= sell.SellCount;
            }
        }

        // Destroys the sell boxes and empties the list before the counters below are reset.
        DestroySellItemBox();
        itemSellList.Release();

        // 판매 리스트 갯수 표시해 주기
        m_SellItemIndex = 0;
        // With the list now empty, the labels show "0 / 20" and 0, and the button is disabled.
        m_SellTotalGold = 0;
        m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCnt);
        m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

        // The list was emptied just above, so this takes the disable branch.
        if (itemSellList.size <= 0)
        {
            SellBtnActivation(false);
        }
        else
        {
            SellBtnActivation(true);
        }

        // The popup shows the gold amount from the server reply, formatted with digit grouping.
        GHSingleton<SellResultConfirm, SellResultConfirmAttribute>.instance.ShowConfirm(null, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료 되었습니다."), GetLoc.Get("획득 골드"), string.Format("{0:n0}", packet.nSellPrice), "IconGold");
        // Rebuilds the inventory grid from the updated inventory, so sold and unequipped items
        // come out of the list and their counts are brought up to date.
        ItemListRefresh();
    }

    /// <summary>
    /// Destroys every inventory box and empties itemBoxs. itemList itself is left as it is.
    /// </summary>
    void DestroyItemBox()
    {
        if(itemBoxs != null)
        {
            foreach (GameObject obj in itemBoxs)
            {
                Destroy(obj);
            }

            itemBoxs.Clear();
        }
        
    }

    /// <summary>
    /// Destroys each sell entry's box when it still exists and empties itemSellList. The slot index
    /// and the gold total are left as they are.
    /// </summary>
    void DestroySellItemBox()
    {
        if (itemSellList != null)
        {
            foreach (ITEM_SELL_LIST itemSellObj in itemSellList)
            {
                if (itemSellObj.ItemBox)
                {
                    Destroy(itemSellObj.ItemBox);
                }
            }

            // After this, itemSellList.size is 0. Callers reset m_SellItemIndex and
            // m_SellTotalGold themselves.
            itemSellList.Clear();
        }
    }


    /// <summary>
    /// One sell entry: the inventory item, its box in the sell grid, and how many units to sell.
    /// Because it is a struct, the foreach loops get copies of each entry.
    /// </summary>
    public struct ITEM_SELL_LIST
    {
        public InventorySlotData SlotItemInfo;
        public GameObject ItemBox;
        /// <summary>
        /// Number of units to sell, 1 for single picks. SellItemsResultCB compares it with the
        /// item's count to choose between removing the item and lowering its count.
        /// </summary>
        public short SellCount;
    };

    /// <summary>
    /// Tears the screen down on close. It destroys both box sets, releases the three lists, resets
    /// the counters, hides the selection slot and item info, and turns off the second camera and
    /// the dot and moves the camera back. It returns true.
    /// </summary>
    protected override bool Clear()
    {
        DestroyItemBox();
        DestroySellItemBox();

        // The boxes are destroyed before the lists are released, so no box is left without a list
        // entry pointing to it.
        itemList.Release();
        itemBoxs.Release();
        itemSellList.Release();

        
        m_SellItemIndex = 0;
        m_SellTotalGold = 0;
        SelectSlot.Show(false);

        // The inventory menu button is reset only when MenuBtnUI exists and the attack menu's
        // isFullInvenCheck flag is false.
        if (MenuBtnUI.instance != null && GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>.instance.isFullInvenCheck == false)
        {
            MenuBtnUI.SetButton(MenuMainCastle.UIType.InventoryMenu, false);
        }

        if (MiniItemInfo.instance != null)
        {
            MiniItemInfo.instance.HideItemInfo();
        }

        // Undoes the camera changes made in ItemListRefresh, so the second camera is off and back
        // at the origin.
        uICamera2.SetActive(false);
        itemListDot.SetActive(false);
        uICamera2.transform.localPosition = new Vector3(0, 0, 0);

        return true;
    }

    /// <summary>
    /// Turns the sell button on or off. Off disables its collider so clicks are ignored and fades
    /// the background, icon and label to half alpha. On enables the collider and brings all three
    /// back to full alpha.
    /// </summary>
    private void SellBtnActivation(bool b)
    {
        if (b)
        {
            m_imgSellBtnBG.GetComponent<BoxCollider>().enabled = true;

            m_imgSellBtnBG.alpha = 1.0f;
            m_imgSellBtnIcon.alpha = 1.0f;
            m_lblSellBtn.alpha = 1.0f;
        }
        else
        {
            m_imgSellBtnBG.GetComponent<BoxCollider>().enabled = false;

            m_imgSellBtnBG.alpha = 0.5f;
            m_imgSellBtnIcon.alpha = 0.5f;
            m_lblSellBtn.alpha = 0.5f;
        }
    }
}
