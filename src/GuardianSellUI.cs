/// <summary>
/// 가디언 판매 UI 처리.
/// </summary>
using Client;
using Server;
using static Server.MsgStruct;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// <see cref="ItemSellUI"/> 과 거의 유사한 방식.
/// </summary>
public class GuardianSellUI : GHSingleton<GuardianSellUI, GuardianSellUIAttribute>
{
    // 아이템 선택 Panel
    Transform menuMainItemListUI2, menuContentsUI;
    /// <summary>
    /// Template guardian slot: each owned-guardian box in the list and each box in the sell area is
    /// an instantiated copy of this object.
    /// </summary>
    GameObject m_ItemBox;
    Transform itemListParent;
    Transform itemListSell;
    GameObject itemListDot;
    Transform itemListBotDot;
    ScrollPosition scrollPosition;
    UIScrollBar invenScrollBar;

    UIDraggableCamera uIDraggableCamera;
    UIViewport uIViewport;
    Transform topLeft, bottomRight; Transform cameraInitPosTr;
    UIAnchor m_ItemBoxUIAnchor;
    GameObject uICamera2;

    UIViewport uIViewport2;
    Transform topLeft2, bottomRight2;

    UISprite
        m_imgSellBtnBG,
        m_imgSellBtnIcon;
    UILabel
        m_lblSellBtn,
        m_BgaSpaceCnt,     // 아이템 보관함
        m_SellItemCnt,     // 판매 갯수(uiLabel)
        m_lblSellTotalGold; // 총 판매한 골드

    TextMesh alignText; // 정렬 타입
    UISprite gListGuardian;
    UISprite gListZombie;
    GameObject textGuardiList; // 텍스트 GUARDI / LIST

    /// <summary>
    /// Guardian and enchant filters stored as 1 (show) or 0 (hide). They are reloaded from
    /// PlayerPrefs in SettingPrefabs, so these initial values only hold until the first Init.
    /// </summary>
    int isGListGuardian = 1;
    int isGListZombie = 1;

    /// <summary>
    /// m_SellItemIndex is the grid slot that the next sell-area box takes. It goes up once per
    /// added box and is rebuilt by ResetSellItemListPos_TotalGold after a removal.
    /// </summary>
    int m_SellItemIndex, m_SellTotalGold; // 판매 item 갯수, 판매 item 금액(총)
    /// <summary>
    /// Slot handed from SelectItem to Co_CreateSelectItem. The coroutine reads it before its first
    /// yield, so it runs before any later click can overwrite it.
    /// </summary>
    Transform m_SelectItem; // 마지막으로 선택한 slot
    bool isSettingPrefabs;

    // constant
    readonly int m_LimitIndex = 5;
    /// <summary>
    /// Columns per row in the sell-area grid. It is smaller than m_LimitIndex because the sell area
    /// is narrower.
    /// </summary>
    readonly int m_SellLimitIndex = 4; //X축 약 절반.(Sell)
    /// <summary>
    /// Cap on selected guardians. IsSellMaxCount checks it against itemSellList, and
    /// ToggleDeleteGuardian checks it against deleteGuardianUIDs. The labels written there
    /// hard-code the same 20.
    /// </summary>
    readonly int m_LimitSellCount = 20;       // 판매 item 최대 20개.

    /// <summary>
    /// Guardians the player owns that are not in use elsewhere, in the current sort order.
    /// CreateItemBox builds one box per entry that passes the guardian and enchant filters.
    /// </summary>
    List<GuardianInfo> itemList = new List<GuardianInfo>(); //보유 가디언 (판매가능) list
    BetterList<GameObject> itemBoxs = new BetterList<GameObject>(); //보유 가디언(판매 가능) itembox list
    BetterList<GUARDIAN_SELL_LIST> itemSellList = new BetterList<GUARDIAN_SELL_LIST>(); //판매 가디언 리스트
    /// <summary>
    /// UIDs that MessageSell and SellGuardian send to the server. SumSellPrice also prices from
    /// this list, so the gold shown follows these UIDs, not itemSellList.
    /// </summary>
    public List<long> deleteGuardianUIDs = new List<long>(); //판매하고자 하는 가디언Uid 리스트
    bool isListSelectOK = true;

    /// <summary>
    /// One entry in the sell area: the guardian, its instantiated box (destroyed when the entry is
    /// removed) and a count that is at least 1.
    /// </summary>
    public struct GUARDIAN_SELL_LIST 
    {
        public GuardianInfo SlotItemInfo;
        public GameObject ItemBox;
        public short SellCount;
    }

    // 정렬 타입
    public enum SortType
    {
        None = 0,
        Level,
        Grade,
        Name,
        Element,
        Date,
    }

    /// <summary>
    /// Static, so the chosen sort order is shared by every instance and persists after the window
    /// closes. Init overwrites it from PlayerPrefs unless a tutorial is running.
    /// </summary>
    static SortType currentSortType = SortType.Date;

    /// <summary>
    /// Each time the window is shown, it pushes a closer entry keyed by this object's instance ID,
    /// so the global close stack can call MessageClose. OnDisable removes the entry by the same ID.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.SellGuardian;
        GHGlobal.UICloser GUC = new GHGlobal.UICloser(gameObject.GetInstanceID());
        GUC.closeFn = MessageClose;
        GUC.tr = transform;
        GHGlobal.PushUiCloserStack(GUC);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Looks up scene objects by hierarchy path. The scroll bar and sell-button references are
    /// resolved only on the first call (guarded by isSettingPrefabs). Everything else, including
    /// both filter flags from PlayerPrefs, is looked up again on every Init.
    /// </summary>
    void SettingPrefabs()
    {
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        menuContentsUI = GameObject.Find("MenuContentsUI").transform;

        uIDraggableCamera = menuMainItemListUI2.FindChild("Camera").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>(); //Camera 1.
        topLeft = menuContentsUI.FindChild("Camera/ItemAreaSellGuardian/TopLeft").transform;
        bottomRight = menuContentsUI.FindChild("Camera/ItemAreaSellGuardian/BottomRight").transform;
        cameraInitPosTr = menuContentsUI.FindChild("Camera/ItemAreaSellGuardian/CameraInitPos").transform;

        uIViewport2 = menuMainItemListUI2.FindChild("Camera2").GetComponent<UIViewport>();  //Camera 2.
        topLeft2 = menuContentsUI.FindChild("Camera/GuardianSellArea/TopLeft").transform;
        bottomRight2 = menuContentsUI.FindChild("Camera/GuardianSellArea/BottomRight").transform;

        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        uICamera2=menuMainItemListUI2.FindChild("Camera2").gameObject;

        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuardianItem").gameObject;
        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuardianList").transform;
        itemListSell = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuardianListSell").transform;
        itemListDot = itemListParent.FindChild("Dot").gameObject;
        itemListBotDot = itemListParent.FindChild("BotDot");

        m_BgaSpaceCnt = transform.FindChild("ItemList/lblBgaSpace").GetComponent<UILabel>();
        m_SellItemCnt = transform.FindChild("SellItemList/SellCntLabels/lblSellCnt").GetComponent<UILabel>();
        m_lblSellTotalGold = transform.FindChild("SellItemList/SellTotalGold/lblTotalGoldCnt").GetComponent<UILabel>();

        alignText = transform.FindChild("BtnAlign/AlignText").GetComponent<TextMesh>();
        textGuardiList = transform.FindChild("TextGuardiList").gameObject;
        gListGuardian = transform.FindChild("TextGuardiList/GListGuardian").GetComponent<UISprite>();
        gListZombie = transform.FindChild("TextGuardiList/GListZombie").GetComponent<UISprite>();
        isGListGuardian = PlayerPrefs.GetInt("GSListGuardian", 1);
        // The enchant filter defaults to 0 (hidden) when no value has been saved, while the
        // guardian filter defaults to 1.
        isGListZombie = PlayerPrefs.GetInt("GSListZome", 0);

        if (isSettingPrefabs == false)
        {
            scrollPosition = transform.FindChild("ScrollBar").GetComponent<ScrollPosition>();
            invenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();

            //판매 버튼
            m_imgSellBtnBG = transform.FindChild("SellItemList/SellBtn/ImageBtn").GetComponent<UISprite>();
            m_imgSellBtnIcon = transform.FindChild("SellItemList/SellBtn/SellImage").GetComponent<UISprite>();
            m_lblSellBtn = transform.FindChild("SellItemList/SellBtn/lblSell").GetComponent<UILabel>();

            isSettingPrefabs = true;
        }
    }

    /// <summary>
    /// 판매창 가득차서 못파는 상태 인지 체크
    /// </summary>
    /// <returns></returns>
    public bool IsSellMaxCount()
    {
        // Counts itemSellList entries. With the limit of 20, the 20th added entry makes this true
        // and blocks further additions.
        if (itemSellList.size >= m_LimitSellCount)
            return true;

        return false;
    }



    /// <summary>
    /// 요렇게 함수로빼는 이유
    /// 최초호출은 Init
    /// 최초호출이후 판매등등으로 껐다켰다 할때는?
    /// </summary>
    public void Init()
    {
        // Entry point that rebuilds the whole window. It resolves references, resets the labels,
        // builds the set of deployed guardian UIDs, filters and sorts the owned list, then starts
        // the list rebuild. SettingPrefabs must run before any label is touched.
        StagePropertie.RegisteUnload(this, false);

        SettingPrefabs();

        m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);  //판매 gurdian 갯수
        m_lblSellTotalGold.text = string.Format("{0}", m_SellTotalGold);           //판매 gurdian 골드

        SellBtnActivation(false);

        m_BgaSpaceCnt.text = String.Format("{0} ( {1} / {2} )", GetLoc.Get("가디언보관함"), GHGlobal.instance.guardianInfoMap.Count, GHGlobal.instance.userInfo.maxHaveGuardianCount);

        #region 보유중인 가디언list 초기화
        // Rebuilt on every Init, so guardians deployed or released since the last opening are
        // reflected. IsUsedGuardian reads this set and would fail if called before Init.
        deployedUIDs = new HashSet<long>();

        // 공격 방어 중인 가디언
        deployedUIDs.Add(GHGlobal.instance.userInfo.attackGuardianUID);
        deployedUIDs.Add(GHGlobal.instance.userInfo.subAttackGuardianUID);

        // Keys of the match-guardian map are added as UIDs, and zero keys are skipped. Raid deck
        // slots below are handled the same way, with an eid of 0 treated as empty.
        foreach (int friendUID in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Keys) // 친구 뽑은 가디언
        {
            if (friendUID != 0)
            {
                deployedUIDs.Add(friendUID);
            }
        }

        // 레이드 파티
        RaidGuardianInfo raidGuardian = GHGlobal.RaidGuardian;
        foreach (RadeGuardianDeck deck in raidGuardian.deck)
        {
            foreach (RadeGuardianInfo info in deck.guardians)
            {
                if (info.eid != 0)
                {
                    deployedUIDs.Add(info.eid);
                }
            }
        }

        // itemList starts as a full copy of the guardian map. The loop below iterates over the map
        // rather than itemList, so removing from itemList during the loop is allowed. A guardian
        // is dropped if it is deployed, on the like list, a crusader-mode base guardian or a
        // guild-war base guardian.
        itemList.Clear();
        foreach (GuardianInfo guardianInfo in GHGlobal.instance.guardianInfoMap)
        {
            itemList.Add(guardianInfo);
        }

        foreach (GuardianInfo guardianInfo in GHGlobal.instance.guardianInfoMap) // 사용중인 가디언 리스트에서 없애기
        {
            if (IsUsedGuardian(guardianInfo.itemUID))
            {
                itemList.Remove(guardianInfo);
            }
            else if (GHGlobal.instance.likeGuardianList.Contains(guardianInfo.itemUID)) // 친구추천 가디언 리스트에서 없애기
            {
                itemList.Remove(guardianInfo);
            }
            else if (CrusaderModeManager.instance.IsHaveBaseGuardian(guardianInfo.itemUID)) // 출진 가디언 리스트에서 없애주기
            {
                itemList.Remove(guardianInfo);
            }
            else if (GuildWarManager.instance.IsHaveBaseGuardian(guardianInfo.itemUID)) // 길드전 참전 가디언 리스트에서 없애기
            {
                itemList.Remove(guardianInfo);
            }
        }
        #endregion

        // During a tutorial the grade sort is forced, and it is also saved as the current sort.
        // Otherwise the saved sort is restored. A missing key reads as 0 (None), which only sets
        // the default label and leaves itemList in map order.
        if (TutorialProcess.instance)
        {
            MessageGradeSort();
        }
        else
        {
            int ct = PlayerPrefs.GetInt("currentSortTypeSellGuardianList");
            currentSortType = (SortType)ct;
            StartSort(currentSortType);
        }

        gListGuardian.gameObject.SetActive(true);
        gListZombie.gameObject.SetActive(true);
        textGuardiList.gameObject.SetActive(true);

        ItemListRefresh();
    }


    //보유 가디언 리스트
    void ItemListRefresh()
    {
        // Shows the list decorations and points both viewports and the box anchor at the window's
        // parent camera, then starts CreateItemBox again from scratch.
        itemListDot.SetActive(true);
        itemListBotDot.gameObject.SetActive(true);
        PopupListCamera.Show();

        // 카메라 세팅
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        uICamera2.transform.localPosition = new Vector3(273.0f, -21.0f, 0.0f);

        // 카메라 세팅2.
        uIViewport2.topLeft = topLeft2;
        uIViewport2.bottomRight = bottomRight2;
        uIViewport2.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // The spring tween is disabled before the camera is moved back to its start position.
        // Without this, the spring could pull the camera back to its old scroll position.
        SpringPosition SPpos = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if (SPpos != null)
        {
            SPpos.enabled = false;
        }

        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

        // With 20 or fewer guardians, dragging is disabled (scale 0,0). Otherwise only vertical
        // drag is allowed. The count includes guardians that the filters hide.
        if (itemList.Count <= 20)
        {
            uIDraggableCamera.scale = new Vector2(0.0f, 0.0f);
        }
        else
        {
            uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);
        }

        invenScrollBar.gameObject.SetActive(true);
        uICamera2.SetActive(true);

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

        // Started and stopped by name, because Unity's StopCoroutine(string) only stops coroutines
        // that were started with a string. A rebuild still running from an earlier refresh is
        // cancelled before a new one starts.
        StopCoroutine("CreateItemBox");
        StartCoroutine("CreateItemBox");
    }

    private HashSet<long> deployedUIDs;

    /// <summary>
    /// Works only after Init has filled deployedUIDs.
    /// </summary>
    bool IsUsedGuardian(long guardianUID)
    {
        return deployedUIDs.Contains(guardianUID);
    }

    /// <summary>
    /// Destroys the old boxes first, then yields once per box while it initialises, so the list
    /// fills in over several frames. executeIndex counts only the guardians shown after filtering,
    /// so hidden ones leave no gaps in the grid.
    /// </summary>
    IEnumerator CreateItemBox()
    {
        DestroyItemBox();
        int lastIndex = 0;
        int lastLine = 0;
        //항목에 대한 조회
        m_BgaSpaceCnt.text = String.Format("{0} ( {1} / {2} )", GetLoc.Get("가디언보관함"), GHGlobal.instance.guardianInfoMap.Count, GHGlobal.instance.userInfo.maxHaveGuardianCount);
        bool isScroll = true;

        int executeIndex = -1;
        for (int i = 0; i < itemList.Count; i++)
        {
            // Enchant-kind guardians are hidden when the enchant filter is 0. All other kinds are
            // hidden when the guardian filter is 0.
            if (isGListZombie == 0 && itemList[i].monsterAttribute.MonsterKind == MonsterType.Enchant)
            {
                continue;
            }

            if (isGListGuardian == 0 && itemList[i].monsterAttribute.MonsterKind != MonsterType.Enchant)
            {
                continue;
            }


            executeIndex++;

            GameObject iBox = (GameObject)TG.Instantiate(m_ItemBox);
            itemBoxs.Add(iBox);

            GuardianBox guardianItemBox = iBox.GetComponent<GuardianBox>();
            yield return StartCoroutine(guardianItemBox.InitSellGuardianInfo(itemList[i], currentSortType, false));

            // Guardians in the new-item alarm set get a "new" icon from an asset bundle. It is
            // parented to the box, moved onto the box's layer and kept on the box so it can be
            // removed later.
            if (GHGlobal.instance.newItemAlarm.Contains(itemList[i].itemUID)) // 신규 가디언
            {
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
                GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
                newIcon.transform.parent = guardianItemBox.transform;
                NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
                newIcon.layer = newIcon.transform.parent.gameObject.layer;
                newIcon.transform.localPosition = new Vector3(15, 30, -45);

                UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
                sprite.depth = 19;
                sprite.MakePixelPerfect();

                guardianItemBox.newIcon = newIcon;
            }

            // Compares the raw list index i, which also counts filtered-out guardians, with the
            // player's guardian cap. Only boxes past that index have their GuardianBox component
            // enabled.
            if (i >= GHGlobal.instance.userInfo.maxHaveGuardianCount)
            {
                guardianItemBox.enabled = true;
            }

            // Grid placement uses 5 columns spaced 100 apart. For example, the 8th shown box
            // (executeIndex 7) gets column 2 and row 1, so its position is (-90, -135). The bottom
            // dot follows the last row.
            lastIndex = executeIndex % m_LimitIndex;
            lastLine = executeIndex / m_LimitIndex;

            iBox.transform.parent = itemListParent;
            iBox.transform.localPosition = new Vector3((100 * lastIndex) - 290, (-100 * lastLine) - 35, 0);
            iBox.transform.localScale = Vector3.one;
            iBox.SetActive(true);

            itemListBotDot.localPosition = new Vector3(0, (-100 * lastLine) - 35, 0);

        }
        
        ///최대 height는 인벤토리 가로줄 개수 * 각각 box height
        float itemListHeight = 90 * lastLine;
        
        //스크롤 초기화
        scrollPosition.SetScrollbarSize(itemListHeight, invenScrollBar, topLeft, bottomRight);
        scrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);

        invenScrollBar.alpha = (!isScroll) ? 0 : 1;
    }

    // 판매등록 목록
    public void SelectItem(GuardianInfo guardianInfo, Transform selectItem)
    {
        //판매중인아이템 판매취소.
        foreach (GUARDIAN_SELL_LIST GuardianSell in itemSellList)
        {
            if (GuardianSell.SlotItemInfo.itemUID == guardianInfo.itemUID)
            {
                // The removal clears the mark on the slot that was clicked, destroys the sell-area
                // box, then repacks the remaining boxes. The loop returns right after Remove, so
                // the enumeration does not continue over the changed list.
                selectItem.FindChild("UI/IsSelectedMark").gameObject.SetActive(false);
                Destroy(GuardianSell.ItemBox);
                itemSellList.Remove(GuardianSell);

                ResetSellItemListPos_TotalGold();

                if (itemSellList.size <= 0)
                {
                    SellBtnActivation(false);
                    m_SellItemCnt.text = string.Format("{0} / {1}", 0, m_LimitSellCount);  //판매 gurdian 갯수
                    m_lblSellTotalGold.text = string.Format("{0}", 0);       //판매 gurdian 골드
                }
                else
                {
                    SellBtnActivation(true);
                    m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);      //판매 gurdian 갯수
                    m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);
                }
                return;
            }
        }

        //20개 이상이면 등록 안함
        if (IsSellMaxCount() == true)
            return;

        m_SelectItem = selectItem;
        StartCoroutine(Co_CreateSelectItem(guardianInfo));
    }

    /// <summary>
    /// 판매 목록에 가디언 추가.
    /// </summary>
    /// <param name="guardianInfo"></param>
    /// <param name="nSellCount"></param>
    /// <returns></returns>
    public IEnumerator Co_CreateSelectItem(GuardianInfo guardianInfo, short nSellCount = 0)
    {
        bool temp = false;
        GUARDIAN_SELL_LIST NewSellGruardian = new GUARDIAN_SELL_LIST();

        GameObject ItemBox = (GameObject)TG.Instantiate(m_ItemBox);
        GuardianBox guardianItemBox = ItemBox.GetComponent<GuardianBox>();

        m_SelectItem.FindChild("UI/IsSelectedMark").gameObject.SetActive(true);
        NewSellGruardian.SlotItemInfo = guardianInfo;
        NewSellGruardian.ItemBox = ItemBox;
        NewSellGruardian.SellCount = (nSellCount != 0 ? nSellCount : (short)1);
        itemSellList.Add(NewSellGruardian);

        yield return StartCoroutine(guardianItemBox.Init(guardianInfo, temp));

        // Sell-area grid of 4 columns spaced 77 apart, at 0.8 scale. For example, the 6th box
        // (index 5) goes to column 1, row 1, at (77, -77).
        int lastIndex = m_SellItemIndex % m_SellLimitIndex;
        int lastLine = m_SellItemIndex / m_SellLimitIndex;

        ItemBox.transform.parent = itemListSell;
        ItemBox.layer = itemListSell.gameObject.layer;
        ItemBox.transform.localPosition = new Vector3((77 * lastIndex), (-77 * lastLine), 0);

        ItemBox.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        ItemBox.SetActive(true);

        // The collider is turned off, so boxes in the sell area do not respond to clicks. Removal
        // goes through the owned-list slot instead.
        BoxCollider bc = ItemBox.GetComponent<BoxCollider>();
        if (bc != null)
            bc.enabled = false;

        m_SellItemIndex++;
        // The total is recomputed from deleteGuardianUIDs through SumSellPrice, not from
        // itemSellList.
        m_SellTotalGold = SumSellPrice();

        m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);  //판매 gurdian 갯수
        m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);       //판매 gurdian 골드

        if (itemSellList.size <= 0)
        {
            SellBtnActivation(false);
        }
        else
        {
            SellBtnActivation(true);
        }

        yield return null;
    }

    #region ResetSellItemListPos_TotalGold
    /// <summary>
    /// After a removal, places the remaining boxes back into grid order starting at index 0,
    /// leaving no gap. It also leaves m_SellItemIndex equal to the entry count, so the next box is
    /// appended in the right place.
    /// </summary>
    void ResetSellItemListPos_TotalGold()
    {
        m_SellItemIndex = 0;
        m_SellTotalGold = 0;
        foreach (GUARDIAN_SELL_LIST sellitem in itemSellList)
        {
            int lastIndex = m_SellItemIndex % m_SellLimitIndex;
            int lastLine = m_SellItemIndex / m_SellLimitIndex;

            sellitem.ItemBox.transform.localPosition = new Vector3((77 * lastIndex), (-77 * lastLine), 0);
            m_SellItemIndex++;
            m_SellTotalGold = SumSellPrice();
        }
    }

    #endregion

    #region SellGuardian

    /// <summary>
    /// Any selected guardian whose star grade is above 3 switches the confirm dialog to the
    /// high-grade warning text. Either way, the answer goes to SellGuardian.
    /// </summary>
    void MessageSell()
    {
        bool hasHighGradeGuardian = false;
        for (int i = 0; i < deleteGuardianUIDs.Count; i++)
        {
            // GetByUID must find every selected UID here. The guardian is still in the map because
            // it is only removed after the server confirms the sale.
            int id = GHGlobal.instance.guardianInfoMap.GetByUID(deleteGuardianUIDs[i]).guardianID;
            if (GlobalData.GetGuardianAttributeByGuardianID(id).StarGrade > 3)
            {
                hasHighGradeGuardian = true;
            }
        }
        if (hasHighGradeGuardian)
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellGuardian, GetLoc.Get("_판매확인"), GetLoc.Get("가디언판매_고급가디언경고"), Modalable.ModalType.Modal);
        }
        else
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellGuardian, GetLoc.Get("_판매확인"), GetLoc.Get("선택한 가디언들을 모두 판매합니다."), Modalable.ModalType.Modal);
        }
    }

    /// <summary>
    /// Yes sends the selected UIDs to the server, with GuardianSellCB as the reply handler. No just
    /// shows the list camera again and keeps the selection.
    /// </summary>
    void SellGuardian(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                ServerMessage.instance.SellGuardian(GuardianSellUI.instance.deleteGuardianUIDs, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_GUARDIAN_LIST, GuardianSellCB);
                break;
            case ConfirmUI.QueryType.No:
                PopupListCamera.Show();
                break;
        }
    }

    /// <summary>
    /// Local state changes only when the server result is 1. On any other result, an error dialog
    /// appears and the selection, gold and guardian map stay as they were.
    /// </summary>
    void GuardianSellCB(byte[] byteData)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("GuardianSellCB" + byteData);

        SMESSAGE_RESULT_SELL_GUARDIAN_LIST Recv_SellInfo = new SMESSAGE_RESULT_SELL_GUARDIAN_LIST(byteData);

        if (!GuardianSellUI.IsInitInstance)
        {
            Debug.LogError("ItemSellUI.instance == null");
        }

        if (Recv_SellInfo.nResult != 1)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_Network_Error"), GetLoc.Get("_Network_Error"), Modalable.ModalType.Modal);
            return;
        }
        int sumMoney = Recv_SellInfo.nSumSellMoney;
        GHGlobal.instance.UserGold += sumMoney;

        // For each sold UID, the guardian is looked up before RemoveGuardian, because its four
        // rune slots are needed to drop those runes from the inventory rune map. After removal,
        // the lookup would no longer find it.
        foreach (long guardianUID in deleteGuardianUIDs)
        {
            itemList.Remove(GHGlobal.instance.guardianInfoMap.GetByUID(guardianUID));
            // 판매 가디언 제거
            GuardianInfo go = GHGlobal.instance.guardianInfoMap.GetByUID(guardianUID);
            GHGlobal.inventoryRuneUIDMap.Remove(go.runeEid1);
            GHGlobal.inventoryRuneUIDMap.Remove(go.runeEid2);
            GHGlobal.inventoryRuneUIDMap.Remove(go.runeEid3);
            GHGlobal.inventoryRuneUIDMap.Remove(go.runeEid4);
            GHGlobal.instance.guardianInfoMap.RemoveGuardian(guardianUID);
        }

        // The UID list is cleared before the button check below, so that check always finds 0 and
        // leaves the sell button disabled after a sale.
        deleteGuardianUIDs.Clear();

        DestroySellItemBox();
        itemSellList.Release();
        m_SellItemIndex = 0;
        m_SellTotalGold = 0;

        m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);  //판매 gurdian 갯수
        m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);        //판매 gurdian 골드

        if (deleteGuardianUIDs.Count <= 0)
        {
            SellBtnActivation(false);
        }
        else
        {
            SellBtnActivation(true);
        }


        SellResultConfirm.instance.ShowConfirm(null, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료되었습니다."), GetLoc.Get("획득 골드"), string.Format("{0:n0}", Recv_SellInfo.nSumSellMoney), "IconGold");

        // The owned list is rebuilt only while the window is visible. Otherwise the next Init
        // rebuilds it.
        if (this.gameObject.activeInHierarchy)
        {
            ItemListRefresh();
            SelectSlot.Show(false);
        }
    }

    void SellComplete(ConfirmUI.QueryType queryType)
    {
        PopupListCamera.Show();
    }
    #endregion

    /// <summary>
    /// Destroys every owned-list box and empties itemBoxs. Sell-area boxes are handled separately
    /// by DestroySellItemBox.
    /// </summary>
    void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject ibox in itemBoxs)
            {
                Destroy(ibox);
            }
            itemBoxs.Clear();
        }
    }

    /// <summary>
    /// Destroys the box of each sell entry, skipping entries whose box is already gone, then
    /// empties itemSellList. Callers reset m_SellItemIndex and the total themselves.
    /// </summary>
    void DestroySellItemBox()
    {
        if (itemSellList != null)
        {
            foreach (GUARDIAN_SELL_LIST sellitem in itemSellList)
            {
                if (sellitem.ItemBox)
                    Destroy(sellitem.ItemBox);
            }
            itemSellList.Clear();
        }
    }

    ////////////////  
    // 판매창 끄기
    //StagePropertie
    ////////////////  
    void MessageClose()
    {
        if (!this.gameObject.activeSelf)
            return;

        if (GuardianSellSortPopup.IsInitInstance)
            GuardianSellSortPopup.instance.SendClose(); // 정렬팝업UI를 GuardianSellUI 의 자식으로 이동. UI 껏을때만 보임.

        // All boxes, lists and the selection are cleared, so the next Init starts from an empty
        // sell area.
        DestroyItemBox();
        DestroySellItemBox();
        itemList.Clear();
        itemBoxs.Release();
        itemSellList.Release();
        deleteGuardianUIDs.Clear();
        m_SellItemIndex = 0;
        m_SellTotalGold = 0;

        SelectSlot.Show(false);

        if (MenuBtnUI.instance && !AttackMonsterMenu.instance.isFullInvenCheck)
            MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);

        // Coroutines are stopped while the object is still active, so a running CreateItemBox
        // cannot add boxes after the lists are cleared. Deactivating the object then triggers
        // OnDisable, which removes the closer entry.
        StopAllCoroutines();
        uICamera2.SetActive(false);
        itemListDot.SetActive(false);
        itemListBotDot.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        // 카메라 위치 기본으로 옮김
        uICamera2.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Enabling or disabling the button collider is what actually blocks the sell press. The alpha
    /// of 1.0 or 0.5 only shows the state.
    /// </summary>
    void SellBtnActivation(bool b)
    {
        if (b == true)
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

    /// <summary>
    /// 판매목록 체크하기
    /// </summary>
    /// <param name="guardianUID"></param>
    /// <param name="isSelectedMark"></param>
    internal void ToggleDeleteGuardian(long guardianUID, UISprite isSelectedMark)
    {
        if (guardianUID == 0)
        {
            return;
        }
        if (isSelectedMark.enabled == false && deleteGuardianUIDs.Count >= m_LimitSellCount)
            return;

        isSelectedMark.enabled = !isSelectedMark.enabled;

        if (isSelectedMark.enabled == true)
        {
            if (deleteGuardianUIDs.Contains(guardianUID) == false)
                deleteGuardianUIDs.Add(guardianUID);
        }
        else
        {
            deleteGuardianUIDs.Remove(guardianUID);
        }

        SellBtnActivation(deleteGuardianUIDs.Count <= 0 ? false : true);

        // When nothing is selected, the labels are set to fixed "0" and "0 / 20" text. Otherwise
        // they show the recomputed price and the count.
        if (deleteGuardianUIDs.Count > 0)
        {
            m_lblSellTotalGold.text = string.Format("{0:n0}", SumSellPrice());
            m_SellItemCnt.text = string.Format("{0} / 20", deleteGuardianUIDs.Count);
        }
        else
        {
            m_lblSellTotalGold.text = string.Format("0", new object[] { });
            m_SellItemCnt.text = string.Format("0 / 20", new object[] { });
        }
        m_BgaSpaceCnt.text = String.Format("{0} ( {1} / {2} )", GetLoc.Get("가디언보관함"), GHGlobal.instance.guardianInfoMap.Count, GHGlobal.instance.userInfo.maxHaveGuardianCount);
    }

    /// <summary>
    /// 판매금 계산
    /// </summary>
    /// <returns></returns>
    int SumSellPrice()
    {
        int price = 0;
        for (int i = 0; i < deleteGuardianUIDs.Count; i++)
        {
            GuardianInfo guard = GHGlobal.instance.guardianInfoMap.GetByUID(deleteGuardianUIDs[i]);
            price += (int)(guard.monsterAttribute.GuardianSell * (GlobalData.instance.guardianLevelAttributesMap[(int)guard.lev]).GuardianSellMount);
        }
        return price;
    }

    public bool Get_isSelectOK()
    {
        return isListSelectOK;
    }

    public void Change_isSelectOK(bool B)
    {
        isListSelectOK = B;
    }

    /// <summary>
    /// Opens the sort popup. Its buttons call back into the Message*Sort methods below.
    /// </summary>
    public void MessageShowSortingButton()
    {
        GuardianSellSortPopup.instance.Init(); // 정렬팝업UI를 GuardianSellUI 의 자식으로 이동. UI ON됐을때만 보임.
    }

    /// <summary>
    /// 정렬 버튼 클릭아이템 정렬 --- 정렬순서 --- 레벨순 >> 등급순 >> 이름순 >> 속성순 >> 날짜순
    /// </summary>
    public void MessageLevelSort()
    {
        StartSort(SortType.Level);
    }

    public void MessageGradeSort()
    {
        StartSort(SortType.Grade);
    }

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

    public void MessageElementSort()
    {
        StartSort(SortType.Element);
    }

    /// <summary>
    /// Saves the chosen type to PlayerPrefs so Init can restore it, sorts itemList in place and
    /// updates the sort label. None and any unlisted value only set the generic label. List.Sort is
    /// not stable, so items that compare equal may swap places between sorts.
    /// </summary>
    private void StartSort(SortType sortType)
    {
        currentSortType = sortType;
        print(sortType);
        PlayerPrefs.SetInt("currentSortTypeSellGuardianList", (int)sortType);
        switch (sortType)
        {
            case SortType.Level: //레벨순
                Level_Comparer lComparer = new Level_Comparer();
                itemList.Sort(lComparer);
                alignText.text = GetLoc.Get("레벨");
                break;
            case SortType.Name: //이름순
                Name_Comparer nComparer = new Name_Comparer();
                itemList.Sort(nComparer);
                alignText.text = GetLoc.Get("정렬_종류");
                break;
            case SortType.Grade: //등급순
                Grade_Comparer gComparer = new Grade_Comparer();
                itemList.Sort(gComparer);
                alignText.text = GetLoc.Get("등급");
                break;
            case SortType.Date: //날짜순
                Date_Comparer dComparer = new Date_Comparer();
                itemList.Sort(dComparer);
                alignText.text = GetLoc.Get("_입수");
                break;
            case SortType.Element: //속성순
                Element_Comparer eComparer = new Element_Comparer();
                itemList.Sort(eComparer);
                alignText.text = GetLoc.Get("_Attribute");
                break;
            default:
                alignText.text = GetLoc.Get("_정렬");
                break;
        }

        PopupListCamera.Show();

        // The list is rebuilt only while the window is visible, so calling a sort from Init's
        // tutorial branch does not start CreateItemBox before Init's own refresh.
        if (this.gameObject.activeInHierarchy)
            ItemListRefresh();
    }

    /// <summary>
    /// Refuses to hide guardians while enchants are already hidden, so these toggles never leave
    /// both filters at 0. MessageOnOffGlistZombie applies the same rule the other way round.
    /// </summary>
    private void MessageOnOffGlistGuardian()
    {
        if (isGListZombie == 0)
        {
            return;
        }
        else
        {
            if (isGListGuardian == 1)
            {
                isGListGuardian = 0;
                PlayerPrefs.SetInt("GSListGuardian", 0);
            }
            else if (isGListGuardian == 0)
            {
                isGListGuardian = 1;
                PlayerPrefs.SetInt("GSListGuardian", 1);
            }
        }
        if (this.gameObject.activeInHierarchy)
            ItemListRefresh();
    }

    private void MessageOnOffGlistZombie()
    {
        if (isGListGuardian == 0)
        {
            return;
        }
        else
        {
            if (isGListZombie == 1)
            {
                isGListZombie = 0;
                PlayerPrefs.SetInt("GSListZome", 0);
            }
            else if (isGListZombie == 0)
            {
                isGListZombie = 1;
                PlayerPrefs.SetInt("GSListZome", 1);
            }
        }
        if (this.gameObject.activeInHierarchy)
            ItemListRefresh();
    }

    /// <summary>
    /// 레벨순
    /// 높은레벨이 위로감.
    /// 레벨이 같을경우
    /// 스킬 강화 단계가 높은게 위로감.
    /// 둘다같을경우 바꾸지 않음.
    /// 강화정수는 스킬레벨에 영향 미침.
    /// </summary>
    public class Level_Comparer : IComparer<GuardianInfo>
    {
        /// <summary>
        /// Sorts higher level first, with ties broken by higher skill level. Enchant and Evolution
        /// kinds are treated as level 0, so they come after every guardian of level 1 or more.
        /// </summary>
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            float param1Level = param1.lev;
            float param2Level = param2.lev;
            float param1SkilLev = param1.skillLev;
            float param2SkillLev = param2.skillLev;

            if (param1.monsterAttribute.MonsterKind == MonsterType.Enchant || param1.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                param1Level = 0;
            }
            if (param2.monsterAttribute.MonsterKind == MonsterType.Enchant || param2.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                param2Level = 0;
            }
            if (param1Level == param2Level)
            {
                if (param1SkilLev == param2SkillLev)
                {
                    return 0;
                }
                return param1SkilLev > param2SkillLev ? -1 : 1;
            }
            return param1Level > param2Level ? -1 : 1;
        }
    }

    /// <summary>
    /// 등급순
    /// 낮은등급이 위로감.
    /// 등급이 같을경우
    /// id가 큰게 상위에 옮.
    /// </summary>
    public class Grade_Comparer : IComparer<GuardianInfo>
    {
        /// <summary>
        /// Sorts lower star grade first, with ties broken by larger guardianID first. For example,
        /// grades 2 and 4 give -1 when param1 has grade 2.
        /// </summary>
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            GlobalData.GuardianAttribute param1Attribute = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
            GlobalData.GuardianAttribute param2Attribute = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

            float param1Grade = param1Attribute.StarGrade;
            float param2Grade = param2Attribute.StarGrade;
            float param1ID = param1.guardianID;
            float param2ID = param2.guardianID;

            if (param1Grade == param2Grade)
            {
                if (param1ID == param2ID)
                {
                    return 0;
                }
                return param1ID > param2ID ? -1 : 1;
            }
            return param1Grade > param2Grade ? 1 : -1;
        }
    }
    /// <summary>
    /// 날짜순
    /// 획득일 역순
    /// </summary>
    public class Date_Comparer : IComparer<GuardianInfo>
    {
        /// <summary>
        /// Sorts larger itemUID first, which the summary treats as most recently obtained.
        /// </summary>
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            float param1ID = param1.itemUID;
            float param2ID = param2.itemUID;

            if (param1ID == param2ID)
            {
                return 0;
            }
            return param1ID > param2ID ? -1 : 1;
        }
    }

    /// <summary>
    /// 이름순
    /// 가나다순 정렬
    /// </summary>
    public class Name_Comparer : IComparer<GuardianInfo>
    {
        /// <summary>
        /// Compares the localized display names with string.CompareTo, so the order follows the
        /// current culture's string comparison.
        /// </summary>
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            return GetLoc.Get(param1.monsterAttribute.Name).CompareTo(GetLoc.Get(param2.monsterAttribute.Name));
        }
    }

    /// <summary>
    /// 속성순
    /// 속성이 같을경우
    /// 등급순으로 정렬 
    /// </summary>
    public class Element_Comparer : IComparer<GuardianInfo>
    {
        /// <summary>
        /// Sorts by element number, lowest first. Enchant and Evolution kinds are given number 6,
        /// which places them after every element numbered below 6. Within the same element, the
        /// order is higher star grade, then higher level, then higher skill level.
        /// </summary>
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            Attackable.MonsterElement param1Element = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID).AttributeType;
            Attackable.MonsterElement param2Element = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID).AttributeType;
            GlobalData.GuardianAttribute param1Attribute = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
            GlobalData.GuardianAttribute param2Attribute = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

            float param1Grade = param1Attribute.StarGrade;
            float param2Grade = param2Attribute.StarGrade;
            float param1SkilLev = param1.skillLev;
            float param2SkillLev = param2.skillLev;
            float param1Level = param1.lev;
            float param2Level = param2.lev;
            int param1ElementNum = (int)param1Element;
            int param2ElementNum = (int)param2Element;

            if (param1.monsterAttribute.MonsterKind == MonsterType.Enchant || param1.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                param1ElementNum = 6;
            }
            if (param2.monsterAttribute.MonsterKind == MonsterType.Enchant || param2.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                param2ElementNum = 6;
            }

            if (param1ElementNum == param2ElementNum)
            {
                if (param1Grade == param2Grade)
                {
                    if (param1Level == param2Level)
                    {
                        if (param1SkilLev == param2SkillLev)
                        {
                            return 0;
                        }
                        else if (param1SkilLev < param2SkillLev)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        if (param1Level < param2Level)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                }
                else
                {
                    if (param1Grade > param2Grade)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            else if (param1ElementNum < param2ElementNum)
            {
                return -1;
            }
            else if (param1ElementNum == 0)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
