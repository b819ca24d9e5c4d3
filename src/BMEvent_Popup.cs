/*
 * Drives a purchase popup for limited-time offers in two modes. InitLuciaBM sets up the lucky-box
 * mode: it asks the server which rewards the group item can still give, marks the reward types
 * already received, reconciles the persisted click-index records with the server list, and shows
 * the price, the remaining count and a four-hour countdown. Init sets up the regular mode, with
 * either one price button or up to three per-offer buttons that are each enabled by a purchase
 * check. Both modes load a banner texture once the stage has started. Every purchase goes through
 * BuyBMEvent, which has the server check the offer before the store payment opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;

/// <summary>
/// Awake publishes this component through the static instance field, and the lucky-box lists are
/// static, so every popup shares them.
/// </summary>
public class BMEvent_Popup : MonoBehaviour
{
    /// <summary>
    /// Set only by InitLuciaBM, and MessageBuy reads its text for the confirm dialog, so the
    /// lucky-box mode must be set up before a purchase is confirmed.
    /// </summary>
    TextMesh priceTextMesh;
    /// <summary>
    /// Holds one checkmark per lucky box, found as children CheckMark1 to CheckMarkN and kept
    /// hidden until the server reply shows a matching received reward.
    /// </summary>
    UITexture[] getableItem;
    /// <summary>
    /// Countdown label; RefreshRemainTimeTimer stops as soon as it becomes null.
    /// </summary>
    TextMesh remainTime;
    Transform parentTrans;

    /// <summary>
    /// Cleared in OnDestroy only while it still points to this component, so destroying an older
    /// popup does not unset a newer one.
    /// </summary>
    public static BMEvent_Popup instance = null;

    public BMEvent.BMEventInfomation bmInfomation = new BMEvent.BMEventInfomation();

    UITexture m_BMEventPopupTexture;
    TextMesh m_BMEventPopupText;

    /// <summary>
    /// These three-slot arrays are filled by SettingPrefab from BtnEvent1 to BtnEvent3, and Init
    /// and SetButtonOnOff index them 0 to 2.
    /// </summary>
    TextMesh[] m_BMEventPopupTextSameSlotIndex = new TextMesh[3];
    UISprite[] m_BMEventPopupImageSameSlotIndex = new UISprite[3];
    BoxCollider[] m_BMEventPopupColliderSameSlotIndex = new BoxCollider[3];
    /// <summary>
    /// Horizontal spacing for the multi-offer buttons: three buttons sit at -270, 0 and 270, and
    /// two sit at -150 and 150.
    /// </summary>
    float btnPositionCount3 = 270f;
    float btnPositionCount2 = 150f;

    /// <summary>
    /// When true, closing the popup sets up the IAP menu again, which opening the popup closed.
    /// </summary>
    bool isShowIAPMenu = false;

    readonly int luciaRewardGroupItemID = 730401;   // 루시아 랜덤픽업 그룹 아이템 id
    [HideInInspector]
    public static List<BMEvent_Icon.ClickIndexItemInfo> clickIndexItemInfos = null;
    /// <summary>
    /// Each server reply replaces this list as a whole rather than merging into it, and the reply
    /// is first capped at LuciaLuckyBoxCount entries.
    /// </summary>
    private static List<REWARD_PREVIEW_OBJECT> itemInfos = new List<REWARD_PREVIEW_OBJECT>(BMEvent_Icon.LuciaLuckyBoxCount);
    /// <summary>
    /// IDs from 700000 up to 799999 count as group items, and the Lucia reward group ID falls in
    /// this range.
    /// </summary>
    private static bool IsGroupItemID(int itemID) { return 700000 <= itemID && itemID < 800000; }
    /// <summary>
    /// Returns the reward's position in the last server list, or -1 when it is absent. A group-item
    /// cid matches on cid alone, and any other cid needs both cid and type to match: cid 730401
    /// matches whatever its type, while a plain item with the right cid but the wrong type gives
    /// -1.
    /// </summary>
    public static int GetLuciaBmGetableIndex(int type, int cid)
    {
        if (itemInfos != null)
            return itemInfos.FindIndex(x => IsGroupItemID(cid) == false ? x.cid == cid && x.nType == type : x.cid == cid);
        return -1;
    }
    void MessageBuy()
    {
        bool isSuccess = true;

        if (isSuccess)
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.ItemConfirm].ShowItemConfirmUI((ConfirmUI.QueryType result) => {
                if (result == ConfirmUI.QueryType.Yes)
                {
                    // The buy window is checked only after the player answers Yes, so a window
                    // that closed while the dialog was open is still caught.
                    if (BMEvent_Icon.CanOpenLuciaBM(true))
                    {
                        WriteTryBuyLuciaBM(1);      // 첫번째 박스보여는 값(1)으로 기록, 확인 다시 안보여주기 위해
                        // Lucky-box purchases go through BuyBMEvent as slot 0.
                        MessageBuyBMEvent();
                    }
                    else
                    {
                        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), GetLoc.Get("ERROR_REASON_BM_NOT_TIME_TO_BUY"), Modalable.ModalType.Modal, string.Empty, string.Empty);
                    }
                }
            }, priceTextMesh.text, GetLoc.Get("을 구매 하시겠습니까?"), "lucia_Box_on");
        else
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), GetLoc.Get("ERROR_REASON_BM_NOT_TIME_TO_BUY"), Modalable.ModalType.Modal, string.Empty, string.Empty);
    }
    /// <summary>
    /// Uses the same PlayerPrefs key that RequestGetableItem resets to -1 whenever the box layout
    /// changes.
    /// </summary>
    void WriteTryBuyLuciaBM(int index)
    {
        PlayerPrefs.SetInt("LastLuciaBmPurchaseIndex", index);
    }
    /// <summary>
    /// Returns the lowest box index from 0 to LuciaLuckyBoxCount-1 that is not yet in the list, or
    /// -1 when all are taken. For example, with [0, 2] used it returns 1.
    /// </summary>
    private int GetUnusedIndex(List<int> usedClickIndex)
    {
        for (int i = 0; i < BMEvent_Icon.LuciaLuckyBoxCount; ++i)
        {
            bool isExists = false;
            for (int j = 0; j < usedClickIndex.Count; ++j)
            {
                if (i == usedClickIndex[j])
                {
                    isExists = true;
                    break;
                }
            }

            if (isExists == false)
                return i;
        }
        return -1;

    }
    /// <summary>
    /// Asks the server which rewards the Lucia group item can still give. The reply callback shows
    /// checkmarks and reconciles clickIndexItemInfos, which must already be loaded; InitLuciaBM
    /// loads it before calling here.
    /// </summary>
    void RequestGetableItem()
    {
        SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM packet = new SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM();
        packet.cidGroupItem = luciaRewardGroupItemID;  // 루시아 랜덤픽업 그룹 아이템 id
        packet.nDepth = 1;      // limit
        Debug.Log(string.Format("Send : {0}", packet.ToString()));
        ServerMessage.instance.SendToServer(packet, Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM, (byte[] rByte) =>
        {
            SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM packet2 = new SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM(rByte);
            Debug.Log(string.Format("Recv : {0}, count : {1}", Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM.ToString(), packet2.infoRewards.Count));

            // 뽑을수 있는 아이템 갯수 제한
            if (packet2.infoRewards.Count > BMEvent_Icon.LuciaLuckyBoxCount)
                packet2.infoRewards.RemoveRange(BMEvent_Icon.LuciaLuckyBoxCount, packet2.infoRewards.Count - BMEvent_Icon.LuciaLuckyBoxCount);
            // Entries beyond LuciaLuckyBoxCount were cut off just above, so GetLuciaBmGetableIndex
            // can only return indexes below that count.
            itemInfos = packet2.infoRewards;

            // Debug-only dump of the rewards already received from the Lucia attend table.
            if (GHGlobal.ShowDebugLog && BMEvent.serverDataInfo.DicRecvItem != null && BMEvent.serverDataInfo.DicRecvItem.ContainsKey(BMEvent.LuciaBMAtendTableID))
            {
                foreach (REWARD_OBJECT rObject in BMEvent.serverDataInfo.DicRecvItem[BMEvent.LuciaBMAtendTableID])
                {
                    print(string.Format("Lucia serverDataInfo.DicRecvItem {0}, {1}", rObject.nType, rObject.cid));
                }
            }

            // 뽑을수 있는 상자 표시
            for (int i = 0; i < packet2.infoRewards.Count; i++)
            {
                // Each offered reward is looked up among the rewards already received, using the
                // same matching rule as GetLuciaBmGetableIndex.
                REWARD_PREVIEW_OBJECT itemInfo = packet2.infoRewards[i];
                if (BMEvent.serverDataInfo.DicRecvItem != null)
                {
                    REWARD_OBJECT rObject = null;
                    if (BMEvent.serverDataInfo.DicRecvItem.ContainsKey(BMEvent.LuciaBMAtendTableID))
                        rObject = BMEvent.serverDataInfo.DicRecvItem[BMEvent.LuciaBMAtendTableID].Find(x => IsGroupItemID(itemInfo.cid) == false ? x.cid == itemInfo.cid && x.nType == itemInfo.nType : x.cid == itemInfo.cid);
                    print(string.Format("Lucia, rObject = {0}, {1}, {2}", rObject, itemInfo.cid, itemInfo.nType));

                    // Maps the received reward's type to a checkmark slot: usable item 1,
                    // character 0, prototype 2, and any other type keeps 0. getableItem therefore
                    // needs at least three entries.
                    int rewardType = 0;
                    if (rObject != null)
                    {
                        switch (rObject.nType)
                        {
                            case (int)REWARD_TYPE.ITEM_USABLE:                  // 소모품
                                rewardType = 1;
                                break;
                            case (int)REWARD_TYPE.ITEM_CHARACTER:               // 꾹이
                                rewardType = 0;
                                break;
                            case (int)REWARD_TYPE.ITEM_PROTOTYPE:               // 일반
                                rewardType = 2;
                                break;
                        }
                        // Only received rewards get a checkmark, and the others stay hidden as
                        // InitLuciaBM left them.
                        getableItem[rewardType].gameObject.SetActive(true);
                    }
                }
            }
            // Logs one line per stored reward, giving its type name, cid and icon index.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("서버에서 받은 아이템 정보");
            foreach (var item in itemInfos)
                sb.AppendFormat("{0}, cid:{1}, {2}\n", (REWARD_TYPE)item.nType, item.cid, item.IconIndex);
            print(sb.ToString());

            // 상자 클릭 인덱스에 해당하는 아이템이 보이지 않게 서버에서 받은아이템 갯수에 따라 아이템을 구성한다.
            bool isChange = false;
            // Duplicate or out-of-range click indexes are replaced with the lowest free one, so
            // each record ends up on a distinct box. With a count of 3, indexes 1, 1, 5 become 1,
            // 0, 2. If every index is already taken, -1 is assigned.
            List<int> usedClickIndex = new List<int>(BMEvent_Icon.LuciaLuckyBoxCount);
            foreach (var item in clickIndexItemInfos)
            {
                if ((item.clickIndex < 0 || item.clickIndex >= BMEvent_Icon.LuciaLuckyBoxCount) || usedClickIndex.Contains(item.clickIndex))
                {
                    int unusedValue = GetUnusedIndex(usedClickIndex);
                    print(string.Format("Lucia unusedValue = GetUnusedIndex : {0}", unusedValue));
                    item.clickIndex = unusedValue;
                    isChange = true;
                }
                usedClickIndex.Add(item.clickIndex);
            }
            print(string.Format("Lucia clickIndexItemInfos.count : {0}", clickIndexItemInfos.Count));

            // A record whose stored getableIndex no longer equals the reward's position in the new
            // server list also counts as a change.
            foreach (BMEvent_Icon.ClickIndexItemInfo item in clickIndexItemInfos)
            {
                int newGetableIndex = GetLuciaBmGetableIndex(item.nType, item.cid);
                if (item.getableIndex != newGetableIndex)
                    isChange = true;
            }
            if (isChange)
            {
                // Saves the repaired records only when something changed, so an unchanged layout
                // leaves storage and the purchase marker alone.
                BMEvent_Icon.ClickIndexItemInfo.Save(clickIndexItemInfos);
                PlayerPrefs.SetInt("LastLuciaBmPurchaseIndex", -1);      // 구매로 아이템 구성이 변경되었으므로 다시 초기화
            }
        }, true, true);
    }

    /// <summary>
    /// Appends the buy time under the given getable index through BuyItemTime, which also saves it.
    /// </summary>
    internal static void RecordLuciaBMBuyTime(int getableIndex, int clickIndex, System.DateTime dt)
    {
        BMEvent_Icon.BuyItemTime.AddAndSave(getableIndex, dt);
    }

    /// <summary>
    /// Loads the persisted records on first use, appends one record and saves the whole list.
    /// Duplicate click indexes are not checked here, and RequestGetableItem repairs them later.
    /// </summary>
    internal static void InitClickIndexItemInfos(int clickIndex, int rewardType, int itemID)
    {
        if (clickIndexItemInfos == null)
            clickIndexItemInfos = BMEvent_Icon.ClickIndexItemInfo.Load();
        clickIndexItemInfos.Add(new BMEvent_Icon.ClickIndexItemInfo(clickIndex, rewardType, itemID));
        BMEvent_Icon.ClickIndexItemInfo.Save(clickIndexItemInfos);
    }


    /// <summary>
    /// Points the title's localisation key at the Lucia mail text, and does nothing when the title
    /// child or its GHLocalize component is absent.
    /// </summary>
    void InitLuciaTitleText()
    {
        Transform titleTransform = transform.FindChild("BMEventTitle");
        if (titleTransform != null)
        {
            GHLocalize titleText = titleTransform.GetComponent<GHLocalize>();
            if (titleText != null)
            {
                titleText.key = "eMAIL_TYPE_LUCIA_BM";
            }
        }
    }

    /// <summary>
    /// Sets up the lucky-box mode, and the order matters. clickIndexItemInfos is loaded before
    /// RequestGetableItem, whose reply needs it, and remainTime is found before the countdown
    /// coroutine starts.
    /// </summary>
    public void InitLuciaBM(CashBuyWindow.ShopItemTable _table, string _texName, string _packageName, string currency, string _price, string _productID, Transform _parent)
    {
        parentTrans = _parent;
        InitLuciaTitleText();
        

        if (clickIndexItemInfos == null)
            clickIndexItemInfos = BMEvent_Icon.ClickIndexItemInfo.Load();

        // Every checkmark is hidden first, and the server reply turns on the ones for received
        // rewards. Each CheckMark child must exist, because FindChild returns null and
        // GetComponent would then throw.
        getableItem = new UITexture[BMEvent_Icon.LuciaLuckyBoxCount];
        for (int i = 0; i < BMEvent_Icon.LuciaLuckyBoxCount; ++i)
        {
            getableItem[i] = transform.FindChild("CheckMark" + (i + 1)).GetComponent<UITexture>();
            getableItem[i].gameObject.SetActive(false);
        }
        RequestGetableItem();

        string changedCurrencyFormat = "Price_" + currency;
        string changedPrice = string.Empty;

        // For KRW the price comes from the product info, formatted with thousands separators and
        // no decimals, so 5500 becomes ₩5,500. Other currencies use the price string passed in.
        if (currency == "KRW")
        {
            var productPrice = CashBuyWindow.mapProductInfos[_productID].GetPrice();
            changedPrice = string.Format("₩{0:n0}", productPrice);
        }
        else
            changedPrice = _price;

        priceTextMesh = transform.Find("BtnConfirm/Price").GetComponent<TextMesh>();
        TextMesh remainCountText = transform.Find("Texts/RemainCount").GetComponent<TextMesh>();
        remainTime = transform.Find("Texts/RemainTime").GetComponent<TextMesh>();

        priceTextMesh.text = changedPrice;
        BM_INFO_CLIENT my_bmInfo_LuciaBm = null;
        int buyCount = 0;
        if (BMEvent.serverDataInfo.BM_Myinfos != null)
        {
            my_bmInfo_LuciaBm = BMEvent.serverDataInfo.BM_Myinfos.Find(x => x.nAttendTable == BMEvent.LuciaBMAtendTableID);
            if (my_bmInfo_LuciaBm != null)
                buyCount = my_bmInfo_LuciaBm.nBuyCount;
        }
        // The remaining count is the smaller of the days left by login streak and the buys left,
        // never below zero. With a box count of 3, a third login day and one buy: min(3-3+1, 3-1)
        // = 1, shown as 1 / 3.
        remainCountText.text = string.Format("{0} / {1}", System.Math.Max(0, System.Math.Min(BMEvent_Icon.LuciaLuckyBoxCount - GHGlobal.instance.userInfo.nContinueLoginDayCount + 1, BMEvent_Icon.LuciaLuckyBoxCount - buyCount)), BMEvent_Icon.LuciaLuckyBoxCount);
        this.bmInfomation.itemTable = _table;
        StagePropertie.RegisteUnload(this, false, null);
        this.bmInfomation.bMEventTextureName = _texName;

        this.bmInfomation.packageName = _packageName;
        this.m_BMEventPopupTexture = transform.FindChild("BMEventTexture").GetComponent<UITexture>();
        // GHGlobal's instance runs the banner load, while the countdown at the end runs on this
        // component and so stops when the popup is deactivated.
        GHGlobal.instance.StartCoroutine(this.LoadTextureLucia(new Vector3(0, 180, -0.1f)));

        // The popup is reparented under the given transform and reset to unit scale in its new
        // parent's space.
        transform.parent = parentTrans;
        transform.localScale = Vector3.one;

        if (MainMenuHideIAP.IsInitInstance)
            MainMenuHideIAP.instance.MessageClose();

        StartCoroutine(RefreshRemainTimeTimer());
    }

    /// <summary>
    /// Counts down to four hours after the most recent login. It checks once a second but rewrites
    /// the label only when the hour or minute changes, so 3 h 59 m 30 s left shows 03 : 59. When
    /// time runs out, the label is cleared.
    /// </summary>
    IEnumerator RefreshRemainTimeTimer()
    {
        System.DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
        System.DateTime endVisibleTime = GHGlobal.instance.userInfo.timeRecentLoginDateTime.AddHours(4);
        System.TimeSpan span = endVisibleTime - dtNow;
        float onetime = 1.0f;
        int lastHours = 0;
        int lastMinutes = 0;

        while (span.TotalMilliseconds > 0.0)
        {
            dtNow = GHGlobal.GetCurrentRealDateTime();
            span = endVisibleTime - dtNow;

            // Stops quietly if the label was destroyed while waiting.
            if (remainTime == null)
                yield break;

            if (lastHours != span.Hours || lastMinutes != span.Minutes)
            {
                remainTime.text = string.Format("{0:00} : {1:00}", span.Hours, span.Minutes);
                lastHours = span.Hours;
                lastMinutes = span.Minutes;
            }
            yield return new WaitForSeconds(onetime);
        }
        remainTime.text = string.Empty;
    }

    IEnumerator LoadTextureLucia(Vector3 _localposition)
    {
        // No texture name means no banner, and unlike LoadTexture there is no language fallback
        // here.
        if (string.IsNullOrEmpty(this.bmInfomation.bMEventTextureName))
        {
            yield break;
        }


        // Waits one frame at a time until the stage has started.
        while (StagePropertie.IsStageStart == false)
        {
            yield return null;
        }

        // If the reference was cleared, for example by MessageClose, a texture component is added
        // to the popup itself.
        if (m_BMEventPopupTexture == null)
        {
            m_BMEventPopupTexture = gameObject.AddComponent<UITexture>();
        }

        // The pivot and position are set only after the download finishes, so they apply to the
        // loaded image.
        yield return StartCoroutine(GHGlobal.DownLoadTextureCo(this.bmInfomation.bMEventTextureName, m_BMEventPopupTexture));

        m_BMEventPopupTexture.pivot = UIWidget.Pivot.Top;
        m_BMEventPopupTexture.transform.localPosition = _localposition;
    }


    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void InitInstance()
    {
        instance = this;
    }

    void Awake()
    {
        InitInstance();
    }

    /// <summary>
    /// Each time the popup shows, it plays the scale tween and registers a closer keyed by this
    /// object's instance ID so a global close calls MessageClose. OnDisable removes the same entry.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(this.gameObject);

        //UI CLOSER
        GHGlobal.UICloser closer = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = this.transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
    }

    /// <summary>
    /// Clears the texture reference and hides the popup; Init and InitLuciaBM find the texture
    /// again when the popup is reused. If the popup was opened with the IAP menu flag, that menu is
    /// set up again.
    /// </summary>
    void MessageClose()
    {
        m_BMEventPopupTexture = null;
        gameObject.SetActive(false);
        if (isShowIAPMenu)
        {
            if (MainMenuHideIAP.IsInitInstance)
            {
                MainMenuHideIAP.instance.Init();
            }
        }
    }

    /// <summary>
    /// This is the close handler for the gladiator offer: closing asks for confirmation first, and
    /// only a Yes in CloseGladiatorBM closes the popup.
    /// </summary>
    void MessageCloseGladiatorBM()
    {
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CloseGladiatorBM, GetLoc.Get("연승실패BM_타이틀"), GetLoc.Get("연승실패BM_내용"), Modalable.ModalType.Modal, string.Empty, string.Empty);
    }

    void CloseGladiatorBM(ConfirmUI.QueryType query)
    {
        if (query == ConfirmUI.QueryType.Yes)
        {
            MessageClose();
        }
    }

    /// <summary>
    /// Caches the banner, the single-button label and each slot button's label, background and
    /// collider. Every named child must exist under the popup.
    /// </summary>
    void SettingPrefab()
    {
        m_BMEventPopupTexture = transform.FindChild("BMEventTexture").GetComponent<UITexture>();
        m_BMEventPopupText = transform.FindChild("BtnEvent/Text").GetComponent<TextMesh>();

        m_BMEventPopupTextSameSlotIndex[0] = transform.FindChild("BtnEvent1/Text").GetComponent<TextMesh>();
        m_BMEventPopupTextSameSlotIndex[1] = transform.FindChild("BtnEvent2/Text").GetComponent<TextMesh>();
        m_BMEventPopupTextSameSlotIndex[2] = transform.FindChild("BtnEvent3/Text").GetComponent<TextMesh>();

        m_BMEventPopupImageSameSlotIndex[0] = transform.FindChild("BtnEvent1/Background").GetComponent<UISprite>();
        m_BMEventPopupImageSameSlotIndex[1] = transform.FindChild("BtnEvent2/Background").GetComponent<UISprite>();
        m_BMEventPopupImageSameSlotIndex[2] = transform.FindChild("BtnEvent3/Background").GetComponent<UISprite>();

        m_BMEventPopupColliderSameSlotIndex[0] = transform.FindChild("BtnEvent1").GetComponent<BoxCollider>();
        m_BMEventPopupColliderSameSlotIndex[1] = transform.FindChild("BtnEvent2").GetComponent<BoxCollider>();
        m_BMEventPopupColliderSameSlotIndex[2] = transform.FindChild("BtnEvent3").GetComponent<BoxCollider>();
    }

    /// <summary>
    /// A disabled slot is tinted UIColor.tr20 and loses its collider so it cannot be clicked. An
    /// enabled slot goes back to white with its collider on.
    /// </summary>
    void SetButtonOnOff(bool _isAble, int _number)
    {
        if (_isAble == false)
        {
            m_BMEventPopupTextSameSlotIndex[_number].color = UIColor.tr20;
            m_BMEventPopupImageSameSlotIndex[_number].color = UIColor.tr20;
            m_BMEventPopupColliderSameSlotIndex[_number].enabled = _isAble;
        }

        else
        {
            m_BMEventPopupTextSameSlotIndex[_number].color = UIColor.white;
            m_BMEventPopupImageSameSlotIndex[_number].color = UIColor.white;
            m_BMEventPopupColliderSameSlotIndex[_number].enabled = _isAble;
        }
    }

    /// <summary>
    /// Sets up the regular mode from an offer description. When canBuyIapCount is above 1, the
    /// single button is hidden and one button per offer is placed and priced. Otherwise only the
    /// single button shows a price.
    /// </summary>
    public void Init(BMEvent.BMEventInfomation _bmInfo, string currency, string _price, bool _isShowIAPMenu = false)
    {
        isShowIAPMenu = _isShowIAPMenu;
        SettingPrefab();
        bmInfomation = _bmInfo;

        if (_bmInfo.canBuyIapCount > 1)
        {
            m_BMEventPopupText.transform.parent.gameObject.SetActive(false);

            for (int i = 0; i < m_BMEventPopupColliderSameSlotIndex.Length; i++)
            {
                // This is Unity's object check, so missing or destroyed slots are skipped. Every
                // slot is hidden here, and only the first canBuyIapCount slots are shown again
                // below.
                if (m_BMEventPopupColliderSameSlotIndex[i] != false)
                {
                    m_BMEventPopupColliderSameSlotIndex[i].gameObject.SetActive(false);
                    // Default position, which stays for any count other than 2 or 3.
                    m_BMEventPopupColliderSameSlotIndex[i].transform.localPosition = new Vector3(0f, -223f, -1f);

                    switch (_bmInfo.canBuyIapCount)
                    {
                        case 2:
                            // For two offers x = -150 + i*300, giving -150 and 150. The third slot
                            // would land at 450, but it stays hidden.
                            m_BMEventPopupColliderSameSlotIndex[i].transform.localPosition = new Vector3(-btnPositionCount2 + (i * btnPositionCount2 * _bmInfo.canBuyIapCount), -223f, -1f);
                            break;
                        case 3:
                            m_BMEventPopupColliderSameSlotIndex[i].transform.localPosition = new Vector3(-btnPositionCount3 + (i * btnPositionCount3), -223f, -1f);
                            break;
                    }
                }
            }

            // A canBuyIapCount above 3 would index past the three slot arrays.
            for (int i = 0; i < _bmInfo.canBuyIapCount; i++)
            {
                m_BMEventPopupTextSameSlotIndex[i].transform.parent.gameObject.SetActive(true);
                m_BMEventPopupColliderSameSlotIndex[i].gameObject.SetActive(true);
                switch (i)
                {
                    case 0:
                        // itemTable.productID is overwritten for each slot so the price lookups
                        // use that slot's product. After the loop it holds the last slot's ID.
                        bmInfomation.itemTable.productID = bmInfomation.itemIDGoogle;
                        break;
                    case 1:
                        bmInfomation.itemTable.productID = bmInfomation.itemIDGoogle2;
                        break;
                    case 2:
                        bmInfomation.itemTable.productID = bmInfomation.itemIDGoogle3;
                        break;
                }

                string changedPrice = string.Empty;

                // _price and currency are overwritten with this product's own values before
                // formatting.
                CashBuyWindow.GetCashItemInfo(bmInfomation.itemTable.productID, out _price, out currency, out changedPrice);
                if (currency == "KRW")
                {
                    var productPrice = CashBuyWindow.mapProductInfos[bmInfomation.itemTable.productID].GetPrice();
                    m_BMEventPopupTextSameSlotIndex[i].text = string.Format("₩{0:n0}", productPrice);
                }
                else
                    m_BMEventPopupTextSameSlotIndex[i].text = _price;

                Debug.Log(string.Format("Test Price = [{0}]", m_BMEventPopupTextSameSlotIndex[i].text));
                // BMEvent decides for each slot whether the offer can still be bought, and the
                // result sets that button's state.
                bool isAble = BMEvent.instance.CheckAblePurchase(bmInfomation, i);
                SetButtonOnOff(isAble, i);
            }
        }

        else
        {
            m_BMEventPopupText.transform.parent.gameObject.SetActive(true);

            m_BMEventPopupTextSameSlotIndex[0].transform.parent.gameObject.SetActive(false);
            m_BMEventPopupTextSameSlotIndex[1].transform.parent.gameObject.SetActive(false);
            m_BMEventPopupTextSameSlotIndex[2].transform.parent.gameObject.SetActive(false);

            // The single-offer price uses the currency and price passed in, and reads the product
            // info map only for KRW.
            if (currency == "KRW")
            {
                var productPrice = CashBuyWindow.mapProductInfos[bmInfomation.itemTable.productID].GetPrice();
                m_BMEventPopupText.text = string.Format("₩{0:n0}", productPrice);
            }
            else
                m_BMEventPopupText.text = _price;
        }
        StagePropertie.RegisteUnload(this, false, null);
        // The banner is placed at z -5, not the -0.1 used by InitLuciaBM, and LoadTexture picks
        // the language-specific name.
        GHGlobal.instance.StartCoroutine(this.LoadTexture(new Vector3(0, 180, -5)));

        if (MainMenuHideIAP.IsInitInstance)
            MainMenuHideIAP.instance.MessageClose();
        // Only the first attend table ID decides how closing works: the gladiator table gets the
        // confirm-before-close handler, and all others close directly.
        if (bmInfomation.nAttendTableClient[0] == BMEvent.GladiatorBMAtendTableID)
        {
            ChangeMessageCloseButtonFuncName("MessageCloseGladiatorBM");
        }
        else
        {
            ChangeMessageCloseButtonFuncName("MessageClose");
        }
    }

    /// <summary>
    /// When no banner name is set, it picks one from the saved language. An unknown language, or an
    /// empty language-specific name, falls back to English, and if the English name is also empty
    /// it gives up.
    /// </summary>
    IEnumerator LoadTexture(Vector3 _localposition)
    {
        if (string.IsNullOrEmpty(this.bmInfomation.bMEventTextureName))
        {
            var savedLanguage = PlayerPrefs.GetString("Language", "English");    // 게임로딩시 언어 기본값 : English

            switch (savedLanguage)
            {
                case "Korean":
                    this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameKor;
                    break;
                case "Japanese":
                    this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameJap;
                    break;
                case "English":
                    this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameEng;
                    break;
                case "ChineseS":
                    this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameChiS;
                    break;
                case "ChineseT":
                    this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameChiT;
                    break;
                case "Thai":
                    this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameThai;
                    break;
            }

            if (string.IsNullOrEmpty(this.bmInfomation.bMEventTextureName))
                this.bmInfomation.bMEventTextureName = this.bmInfomation.bMEventTextureNameEng;

            if (string.IsNullOrEmpty(this.bmInfomation.bMEventTextureName))
                yield break;
        }

        while (StagePropertie.IsStageStart == false)
        {
            yield return null;
        }

        if (m_BMEventPopupTexture == null)
        {
            m_BMEventPopupTexture = gameObject.AddComponent<UITexture>();
        }

        yield return StartCoroutine(GHGlobal.DownLoadTextureCo(this.bmInfomation.bMEventTextureName, m_BMEventPopupTexture));

        m_BMEventPopupTexture.pivot = UIWidget.Pivot.Top;
        m_BMEventPopupTexture.transform.localPosition = _localposition;
        // Unlike LoadTextureLucia, the regular banner also gets the stage's alpha-test shader.
        m_BMEventPopupTexture.shader = StagePropertie.AlphaTest;
    }

    /// <summary>
    /// Detects a rotation popup whose offer is no longer the current one. It then swaps in the list
    /// entry with the current rotation number (the last match wins, and with no match the old info
    /// stays), reloads the banner and returns true. Non-rotation popups and current offers return
    /// false.
    /// </summary>
    bool rotationPopupRepeat()
    {
        if (this.bmInfomation.popupType != BMEvent.BMPopupType.RotationPopup)
        {
            return false;
        }
        int bmNum = BMEvent.GetCurrentRotationIndex();
        if(bmNum != this.bmInfomation.bm_Number)
        {
            BMEvent.BMEventInfomation rBMInfomation = new BMEvent.BMEventInfomation();
            for (int i = 0; i < BMEvent.bmEventInformationList.Count; i++)
            {
                if (BMEvent.bmEventInformationList[i].bm_Number == bmNum)
                {
                    rBMInfomation = BMEvent.bmEventInformationList[i];
                    this.bmInfomation = rBMInfomation;
                }
            }
            GHGlobal.instance.StartCoroutine(this.LoadTexture(new Vector3(0, 180, -5)));
            return true;
        }

        return false;
    }
    /// <summary>
    /// Buys offer slot 0, 1 or 2, and a stale rotation offer is refused with an expiry message.
    /// Otherwise the popup hides and the server checks the slot's attend table. Only a result of 1
    /// records the package and attend ID and starts the store purchase, and any other result shows
    /// its error.
    /// </summary>
    void BuyBMEvent(BMEvent.BMEventInfomation _info, int _number)
    {
        bool repeat = rotationPopupRepeat();
        if (repeat)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("연승실패BM_타이틀"), GetLoc.Get("ERROR_REASON_BM_EXPIRED_TIME"), Modalable.ModalType.Modal, string.Empty, string.Empty);
            return;
        }
        gameObject.SetActive(false);
        
        string currentProductID = string.Empty;
        // The attend ID comes from _info while the product IDs come from the bmInfomation field,
        // and each caller here passes bmInfomation, so both refer to the same offer.
        int currentAttendID = _info.nAttendTableClient[_number];
        switch (_number)
        {
            case 0:
                currentProductID = bmInfomation.itemIDGoogle;
                break;
            case 1:
                currentProductID = bmInfomation.itemIDGoogle2;
                break;
            case 2:
                currentProductID = bmInfomation.itemIDGoogle3;
                break;
        }
        SMESSAGE_REQUEST_CHECK_BM_INFO Send = new SMESSAGE_REQUEST_CHECK_BM_INFO();
        Send.nAttendTableID = currentAttendID;
        ServerMessage.instance.SendToServer(Send, Definition.Protocol.CGNETMESSAGE_RESULT_CHECK_BM_INFO, (byte[] rb) =>
        {
            SMESSAGE_RESULT_CHECK_BM_INFO result = new SMESSAGE_RESULT_CHECK_BM_INFO(rb);
            Debug.Log(string.Format("[SMESSAGE_RESULT_CHECK_BM_INFO]  Result packet - {0} ", result.nResult));

            if (result.nResult == 1)
            {
                BMEvent.pacakageNameStr = _info.packageName;
                PlayerPrefs.SetInt("LastBmPurcaseTableID", currentAttendID);
                // PlayerPrefs.Save writes the attend ID to disk right away, before the store
                // purchase begins.
                PlayerPrefs.Save();

                if (GHGlobal.ShowDebugLog)
                {
                    Debug.LogWarning(string.Format("_info.itemTable.productID : [{0}],  attendID : [{1}]", currentProductID, currentAttendID));
                }

                HspCbManager.CallbackPurchase cPurchase = new HspCbManager.CallbackPurchase(_info.itemTable, currentAttendID);
                HSPPayment.Purchase(currentProductID, cPurchase);
            }
            else
            {
                ErrorDefinition.ShowErrorConfirmMessage(result.nResult);
            }
        }, true, true);
    }

    /// <summary>
    /// MessageBuyBMEvent and MessageBuyBMEvent1 both buy slot 0.
    /// </summary>
    void MessageBuyBMEvent()
    {
        BuyBMEvent(bmInfomation, 0);
    }

    void MessageBuyBMEvent1()
    {
        BuyBMEvent(bmInfomation, 0);
    }

    void MessageBuyBMEvent2()
    {
        BuyBMEvent(bmInfomation, 1);
    }

    void MessageBuyBMEvent3()
    {
        BuyBMEvent(bmInfomation, 2);
    }

    /// <summary>
    /// Opens the popup of the BM icon whose offer has bm_Number; false when no such icon exists.
    /// </summary>
    public bool ShowBMPopup(int _bmNumber)
    {
        BMEvent_Icon icon = BMEvent.bmEventIconList.Find(x => x != null && x.bmInfomation != null && x.bmInfomation.bm_Number == _bmNumber);
        if (icon == null)
        {
            return false;
        }
        icon.MessageShowBMPopup();
        return true;
    }

    /// <summary>
    /// Switches the popup to the offer of the left-list entry: that entry's background is on and
    /// the others' are off, and the popup is filled again with the offer's price from the shop.
    /// </summary>
    public void ChangeBmInfo(BMEvent_Popup_LeftItem _leftItem)
    {
        // Passing true includes inactive entries, so every entry's background is updated.
        foreach (BMEvent_Popup_LeftItem item in GetComponentsInChildren<BMEvent_Popup_LeftItem>(true))
        {
            item.OnOffBackGround(item == _leftItem);
        }

        BMEvent.BMEventInfomation info = BMEvent.GetBMEventInfoFromAttendTableID(_leftItem._info.NAttendTableClient);
        if (info == null)
        {
            return;
        }

        string price = string.Empty;
        string currency = string.Empty;
        string itemName = string.Empty;
        CashBuyWindow.GetCashItemInfo(info.itemTable.productID, out price, out currency, out itemName);
        // isShowIAPMenu is passed on, so the close behaviour chosen when the popup first opened is
        // kept.
        Init(info, currency, price, isShowIAPMenu);
    }

    /// <summary>
    /// Sets the method name that BtnClose's SendMessageParent uses. The callers here pass
    /// MessageClose or MessageCloseGladiatorBM.
    /// </summary>
    public void ChangeMessageCloseButtonFuncName(string _str)
    {
        SendMessageParent btnClosefunctionName = this.gameObject.transform.FindChild("BtnClose").GetComponent<SendMessageParent>();

        btnClosefunctionName.functionName = _str;
    }
}
