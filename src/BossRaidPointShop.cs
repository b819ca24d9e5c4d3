/*
 * Runs the boss raid point shop panel. Init looks up the scene and child widgets, then ClearInfo
 * empties the detail area and a coroutine waits for user info before building a five-column grid
 * of shop boxes from item attributes whose Register equals 2. Picking a box calls
 * CurrentSelectBox, which marks the box and fills the detail area through ShowItemInfo; the buy
 * button is enabled only when the player's matching balance covers the price. The buy messages
 * check the balance again and open either the trade confirm dialog or a shortage notice. The panel
 * registers a closer on enable, and on disable or destroy it destroys the boxes it spawned.
 */
using UnityEngine;
using System.Collections;
using Client;
using System.Collections.Generic;


public class BossRaidPointShop : GHSingleton<BossRaidPointShop, BossRaidPointShopAttribute>
{
    /// <summary>
    /// Slot data for each shop item, refilled from item attributes on every refresh and sorted by
    /// ListOrder; index i matches the i-th spawned box.
    /// </summary>
    private List<Client.InventorySlotData> itemlist = new List<Client.InventorySlotData>();
    private List<GuardianInfo> sortedGuardianList = new List<GuardianInfo>();


    private GameObject m_ItemBox;
    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;
    private Transform cameraInitPosTr;
    private Transform topLeft;
    private Transform bottomRight;
    private Transform itemListParent;
    private UIAnchor m_ItemBoxUIAnchor;

    private GameObject itemIconBg;
    private UITexture itemIcon;
    private TextMesh itemName;
    private UILabel itemRaidPointPrice;
    private UILabel itemCrystalPrice;
    private Transform btnBuyByPoint;
    private Transform btnBuyByCrystal;
    private UILabel raidPoint;
    private UILabel explanation;
    private Transform btnRefresh;
    /// <summary>
    /// Spawned shop boxes, created lazily in SettingPrefabs; DestroyItemBox destroys every entry
    /// and empties the list.
    /// </summary>
    private BetterList<GameObject> itemBoxs;
    /// <summary>
    /// While false, SettingPrefabs repeats the lookups under this panel's own transform; the scene
    /// lookups above that block run on every call.
    /// </summary>
    private bool IsSettingPrefabs = false;

    /// <summary>
    /// Box whose item is shown in the detail area and read by the buy handlers; null until the
    /// first selection.
    /// </summary>
    private RaidPointShopItem seletedBox;

    private void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        // The closer is keyed by this object's instance ID so that OnDisable can remove the same
        // entry; triggering it runs MessageClose.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    private void OnDisable()
    {
        // Removing the closer and destroying the spawned boxes here means a hidden panel keeps no
        // boxes; the next refresh builds them again.
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        DestroyItemBox();
    }

    private void OnDestroy()
    {
        DestroyItemBox();
        // Clears the static reference only if it still points at this object, so a newer instance
        // is left alone.
        if (m_instance == this)
        {
            instance = null;
        }
        if (itemBoxs != null)
        {
            itemBoxs.Release();
            itemBoxs = null;
        }
    }

    private void SettingPrefabs()
    {
        // Created once and reused; DestroyItemBox empties it between refreshes.
        if (itemBoxs == null)
            itemBoxs = new BetterList<GameObject>();

        // The list grid and the scroll area sit under these two scene objects, which are found by
        // name rather than under this panel.
        Transform itemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        Transform contentUI2 = GameObject.Find("MenuContentsUI2").transform;

        itemListParent = itemListUI2.FindChild("AnchorCenter/Panel/RaidPointShopItemList");
        // Template box that RefreshAttributeStoneItems clones once for each shop item.
        m_ItemBox = itemListUI2.FindChild("AnchorCenter/Panel/RaidPointShopItem").gameObject;

        m_ItemBoxUIAnchor = itemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        uIDraggableCamera = itemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
        uIViewport = itemListUI2.Find("Camera").GetComponent<UIViewport>();
        // Corners and start position of the scrollable shop area; RefreshItemList hands them to
        // the viewport and the draggable camera.
        topLeft = contentUI2.FindChild("Camera/BossRaidPointShopArea/TopLeft");
        bottomRight = contentUI2.FindChild("Camera/BossRaidPointShopArea/BottomRight").transform;
        cameraInitPosTr = contentUI2.FindChild("Camera/BossRaidPointShopArea/CameraInitPos").transform;

        if (!IsSettingPrefabs)
        {
            itemIcon = transform.FindChild("ItemInfo/ItemIcon").GetComponent<UITexture>();
            itemIconBg = transform.FindChild("ItemInfo/ItemIconBg").gameObject;
            itemName = transform.FindChild("ItemInfo/ItemName").GetComponent<TextMesh>();
            explanation = transform.FindChild("ItemInfo/ItemExplanation").GetComponent<UILabel>();
            btnBuyByPoint = transform.FindChild("ItemInfo/BtnBuyByPoint");
            btnBuyByCrystal = transform.FindChild("ItemInfo/BtnBuyByCrystal");
            itemRaidPointPrice = btnBuyByPoint.FindChild("ItemPrice").GetComponent<UILabel>();
            itemCrystalPrice = btnBuyByCrystal.FindChild("ItemPrice").GetComponent<UILabel>();
            raidPoint = transform.FindChild("RaidPointGroup/RaidPoint").GetComponent<UILabel>();
        }
    }

    public void Init()
    {
        // Must run first, because raidPoint and the other detail widgets used below are assigned
        // inside it.
        SettingPrefabs();

        StagePropertie.RegisteUnload(this, false);

        // The point total starts at zero; the n0 format adds group separators, so 12345 would show
        // as "12,345 p" under an English culture.
        raidPoint.text = string.Format("{0:n0} p", 0);

        MessageTabAttributeStone();
    }

    public void ClearInfo()
    {
        // Besides hiding both buy buttons, this dims them and turns off their colliders, so a
        // button shown again stays untappable until ShowItemInfo enables it.
        btnBuyByCrystal.gameObject.SetActive(false);
        btnBuyByPoint.gameObject.SetActive(false);

        EnableBuyBtn(btnBuyByPoint, false);
        EnableBuyBtn(btnBuyByCrystal, false);

        itemIcon.enabled = false;
        itemIconBg.SetActive(false);
        itemName.text = string.Empty;
        itemRaidPointPrice.text = string.Empty;
        itemCrystalPrice.text = string.Empty;
        explanation.text = string.Empty;

        // Only the selection mark is cleared; seletedBox keeps its reference.
        if (seletedBox != null)
        {
            seletedBox.IsSelectedMark(false);
        }
    }

    /// <summary>
    /// Coroutine started from MessageTabAttributeStone; it sets up scrolling and delays the rebuild
    /// until user data exists.
    /// </summary>
    IEnumerator RefreshItemList()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("AttributeStoneTap Click");
        }

        // Binds the viewport to the shop area corners, and binds both the viewport and the anchor
        // to the Camera component of the object that TG.FindParent returns for "Camera".
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Resets scrolling to the start position; a zero x scale stops drags from moving the
        // camera sideways and leaves vertical scrolling.
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        uIDraggableCamera.scale = new Vector2(0f, 1f);

        uIDraggableCamera.Press(true);

        // Checks once per frame until the user info is loaded; the rebuild below runs only after
        // that.
        while (GHGlobal.instance.userInfo == null)
        {
            yield return null;
        }
        // The lists and the old boxes are cleared first so that repeated refreshes do not append
        // duplicates.
        itemlist.Clear();
        sortedGuardianList.Clear();


        DestroyItemBox();

        RefreshAttributeStoneItems();
    }

    private void RefreshAttributeStoneItems()
    {
        foreach (GlobalData.NormalItemAttribute item in GlobalData.instance.itemAttributesMap.Values)
        {
            // Only attributes with Register equal to 2 go into the shop; every other entry is
            // skipped.
            if (item.Register != 2)
            {
                continue;
            }
            Client.InventorySlotData templete = new Client.InventorySlotData(item, item.BundleCount, 0, 0);

            itemlist.Add(templete);
        }

        // Sorts in ascending ListOrder, so an item with ListOrder 1 comes before one with 3;
        // List.Sort is not stable, so items with equal values can come out in any order.
        itemlist.Sort(delegate(InventorySlotData p1, InventorySlotData p2) { return p1.attribute.ListOrder.CompareTo(p2.attribute.ListOrder); });

        int iCount = itemlist.Count;
        GameObject dotGo = itemListParent.FindChild("Dot").gameObject;
        dotGo.SetActive(false);

        for (int i = 0; i < iCount; ++i)
        {
            GameObject go = (GameObject)TG.Instantiate(m_ItemBox);
            itemBoxs.Add(go);
            go.name = m_ItemBox.name + (i + 1);

            go.transform.parent = itemListParent;
            // Lays the boxes out five per row, 100 units apart: for box i = 7, 7 % 5 = 2 and 7 / 5
            // = 1, so it sits at (200, -100), in the third column of the second row.
            go.transform.localPosition = new Vector3(100 * (i % 5), -100 * (i / 5), 0);
            go.transform.localScale = Vector3.one;

            RaidPointShopItem raidPointShopItem = go.GetComponent<RaidPointShopItem>();

            if (i < itemlist.Count)
                raidPointShopItem.init(itemlist[i], false);
            else
                raidPointShopItem.init(null, false);

            go.SetActive(true);
        }
    }

    private void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            // Destroy takes effect only at the end of the frame, but Release empties the list at
            // once, so the boxes stop being tracked immediately.
            foreach (GameObject ibox in itemBoxs)
            {
                Destroy(ibox);
            }
            itemBoxs.Release();
        }
    }

    private void MessageClose()
    {
        // Returns to the boss raid info menu before hiding this panel; deactivating the panel runs
        // OnDisable, which drops the closer and the spawned boxes.
        BossRaidInfo.instance.Init(MenuBtnTopUI.TopMenuMode.BossRaidInfo);
        gameObject.SetActive(false);
    }

    private void MessageBuyCrystal()
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName());
        }
        Buy(ECashType.eCRYSTAL);
    }

    private void MessageBuyRaidPoint()
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName());
        }
        Buy(ECashType.eHUNTER_POINT);
    }

    /// <summary>
    /// Expects a box already chosen through CurrentSelectBox, and the branch follows that item's
    /// CashType. A balance equal to PriceBuy is enough: with a 500-point item, 500 hunter points
    /// open the trade confirm dialog for the slot, while 499 bring up the shortage notice.
    /// </summary>
    void Buy(ECashType buyType)
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName());
        }
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("{0}::MessageBuy", this));
        }

        if (seletedBox.inventorySlotData.attribute.CashType == REWARD_TYPE.eREWARD_HUNTER_POINT)
        {
            if (GHGlobal.instance.userInfo.HunterPoint >= seletedBox.inventorySlotData.attribute.PriceBuy)
            {
                TradingConfirmUI.instance.ShowConfirmUI(GetLoc.Get("_구매확인"), GetLoc.Get("구매 가격"), seletedBox.inventorySlotData);
            }
            else
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_HunterPointShortage"), GetLoc.Get("_HunterPointShortageText"), Modalable.ModalType.Modal);
            }
        }
        else if (seletedBox.inventorySlotData.attribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL)
        {
            if (GHGlobal.instance.userInfo.allCrystal >= seletedBox.inventorySlotData.attribute.PriceBuy)
            {
                TradingConfirmUI.instance.ShowConfirmUI(GetLoc.Get("_구매확인"), GetLoc.Get("구매 가격"), seletedBox.inventorySlotData);
            }
            else
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_CrystalShortage"), GetLoc.Get("_CrystalShortageText"), Modalable.ModalType.Modal);
            }
        }
    }

    /// <summary>
    /// Moves the selection mark from the previous box to this one, then refreshes the detail area
    /// for the new item.
    /// </summary>
    public void CurrentSelectBox(RaidPointShopItem raidPointShopItem)
    {
        if (seletedBox != null)
        {
            seletedBox.IsSelectedMark(false);
        }
        seletedBox = raidPointShopItem;
        seletedBox.IsSelectedMark(true);

        ShowItemInfo();
    }

    /// <summary>
    /// Shows only the button for the item's currency and enables it when the balance covers
    /// PriceBuy; with a price of 1500 and 1200 hunter points, the point button appears dimmed with
    /// its collider off. For any other CashType, both buttons keep their previous state.
    /// </summary>
    public void ShowItemInfo()
    {
        if (seletedBox.inventorySlotData.attribute.CashType == REWARD_TYPE.eREWARD_HUNTER_POINT)
        {
            btnBuyByPoint.gameObject.SetActive(true);
            btnBuyByCrystal.gameObject.SetActive(false);

            int price = seletedBox.inventorySlotData.attribute.PriceBuy;
            bool payForIt = GHGlobal.instance.userInfo.HunterPoint >= price;
            EnableBuyBtn(btnBuyByPoint, payForIt);

            itemRaidPointPrice.text = string.Format("{0:n0}", price);
        }
        else if (seletedBox.inventorySlotData.attribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL)
        {
            btnBuyByCrystal.gameObject.SetActive(true);
            btnBuyByPoint.gameObject.SetActive(false);

            int price = seletedBox.inventorySlotData.attribute.PriceBuy;
            bool payForIt = GHGlobal.instance.userInfo.allCrystal >= price;
            EnableBuyBtn(btnBuyByCrystal, payForIt);

            itemCrystalPrice.text = string.Format("{0:n0}", price);
        }

        // The icon, name and explanation are filled in for every cash type.
        itemIconBg.SetActive(true);
        itemIcon.enabled = true;
        itemIcon.mainTexture = TG.GetIcon(seletedBox.inventorySlotData.attribute.IconIndex);
        itemName.text = GetLoc.Get(seletedBox.inventorySlotData.attribute.Name);
        explanation.text = TG.GetLabelString(GetLoc.Get(seletedBox.inventorySlotData.attribute.Explanation));
        explanation.font = explanation.font;
    }

    /// <summary>
    /// When disabled, dims the price icon, background and label to UIColor.tr20 (white otherwise)
    /// and toggles the BoxCollider so a dimmed button ignores taps; it expects children named
    /// ItemPriceIcon, Background and _Buy.
    /// </summary>
    private void EnableBuyBtn(Transform _btnBuy, bool enable)
    {
        _btnBuy.FindChild("ItemPriceIcon").GetComponent<UISprite>().color = !enable ? UIColor.tr20 : Color.white;
        _btnBuy.FindChild("Background").GetComponent<UISprite>().color = !enable ? UIColor.tr20 : Color.white;
        _btnBuy.FindChild("_Buy").GetComponent<MaterialConfig>().ChangeFontColor( !enable ? UIColor.tr20 : Color.white);
        _btnBuy.GetComponent<BoxCollider>().enabled = enable;
    }

    private void MessageTabAttributeStone()
    {
        // Clears the detail area before the coroutine rebuilds the list, so no information from a
        // previous item stays on screen.
        ClearInfo();
        StartCoroutine(RefreshItemList());
    }

}
