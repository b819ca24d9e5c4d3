/*
 * Runs the in-game currency shop as a single scene instance: it builds gold, stamina and crystal
 * sale rows from GlobalData.changeMoneyAttributes, clones item boxes for the rows in the group the
 * server marks visible, and scrolls a camera to the requested section. Opening goes Show → ShowCo
 * (loading the asset bundle if no instance exists) → Init, which either asks the server for the
 * visible group at once or first loads store product info through chained HSPPayment callbacks
 * into static dictionaries and polls until one has data. Buying goes ShowBuyWindow →
 * BuyOkCancleCallbackFn → ServerMessage.BuyCash or HSPPayment.Purchase, and CashBuyRequestCB
 * applies the server result to the user's currencies and shows a result popup. Product info, the
 * last server reply, the chosen row and the wait flag are static, so they outlive any one
 * instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

using Server;
using static Server.MsgStruct;

public class CashBuyWindow : MonoBehaviour
{
    // singleton
    public static CashBuyWindow instance;

    /// <summary>
    /// While true, MessageHideShop ignores close requests. This class resets it to false in Awake,
    /// OnEnable, on a No answer in the buy popup and at the start of every buy result.
    /// </summary>
    public static bool waitForServerResult = false;

    /// <summary>
    /// Running slot counter shared by all three sections in one build. It is reset to 0 before the
    /// gold boxes, so the stamina and crystal boxes continue from where the previous section ended
    /// along x.
    /// </summary>
    int itemIndex = 0;
    
    /// <summary>
    /// One sale row. InitTableGlobal makes one per changeMoneyAttributes entry for each of the four
    /// tables, and index keeps that entry's array position.
    /// </summary>
    [System.Serializable]
    public class ShopItemTable
    {
        [HideInInspector] public REWARD_TYPE shopType = new REWARD_TYPE();
        public int group = 0;
        /// <summary>
        /// Array position of the source attribute. For gold and stamina it is sent to the server as
        /// the buy index, and the server echoes it back as the position to read the cost from.
        /// </summary>
        [HideInInspector] public int index = 0;
        public int buyAmount = 0;
        public float price = 0;
        public string title;
        public string iconName;
        /// <summary>
        /// For crystal rows this starts as the numeric price's ToString and is replaced by the
        /// Google price string when googleProductInfolist has the row's productID.
        /// </summary>
        public string pricestr = string.Empty;
        /// <summary>
        /// Key into googleProductInfolist and the ID passed to HSPPayment.Purchase. It is empty for
        /// gold and stamina rows.
        /// </summary>
        public string productID = string.Empty;
        public string productCurrency = string.Empty;        
    }

    /// <summary>
    /// All four tables are rebuilt in Awake by InitTableGlobal, so values set in the Inspector are
    /// replaced.
    /// </summary>
    public ShopItemTable[] goldSaleTable;
    public ShopItemTable[] gemSaleTable;

    public ShopItemTable[] crystalSaleAndroid;
    public ShopItemTable[] crystalSaleIOS;

    public Camera itemCamera;
    public UICamera itemUICamera;
    
    public GameObject goldshoopBackground;
    public GameObject goldItemBox;
    public GameObject gemItemBox;
    public GameObject crystalItemBox;

    public TextMesh title;

    public ConfirmUICash buyUICash;
    public Transform itemParent;
    public UISprite loadingIcon;

    public ConfirmUICash buyConfirmUICash;
    public ConfirmUICash shortageCrystalUI;

    public delegate void ExcuteFn();
    
    // BeginHide를 CashBuyWindow의 아이템을 구입하면서 호출될 경우 음악이 멈추는 문제가 있음.
    // 이 때는 대신 해당 대리를 불러준다.
    ExcuteFn excuteFn;

    /// <summary>
    /// Cached GameObject reference, checked in OnReceiveGroupIsCurrentVisible before any box is
    /// built.
    /// </summary>
    GameObject m_go = null;

    // Shop Open 할 때, 설정해 주자.
    REWARD_TYPE shopType = REWARD_TYPE.eREWARD_TYPE_END;

    /// <summary>
    /// Keeps one instance: a second copy logs an error and destroys its own GameObject before
    /// touching any shared state. The survivor hides its popups, builds the sale tables and
    /// initializes the three popups found under a fixed child path for UISceneType.CashBuyWindow.
    /// </summary>
    private void Awake()
    {
        if(instance != null)
        {
            Debug.LogError(string.Format("{0} instance != null", this));
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        m_go = this.gameObject;

        waitForServerResult = false;
        itemIndex = 0;

        buyUICash.gameObject.SetActive(false);
        buyConfirmUICash.gameObject.SetActive(false);
        buyConfirmUICash.InitInstance();
        shortageCrystalUI.gameObject.SetActive(false);

        // The tables must exist before a group reply arrives, so this needs GlobalData.instance
        // and its changeMoneyAttributes to be ready at Awake.
        InitTableGlobal();

        // FindChild uses a fixed hierarchy path. If the prefab hierarchy is renamed, tr is null
        // and the next three lines throw.
        Transform tr = this.transform.FindChild("Background/CameraDepth12/AnchorCenter/Panel");
        tr.ActiveFalse("popupBuy").GetComponent<ConfirmUICash>().InitInstance(UISceneType.CashBuyWindow);
        tr.ActiveFalse("popupBuyConfirm").GetComponent<ConfirmUICash>().InitInstance(UISceneType.CashBuyWindow);
        tr.ActiveFalse("popupShortageCrystal").GetComponent<ConfirmUICash>().InitInstance(UISceneType.CashBuyWindow);
    }

    // Use this for initialization
    void Start()
    {
        // These three boxes are templates. InstantiateItemBox clones and activates copies, and the
        // templates themselves stay hidden.
        goldItemBox.SetActive(false);
        gemItemBox.SetActive(false);
        crystalItemBox.SetActive(false);
    }

    /// <summary>
    /// Registers this window on the global closer stack under its instance ID with MessageHideShop
    /// as the close action. OnDisable removes the entry by the same ID, so each activation adds
    /// exactly one entry.
    /// </summary>
    void OnEnable()
    {
        if(GHGlobal.instance != null)
            GHGlobal.instance.Set_isAttackMenuBack(false);

        GHGlobal.UICloser closer = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
        closer.closeFn = MessageHideShop;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);

        // Clears any wait flag left over from a previous session so the window can be closed
        // again.
        waitForServerResult = false;
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
    }

    /// <summary>
    /// Fills the same four tables as InitTableGlobal with the same field mapping, row for row.
    /// </summary>
    void InitTableJapan(){
        GlobalData.ChangeMoneyAttribute[] buyItemList = GlobalData.instance.changeMoneyAttributes;

        goldSaleTable = new ShopItemTable[buyItemList.Length];
        gemSaleTable = new ShopItemTable[buyItemList.Length];
        crystalSaleAndroid = new ShopItemTable[buyItemList.Length];
        crystalSaleIOS = new ShopItemTable[buyItemList.Length];

        for (int i = 0; i < buyItemList.Length; i++)
        {
            goldSaleTable[i] = new ShopItemTable();
            goldSaleTable[i].group = buyItemList[i].Group;
            goldSaleTable[i].index = i;
            goldSaleTable[i].shopType = REWARD_TYPE.eREWARD_GOLD;
            goldSaleTable[i].buyAmount = buyItemList[i].Gold;
            goldSaleTable[i].price = (float)buyItemList[i].GoldCostCrystal;
            goldSaleTable[i].title = buyItemList[i].GoldTitle;
            goldSaleTable[i].iconName = buyItemList[i].GoldIcon;

            gemSaleTable[i] = new ShopItemTable();
            gemSaleTable[i].group = buyItemList[i].Group;
            gemSaleTable[i].index = i;
            gemSaleTable[i].shopType = REWARD_TYPE.eREWARD_STAMINA;
            gemSaleTable[i].buyAmount = (int)buyItemList[i].StageStamina;
            gemSaleTable[i].price = (float)buyItemList[i].StageStaminaCostCrystal;
            gemSaleTable[i].title = buyItemList[i].StageStaminaTitle;
            gemSaleTable[i].iconName = buyItemList[i].StageStaminaIcon;

            crystalSaleAndroid[i] = new ShopItemTable();
            crystalSaleAndroid[i].group = buyItemList[i].Group;
            crystalSaleAndroid[i].index = i;
            crystalSaleAndroid[i].shopType = REWARD_TYPE.eREWARD_CRYSTAL;
            crystalSaleAndroid[i].buyAmount = buyItemList[i].Crystal;
            crystalSaleAndroid[i].price = (float)buyItemList[i].AndroidCrystalWon;
            crystalSaleAndroid[i].pricestr = crystalSaleAndroid[i].price.ToString();
            crystalSaleAndroid[i].title = buyItemList[i].CrystalTitle;
            crystalSaleAndroid[i].iconName = buyItemList[i].CrystalIcon;
            crystalSaleAndroid[i].productID = buyItemList[i].AndroidProductID;

            crystalSaleIOS[i] = new ShopItemTable();
            crystalSaleIOS[i].group = buyItemList[i].Group;
            crystalSaleIOS[i].index = i;
            crystalSaleIOS[i].shopType = REWARD_TYPE.eREWARD_CRYSTAL;
            crystalSaleIOS[i].buyAmount = buyItemList[i].Crystal;
            crystalSaleIOS[i].price = buyItemList[i].IosCrystalDollar;
            crystalSaleIOS[i].pricestr = crystalSaleIOS[i].price.ToString();
            crystalSaleIOS[i].title = buyItemList[i].CrystalTitle;
            crystalSaleIOS[i].iconName = buyItemList[i].CrystalIcon;
            crystalSaleIOS[i].productID = buyItemList[i].IosProductID;
        }
    }

    /// <summary>
    /// For each attribute i it builds four rows sharing group and index i: a gold row priced in
    /// crystals, a stamina row (StageStamina truncated to int) priced in crystals, and Android and
    /// iOS crystal rows priced in the attribute's won and dollar amounts with their product IDs.
    /// Example: entry 2 with Gold 5000 and GoldCostCrystal 50 gives goldSaleTable[2] = {index 2,
    /// buyAmount 5000, price 50}. An empty attribute array gives four empty tables, and later no
    /// boxes.
    /// </summary>
    void InitTableGlobal()
    {
        GlobalData.ChangeMoneyAttribute[] buyItemList = GlobalData.instance.changeMoneyAttributes;

        goldSaleTable = new ShopItemTable[buyItemList.Length];
        gemSaleTable = new ShopItemTable[buyItemList.Length];
        crystalSaleAndroid = new ShopItemTable[buyItemList.Length];
        crystalSaleIOS = new ShopItemTable[buyItemList.Length];

        for (int i = 0; i < buyItemList.Length; i++)
        {
            goldSaleTable[i] = new ShopItemTable();
            goldSaleTable[i].group = buyItemList[i].Group;
            goldSaleTable[i].index = i;
            goldSaleTable[i].shopType = REWARD_TYPE.eREWARD_GOLD;
            goldSaleTable[i].buyAmount = buyItemList[i].Gold;
            goldSaleTable[i].price = (float)buyItemList[i].GoldCostCrystal;
            goldSaleTable[i].title = buyItemList[i].GoldTitle;
            goldSaleTable[i].iconName = buyItemList[i].GoldIcon;

            gemSaleTable[i] = new ShopItemTable();
            gemSaleTable[i].group = buyItemList[i].Group;
            gemSaleTable[i].index = i;
            gemSaleTable[i].shopType = REWARD_TYPE.eREWARD_STAMINA;
            gemSaleTable[i].buyAmount = (int)buyItemList[i].StageStamina;
            gemSaleTable[i].price = (float)buyItemList[i].StageStaminaCostCrystal;
            gemSaleTable[i].title = buyItemList[i].StageStaminaTitle;
            gemSaleTable[i].iconName = buyItemList[i].StageStaminaIcon;

            crystalSaleAndroid[i] = new ShopItemTable();
            crystalSaleAndroid[i].group = buyItemList[i].Group;
            crystalSaleAndroid[i].index = i;
            crystalSaleAndroid[i].shopType = REWARD_TYPE.eREWARD_CRYSTAL;
            crystalSaleAndroid[i].buyAmount = buyItemList[i].Crystal;
            crystalSaleAndroid[i].price = (float)buyItemList[i].AndroidCrystalWon;
            // Fallback display price, kept unless Google product info for this productID is found
            // when the list is built.
            crystalSaleAndroid[i].pricestr = crystalSaleAndroid[i].price.ToString();
            crystalSaleAndroid[i].title = buyItemList[i].CrystalTitle;
            crystalSaleAndroid[i].iconName = buyItemList[i].CrystalIcon;
            crystalSaleAndroid[i].productID = buyItemList[i].AndroidProductID;

            crystalSaleIOS[i] = new ShopItemTable();
            crystalSaleIOS[i].group = buyItemList[i].Group;
            crystalSaleIOS[i].index = i;
            crystalSaleIOS[i].shopType = REWARD_TYPE.eREWARD_CRYSTAL;
            crystalSaleIOS[i].buyAmount = buyItemList[i].Crystal;
            crystalSaleIOS[i].price = buyItemList[i].IosCrystalDollar;
            crystalSaleIOS[i].pricestr = crystalSaleIOS[i].price.ToString();
            crystalSaleIOS[i].title = buyItemList[i].CrystalTitle;
            crystalSaleIOS[i].iconName = buyItemList[i].CrystalIcon;
            crystalSaleIOS[i].productID = buyItemList[i].IosProductID;

        }
    }

    //현재 보이는 그룹을 저장하는 필드
    int currentVisibleGroup = 1;

    /// <summary>
    /// Initializes the notice popup for the money shop only when its singleton already exists, then
    /// opens the window with no close callback.
    /// </summary>
    public static void Show(REWARD_TYPE shopType)
    {
        if (GHSingleton<NoticePopup, NoticePopupAttribute>.IsInitInstance)
            GHSingleton<NoticePopup, NoticePopupAttribute>.instance.Init(Server.NoticePlaceType.MoneyShop);
        
        Show(shopType, null);
    }

    public static void Show(REWARD_TYPE shopType, ExcuteFn onClosefn)
    {        
        // The coroutine is hosted on BundleManager because this window may not exist yet to run
        // it.
        BundleManager.instance.StartCoroutine(ShowCo(shopType, onClosefn));
    }

    /// <summary>
    /// When no instance exists it waits for the bundle to be ready and then loads the singleton
    /// object, whose Awake sets instance. The second check covers a load that produced no instance.
    /// </summary>
    static IEnumerator ShowCo(REWARD_TYPE shopType, ExcuteFn onClosefn)
    {
        if (instance == null)
        {
            yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("CashBuyWindow"));
            BundleManager.LoadSingletonObject("CashBuyWindow", "CashBuyWindow");
        }
        
        if (instance)
        {
            // Toggling inactive then active forces OnDisable and OnEnable, so the closer-stack
            // entry is re-pushed and the wait flag is cleared even if the window was already open.
            instance.gameObject.SetActive(false);
            instance.gameObject.SetActive(true);
            instance.Init(shopType, onClosefn);
        }
    }

    /// <summary>
    /// Stores the close callback and target section, then destroys the boxes from the last build.
    /// It then takes one of three paths. If product info is ready, it requests the visible group
    /// now. If no product request is pending, it starts one and a polling loop that requests the
    /// group once info arrives. If a request is already pending, it only logs.
    /// </summary>
    void Init(REWARD_TYPE shopType, ExcuteFn fn)
    {
        StagePropertie.RegisteUnload(this);

        excuteFn = fn;

        this.shopType = shopType;

        foreach (GameObject go in itemBoxs)
        {
            Destroy(go);
        }

        Resources.UnloadUnusedAssets();
        
        if(IsLoadCompleteProductInfo() == true)
        {
            ServerMessage.instance.GroupIsCurrentlyVisible(Definition.Protocol.CGNETMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP, instance.OnReceiveGroupIsCurrentVisible);
        }
        else if(ingCallbackReqProductInfo == false)
        {
            HSPPayment.LoadProductInfos(new CallbackReqProductInfo());

            // Stopping first keeps at most one polling loop alive, so only one group request is
            // sent when info arrives.
            StopCoroutine("WaitProductList");
            StartCoroutine("WaitProductList");
        }
        else
        {
            Debug.Log("ingCallbackReqProductInfo == true");
        }
    }

    /// <summary>
    /// True from the construction of a CallbackReqProductInfo until its onProductInfos runs. Init
    /// uses it so a second LoadProductInfos is not issued while one is pending, and it stays true
    /// if the callback never comes.
    /// </summary>
    public static bool ingCallbackReqProductInfo = false;

    /// <summary>
    /// First stage of product loading. Its result feeds the Google in-app-billing request made from
    /// onProductInfos.
    /// </summary>
    public class CallbackReqProductInfo : HSPPayment.HSPProductInfosCB
    {
        static System.Action cgf = null;
        
        public CallbackReqProductInfo()
        {
            ingCallbackReqProductInfo = true;
        }        

        /// <summary>
        /// Clears the pending flag before anything else so a retry can start a new request. On
        /// success with no products it returns early, so neither dictionary is filled and
        /// WaitProductList keeps polling. Otherwise it records each product by ID, asks Google for
        /// details on the collected IDs and, if the window is active, starts the timed wait. On
        /// failure it queues a reload for after the next login and shows the retry message.
        /// </summary>
        public void onProductInfos(List<HSPPaymentProductInfo> productInfos, HSPResult result)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("CallbackReqProductInfo : HSPPayment.HSPProductInfosCB :: onProductInfos");

            ingCallbackReqProductInfo = false;
            
            using (result)
            {
                if (result.IsSuccess())
                {
                    if (0 == productInfos.Count)
                        return;

                    StringBuilder sb = new StringBuilder(string.Format("CallbackReqProductInfo::onProductInfos::productInfos : count : {0}", productInfos.Count));
                    
                    foreach (var product in productInfos)
                    {
                        // Indexing by product ID means a repeated ID replaces the earlier entry in
                        // the map.
                        mapProductInfos[product.GetProductID()] = product;
                        listProductID.Add(product.GetProductID());

                        if (GHGlobal.ShowDebugLog)
                        {
                            HSPPaymentProductInfo productInfo = mapProductInfos[product.GetProductID()];
                            string strInfo = string.Format("ID : {0}, Name : {1}, Price : {2}\n",
                                productInfo.GetProductID(), productInfo.GetProductName(), productInfo.GetPrice());
                            sb.AppendFormat(strInfo);
                            print(strInfo);
                        }
                    }
                    
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log(sb.ToString());

                    // Initial currency from the first product. The store and Google callbacks
                    // later overwrite it per product.
                    strCurrency = productInfos[0].GetCurrency();
                    Debug.Log(strCurrency);

                    // Reset here so the wait coroutine waits for the Google reply to this request,
                    // not an earlier one.
                    isGotStoreProductinfo = false;
                    isGotGoogleProductinfo = false;
                    
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log("CallBack Req Product Info , Google");

                    HSPPayment.LoadGoogleIabProductInfos(listProductID, new CallbackGoogleProductInfo());


                    // Run on GHGlobal so the timer keeps going if this window is deactivated,
                    // since Unity stops coroutines on inactive objects.
                    if (instance != null && instance.gameObject.activeInHierarchy)
                        GHGlobal.instance.StartCoroutine(instance.GetStoreNGoogleProductInfoWait());
                }
                else
                {
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log(string.Format("result.IsSuccess() == false, CallbackReqProductInfo::onProductInfos GetCode : {0}, Msg : {1}",
                        result.GetCode(),
                        result.GetMessage()));
                    
                    // 로그인 된 이후에 ProductInfo를 Load하는 녀석으로 재설정해준다.                    
                    HspCbManager.AutoLoginCB.OnLoginCbFn.Add(() => HSPPayment.LoadProductInfos(new CallbackReqProductInfo()));

                    ServerMessage.instance.MessageRetryBtn();
                    // 다시 물어본다
                    // 재시도 메시지를 띄워준다.
                }
            }
        }
    }

    /// <summary>
    /// Polls once per frame, with no timeout, until either product dictionary has an entry, then
    /// sends the visible-group request whose reply builds the list.
    /// </summary>
    IEnumerator WaitProductList()
    {
        while (IsLoadCompleteProductInfo() == false)
        {
            Debug.Log("IsLoadCompleteProductInfo() == false");
            yield return null;
        }

        ServerMessage.instance.GroupIsCurrentlyVisible(Definition.Protocol.CGNETMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP, instance.OnReceiveGroupIsCurrentVisible);
    }

    /// <summary>
    /// Shows the infinite wait indicator until the Google callback sets its flag or 60 real seconds
    /// pass. realtimeSinceStartup ignores timeScale. The check runs after each yield, so it waits
    /// at least one frame. On timeout it shows the retry message, and in both cases it clears the
    /// infinite-wait flag.
    /// </summary>
    IEnumerator GetStoreNGoogleProductInfoWait()
    {
        float waitLimitTime = Time.realtimeSinceStartup + 60f;

        if (GHGlobal.ShowDebugLog)
            Debug.Log("GetStoreNGoogleProductInfoWait Start : " + waitLimitTime);

        ServerMessage.InfiniteShowWaitingUI = true;
        ServerMessage.ShowGlobalUI(ServerMessage.GlobalUIType.ConnectWaitIcon);

        bool timeOver = false;

        while (isGotGoogleProductinfo == false)
        {
            yield return null;

            if (waitLimitTime < Time.realtimeSinceStartup)
            {
                timeOver = true;
                break;
            }
        }

        ServerMessage.InfiniteShowWaitingUI = false;

        if (timeOver == true)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("GetAppStoreNGoogleProductInfoWait :: timeOver");

            ServerMessage.instance.MessageRetryBtn();
            yield break;
        }

        if (GHGlobal.ShowDebugLog)
            Debug.Log("GetStoreNGoogleProductInfoWait END");
    }


    /// <summary>
    /// Only one entry in either dictionary is enough, even if other product IDs were never
    /// returned.
    /// </summary>
    public static bool IsLoadCompleteProductInfo()
    {
        return storeProductInfolist.Count != 0 || googleProductInfolist.Count != 0;
    }

    public static Dictionary<string, HSPPaymentProductInfo> mapProductInfos = new Dictionary<string, HSPPaymentProductInfo>();
    /// <summary>
    /// IDs gathered from the first stage and passed as-is to the Google request.
    /// </summary>
    static List<string> listProductID = new List<string>();
    public static string strCurrency = string.Empty;

    static bool m_isGotStoreProductinfo = false;

    /// <summary>
    /// Logs the call stack for every change when debug logging is on, to trace who toggles it.
    /// </summary>
    static bool isGotStoreProductinfo
    {
        get
        {
            return m_isGotStoreProductinfo;
        }
        set
        {
            if (GHGlobal.ShowDebugLog)
                TG.LogCallStack(2, string.Format("m_isGotStoreProductinfo : {0} -> {1}", m_isGotStoreProductinfo, value));

            m_isGotStoreProductinfo = value;
        }
    }

    /// <summary>
    /// Keyed by mProductIdentifier, filled by CallbackStoreProductInfo and counted by
    /// IsLoadCompleteProductInfo.
    /// </summary>
    public static Dictionary<string, StoreProductInfo> storeProductInfolist = new Dictionary<string, StoreProductInfo>();

    public class CallbackStoreProductInfo : HSPPayment.HSPStoreProductInfoCB
    {
        public CallbackStoreProductInfo()
        {

        }

        /// <summary>
        /// Sets the flag before filling the dictionary. Each product overwrites strCurrency, so the
        /// last product's ISO code is the one kept.
        /// </summary>
        public void onProductInfos(List<StoreProductInfo> _storeProductInfoList)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("CallbackStoreProductInfo");

            isGotStoreProductinfo = true;

            foreach (var product in _storeProductInfoList)
            {
                CashBuyWindow.strCurrency = product.mCurrencyIsoCode;
                storeProductInfolist[product.mProductIdentifier] = product;
            }
        }
    }

    /// <summary>
    /// Set only after googleProductInfolist is filled, so GetStoreNGoogleProductInfoWait sees
    /// complete data when it stops waiting.
    /// </summary>
    static bool isGotGoogleProductinfo = false;

    public static Dictionary<string, GoogleProductInfo> googleProductInfolist = new Dictionary<string, GoogleProductInfo>();

    public class CallbackGoogleProductInfo : HSPPayment.HSPGoogleProductInfoCB
    {
        public CallbackGoogleProductInfo()
        {

        }

        /// <summary>
        /// Stores each product by mProductId and overwrites strCurrency each time, so the last one
        /// wins. Per-item details are printed when debug logging is on. An empty list still sets
        /// the flag, which ends the wait with nothing added.
        /// </summary>
        public void onProductInfos(List<GoogleProductInfo> googleProductInfoList)
        {
            StringBuilder sb = new StringBuilder(string.Format("CallbackGoogleProductInfo::onProductInfos::CallbackGoogleProductInfo : count : {0}", googleProductInfoList.Count));
            foreach (var productInfo in googleProductInfoList)
            {
                if (GHGlobal.ShowDebugLog)
                {
                    sb.AppendFormat("\nproductInfo.mProductId : {0}, productInfo.mTitle : {1}, productInfo.mPrice : {2}, productInfo.mCurrencyCode : {3}",
                        productInfo.mProductId,
                        productInfo.mTitle,
                        productInfo.mPrice,
                        productInfo.mCurrencyCode);

                    print(
                        string.Format("\nproductInfo.mProductId : {0}, productInfo.mTitle : {1}, productInfo.mPrice : {2}, productInfo.mCurrencyCode : {3}",
                        productInfo.mProductId,
                        productInfo.mTitle,
                        productInfo.mPrice,
                        productInfo.mCurrencyCode));
                }

                CashBuyWindow.strCurrency = productInfo.mCurrencyCode;
                googleProductInfolist[productInfo.mProductId] = productInfo;
            }

            if (GHGlobal.ShowDebugLog)
            {
                foreach (var kv in googleProductInfolist)
                {
                    sb.AppendFormat(string.Format("\nGoogleKey : {0}", kv.Key));
                }
            }

            isGotGoogleProductinfo = true;
        }
    }

    /// <summary>
    /// Camera transform and the x where each section starts. They are computed when the list is
    /// built and read by the MessageMove handlers to scroll.
    /// </summary>
    Transform itemViewCamera;
    float goldStartPosition;
    float gemStartPosition;
    float crystalStartPosition;

    /// <summary>
    /// Bytes of the last visible-group reply. ShowLastItemList can rebuild from them without a new
    /// server request.
    /// </summary>
    static byte[] keepByte = null;
    //상점 목록 받아오기.
    void OnReceiveGroupIsCurrentVisible( byte[] receiveByte )
    {
        // Saved before the active check, so a reply that lands while the window is closed is still
        // available to ShowLastItemList.
        keepByte = receiveByte;
        
        //"Close"로 금방 닫았다가 '아이템 상점'으로 들어갔을 때
        //카메라가 살아나지 못한 이상한 현상을 해결하기 위해, 예외처리
        if( object.Equals(m_go, null) == true || gameObject.activeInHierarchy == false )
        {
            return;
        }

        SMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP recvFromServerData = new SMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP(receiveByte);
        
        if(GHGlobal.ShowDebugLog)
            Debug.Log("visibleGroupIndex : " + recvFromServerData.visibleGroupIndex);

        // InstantiateItemBox filters rows by this group, so it must be set before any box is
        // built.
        currentVisibleGroup = recvFromServerData.visibleGroupIndex;
                
        loadingIcon.enabled = true;
        // Example with three visible gold rows and two stamina rows: gold takes slots 0–2, stamina
        // starts at slot 3 (gemItemBox x + 3 × 290) and crystal at slot 5.
        itemIndex = 0;

        goldStartPosition = InstantiateItemBox(goldSaleTable, goldItemBox);
        gemStartPosition = InstantiateItemBox(gemSaleTable, gemItemBox);

        //구글 플레이 정보 얻어오기
        bool ret = true;
        ShopItemTable[] selectedCrystalTable = crystalSaleAndroid;

        ret = true;
            
        StringBuilder sb = new StringBuilder(string.Format("OnReceiveGroupIsCurrentVisible::visibleGroupIndex{0}", recvFromServerData.visibleGroupIndex));
        // Copies Google's product ID, formatted price and currency into each Android crystal row
        // whose ID is known. Rows with no match keep the numeric fallback price string.
        for (int i = 0; i < selectedCrystalTable.Length; i++)
        {
            if (googleProductInfolist.ContainsKey(selectedCrystalTable[i].productID) == false)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("googleProductInfolist = false");

                continue;
            }

            GoogleProductInfo productInfo = googleProductInfolist[selectedCrystalTable[i].productID];
            
            selectedCrystalTable[i].productID = productInfo.mProductId;
            selectedCrystalTable[i].pricestr = productInfo.mPrice;
            selectedCrystalTable[i].productCurrency = productInfo.mCurrencyCode;

            if (GHGlobal.ShowDebugLog)
                sb.AppendFormat(
                    string.Format("\nGoogle Product ID = {0}, price = {1}, title = {2}, currency = {3}",
                    selectedCrystalTable[i].productID,
                    selectedCrystalTable[i].pricestr,
                    selectedCrystalTable[i].title,
                    selectedCrystalTable[i].productCurrency
                    ));
        }

        if(ret)
        {
            selectedCrystalTable = crystalSaleAndroid;
        }
        else
        {
            selectedCrystalTable = crystalSaleIOS;
        }
        // Builds the crystal boxes after gold and stamina, continuing the shared slot counter.
        crystalStartPosition = InstantiateItemBox(selectedCrystalTable, crystalItemBox);

        
        loadingIcon.enabled = false;

        // The same constant is added to all three starts, so the spacing between sections is
        // unchanged. Both the initial placement and MessageMove use the shifted values.
        goldStartPosition += 293.7167f;
        gemStartPosition += 293.7167f;
        crystalStartPosition += 293.7167f;

        if (GHGlobal.ShowDebugLog)
            sb.AppendFormat(
                string.Format("\ngoldStartPosition={0},  gemStartPosition={1}, crystalStartPosition={2}",
                goldStartPosition,
                gemStartPosition, crystalStartPosition
                ));
        
        // The camera is looked up by child path on every build. The section comes from shopType
        // saved in Init: gold and stamina have their own cases, and anything else, including
        // crystal and the initial end value, starts at the crystal section. The two-argument
        // Vector3 sets z to 0.
        itemViewCamera = transform.FindChild("Items/Camera");
        switch (shopType)
        {
            case REWARD_TYPE.eREWARD_GOLD:
                itemViewCamera.transform.localPosition = new Vector3(goldStartPosition, itemViewCamera.transform.localPosition.y);
                break;
            case REWARD_TYPE.eREWARD_STAMINA:
                itemViewCamera.transform.localPosition = new Vector3(gemStartPosition, itemViewCamera.transform.localPosition.y);
                break;
            default:
                itemViewCamera.transform.localPosition = new Vector3(crystalStartPosition, itemViewCamera.transform.localPosition.y);
                break;
        }

        if (GHGlobal.ShowDebugLog)
            Debug.Log(sb.ToString());
    }

    /// <summary>
    /// Clears instance only when it points at this object, so a duplicate destroyed in Awake does
    /// not unset the live window.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
            instance = null;

        if (itemBoxs != null)
            itemBoxs.Release();        
    }

    /// <summary>
    /// Static list of every cloned box. Init destroys its entries before a rebuild, and OnDestroy
    /// releases the list.
    /// </summary>
    static BetterList<GameObject> itemBoxs = new BetterList<GameObject>();

    /// <summary>
    /// Clones the template for each row that is non-null, has a title not equal to string.Empty,
    /// and belongs to currentVisibleGroup. Each box is placed at template x + itemIndex × 290, y 0,
    /// template z, under itemParent, and named Item1, Item2… across all sections. Returns the x of
    /// the first placed box, or 0 when none qualify. Example: template x −400 and itemIndex 2 on
    /// entry gives a first box at 180, which is returned.
    /// </summary>
    float InstantiateItemBox(ShopItemTable[] shopItemTable, GameObject itemBox)
    {
        float posX = itemBox.transform.localPosition.x;
        float posZ = itemBox.transform.localPosition.z;

        bool isFirstItemInBox = true;
        float startPosition = 0;

        for (int i = 0; i < shopItemTable.Length; i++)
        {
            if(shopItemTable[i] == null)
                continue;

            // Only an exactly empty title skips a row, so a null title is not skipped here.
            if (shopItemTable[i].title == string.Empty)
                continue;

            if (shopItemTable[i].group != currentVisibleGroup)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("shopItem.group : " + shopItemTable[i].group);

                    continue;
            }

            MoneyShopItemBox newItem = null;
            Vector3 position = new Vector3(posX + (itemIndex * 290), 0, posZ);

            if (isFirstItemInBox)
            {
                // Captured once, from the first qualifying row, to give the x the camera scrolls
                // to for this section.
                startPosition = posX + (itemIndex * 290);
                isFirstItemInBox = false;
            }

            GameObject go = (GameObject)TG.Instantiate(itemBox);
            go.SetActive(true);
            // Tracked in the static list so the next Init can destroy it.
            itemBoxs.Add(go);
            go.transform.parent = itemParent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = position;
            go.name = string.Format("Item{0}", itemIndex + 1);
            
            newItem = go.GetComponent<MoneyShopItemBox>();
            // Each box gets its row, which is later passed back to ShowBuyWindow.
            newItem.Init(shopItemTable[i]);

            itemIndex++;
        }

        return startPosition;
    }

    /// <summary>
    /// Close action on the closer stack. It ignores the request while a server result is awaited or
    /// either buy popup is showing. Otherwise it runs the stored close callback once and clears it,
    /// then queues the deactivation on GHGlobal's main-thread list instead of deactivating here.
    /// </summary>
    void MessageHideShop()
    {
        if (waitForServerResult == true)
            return;
        
        if (buyUICash.gameObject.activeSelf == false &&
            buyConfirmUICash.gameObject.activeSelf == false)
        {
            if (excuteFn != null)
                excuteFn();
            excuteFn = null;

            GHGlobal.instance.mainThreadExcuteFn.Add(ExcuteHide);
        }
    }

    void ExcuteHide()
    {
        // Deactivating triggers OnDisable, which removes this window's closer-stack entry.
        this.gameObject.SetActive(false);
    }
        
    /// <summary>
    /// Runs when the post-purchase confirmation closes, whatever the answer. It re-enables the item
    /// cameras, and after a stamina purchase it re-runs Init with the same close callback, so the
    /// list is rebuilt and the camera returns to the stamina section.
    /// </summary>
    void BuyConfirmCallbackFn(ConfirmUI.QueryType quaryType)
    {
        buyConfirmUICash.Close();

        itemCamera.enabled = true;
        itemUICamera.enabled = true;

        if (cashType == REWARD_TYPE.eREWARD_STAMINA)
        {
            Init(REWARD_TYPE.eREWARD_STAMINA, excuteFn);
        }
    }
    
    //크리스탈 부족 창에서 확인/취소 버튼 눌렀을 때 반응.
    public void HideAlertPopupShowItemListFn(ConfirmUI.QueryType quaryType)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("팝업창을 닫고, 아이템 리스트를 보여준다");
        // Runs for either answer: it hides the shortage popup and turns the item cameras back on.
        shortageCrystalUI.gameObject.SetActive(false);
        itemCamera.enabled = true;
        itemUICamera.enabled = true;
    }

    //아이템을 구매할 것인가를 물어보는 팝업창에서 확인/취소 버튼을 눌렀을 때 반응
    void BuyOkCancleCallbackFn(ConfirmUI.QueryType quaryType)
    {
        // The popup is closed first, whatever was pressed. Yes sends gold and stamina purchases to
        // the server by row index, skipping the request if ServerMessage has no instance, and
        // starts the store purchase for crystal rows. No restores the cameras and clears the wait
        // flag. Any other answer does nothing more.
        buyUICash.Close();

        switch (quaryType)
        {
            case ConfirmUI.QueryType.Yes:
                switch(shopItemTable.shopType)
                {
                    case REWARD_TYPE.eREWARD_GOLD:
                        if(ServerMessage.instance != null)
                            ServerMessage.instance.BuyCash(REWARD_TYPE.eREWARD_GOLD, shopItemTable.index, null, null, null, false);
                        break;
                    case REWARD_TYPE.eREWARD_STAMINA:
                        if (ServerMessage.instance != null)
                            ServerMessage.instance.BuyCash(REWARD_TYPE.eREWARD_STAMINA, shopItemTable.index, null, null, null, false);
                        break;
                    case REWARD_TYPE.eREWARD_CRYSTAL:

                        bool ignoreCompanyAndroidStore = false;
                        if(ignoreCompanyAndroidStore)
                        {
                            Debug.LogWarning("재화 결제 테스트를 위해 마켓 서버를 거치지 않고 게임서버에 요청됨");
                            ServerMessage.instance.BuyCash(REWARD_TYPE.eREWARD_CRYSTAL, shopItemTable.index, shopItemTable.productID, null, null, true);
                        }
                        else
                            beginBuyCrystal();
                        break;
                    default:
                        Debug.LogError("not define cashType!");
                        break;
                }
                break;
            case ConfirmUI.QueryType.No:
                itemCamera.enabled = true;
                itemUICamera.enabled = true;
                waitForServerResult = false;
                break;
        }
    }

    /// <summary>
    /// Currency type of the last successful server result. CashBuyRequestCB writes it, and
    /// BuyConfirmCallbackFn and GetLastRequestBuyCashType read it.
    /// </summary>
    REWARD_TYPE cashType;

    public REWARD_TYPE GetLastRequestBuyCashType()
    {
        return cashType;
    }

    /// <summary>
    /// Public entry for the server's buy result, which forwards to CashBuyRequestCB.
    /// </summary>
    public static void CashBuyRequestStatic(byte[] byteData)
    {

        if (GHGlobal.ShowDebugLog)
            Debug.Log("CashBuyRequestStatic");

        CashBuyRequestCB(byteData);
    }

    static void CashBuyRequestCB(byte[] byteData)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("CashBuyRequestCB Start");

        // Cleared before parsing, so the window can be closed even when the result is a failure.
        waitForServerResult = false;
        SMESSAGE_RESULT_BUY_CASH recvFromServerData = new SMESSAGE_RESULT_BUY_CASH(byteData);
        
        if(GHGlobal.ShowDebugLog)
        Debug.Log(string.Format("Result : {0}, index : {1}, CashType : {2}, Quantity : {3}",
            recvFromServerData.nResult,
            recvFromServerData.nBuyIndex,
            recvFromServerData.nCashType,
            recvFromServerData.nFinalQuantity));

        var result = (CommonResultType)recvFromServerData.nResult;
        
        if (GHGlobal.ShowDebugLog)
            Debug.Log("Payment Result from Server");

        // Any non-success code is printed through ErrorDefinition and nothing else changes, with
        // no currency update and no popup.
        if (result != CommonResultType.SUCCEED)
        {
            ErrorDefinition.PrintErrorReasonString((ERROR_REASON)result);
            return;
        }

        Int32 buyindex = recvFromServerData.nBuyIndex;
        Int32 paymentIndex = -1;
        Int32 finalQuantity = recvFromServerData.nFinalQuantity;

        if (GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("buyindex : {0}, changeMoneyAttributes.length : {1}", buyindex, GlobalData.instance.changeMoneyAttributes.Length));
        
        // For crystals, the server's index is the attribute's Index value, not its array position,
        // so it is searched for, skipping entries whose GroupItemIndex is 100. Example: buyindex 7
        // found at position 3 gives paymentIndex 3. With no match it stays −1, and no attribute or
        // currency update follows.
        if (recvFromServerData.nCashType == (Int32)REWARD_TYPE.eREWARD_CRYSTAL)
        {
            for (int i = 0; i < GlobalData.instance.changeMoneyAttributes.Length; i++)
            {
                if (GlobalData.instance.changeMoneyAttributes[i].GroupItemIndex == 100)
                    continue;

                if (GlobalData.instance.changeMoneyAttributes[i].Index == buyindex)
                {
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log("구입한 딜리버리 이름 : " + GlobalData.instance.changeMoneyAttributes[i].CrystalTitle.ToString()
                            + ", index : " + i);

                    paymentIndex = i;
                    break;
                }
            }
        }
        else
        {
            // Gold and stamina results carry the array position that was sent as
            // ShopItemTable.index.
            paymentIndex = buyindex;
        }
        
        GlobalData.ChangeMoneyAttribute changeMoneyAttribute = null;

        if (recvFromServerData.nCashType != (Int32)REWARD_TYPE.eREWARD_BM)
        {
            // The bounds check leaves changeMoneyAttribute null for an out-of-range index and for
            // BM results, which skips the currency switch below.
            if (paymentIndex >= 0 && paymentIndex < GlobalData.instance.changeMoneyAttributes.Length)
                changeMoneyAttribute = GlobalData.instance.changeMoneyAttributes[paymentIndex];
        }

        string buyamount = string.Empty;

        if (changeMoneyAttribute != null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                if (recvFromServerData.nCashType != (Int32)REWARD_TYPE.eREWARD_BM)
                    Debug.Log(string.Format("bonusCrystal, length : {0}, changeMoneyAttribute.Index : {1}",
                        GlobalData.BonusCrystal.Count.ToString(), changeMoneyAttribute.Index));
            }

            switch ((REWARD_TYPE)recvFromServerData.nCashType)
            {
                case REWARD_TYPE.eREWARD_GOLD:
                    // Crystals are deducted locally by the row's cost, and gold is set to the
                    // server's final quantity.
                    GHGlobal.instance.UserCrystal -= changeMoneyAttribute.GoldCostCrystal;
                    GHGlobal.instance.UserGold = finalQuantity;
                    Int32 userBuyGold = finalQuantity - GHGlobal.instance.UserGold;
                    break;
                case REWARD_TYPE.eREWARD_CRYSTAL:
                    Int32 purchaseBonus = 0;
                    // BonusCrystal is read at the same array position as the attribute, so it must
                    // have an entry there.
                    purchaseBonus = GlobalData.BonusCrystal[paymentIndex].m_int2;

                    GHGlobal.instance.BuyCashCrystal(changeMoneyAttribute.Crystal, purchaseBonus);
                    GHGlobal.instance.UpdateCrystalUI();
                    break;
                case REWARD_TYPE.eREWARD_BM:
                    break;
                case REWARD_TYPE.eREWARD_STAMINA:
                    // The stamina cost is deducted locally, and stamina is set from the server's
                    // final quantity and refresh times.
                    GHGlobal.instance.UserCrystal -= (Int32)changeMoneyAttribute.StageStaminaCostCrystal;
                    GHGlobal.instance.UpdateCurrentCharacterStamina(finalQuantity,
                        TG.GetDateTimeFromSystemTime(recvFromServerData.timeLastRefreshStamina),
                        TG.GetDateTimeFromSystemTime(recvFromServerData.timeCurrentTime)
                        );
                    break;
                default:
                    Debug.LogError(string.Format("Invaild cashType Index From server. received : {0}", (REWARD_TYPE)recvFromServerData.nCashType));
                    break;
            }
        }

        // With the window open and a valid index, it shows the post-purchase popup built from the
        // static shopItemTable, the row chosen in ShowBuyWindow, not from server data. So
        // ShowBuyWindow must have run earlier in this session. Otherwise, for non-BM types, it
        // shows a plain confirmation naming the currency.
        if (instance && buyindex != -1)
        {
            if(recvFromServerData.nCashType != (Int32)REWARD_TYPE.eREWARD_BM)
            {
                // 재화 구입 팝업창 ('정말로 구입하겠습니까' ---> 예/아니오 창)
                instance.cashType = (REWARD_TYPE)recvFromServerData.nCashType;

                buyamount = instance.ConvertBuyAmountToStringByShopType(shopItemTable.buyAmount, shopItemTable.shopType);

                string buyIconName;
                if (shopItemTable.shopType == REWARD_TYPE.eREWARD_STAMINA)
                    buyIconName = shopItemTable.iconName + ClassName();
                else
                    buyIconName = shopItemTable.iconName;

                instance.buyConfirmUICash.CashBuyConfirmUI(instance.BuyConfirmCallbackFn,
                    buyIconName, buyamount, shopItemTable.title);
            }
        }
        else
        {
            if (recvFromServerData.nCashType != (Int32)REWARD_TYPE.eREWARD_BM)
            {
                // 재화 구입 팝업창 (예/아니오 창이 아닌 확인창)
                string buyComplete = string.Format("{0}을 구입 완료하였습니다.", StringConverter.ConvertToCashName((REWARD_TYPE)recvFromServerData.nCashType));

                ConfirmUI.ShowOnlyConfirm(null,
                     GetLoc.Get("확인"),
                     buyComplete, Modalable.ModalType.Modal);
            }
        }

        // BM results only start the BMEvent info coroutine on GHGlobal.
        if (recvFromServerData.nCashType == (Int32)REWARD_TYPE.eREWARD_BM)
        {
            GHGlobal.instance.StartCoroutine(BMEvent.WaitForSetBMInfo());

        }
    }

    //선택한 직업에 따른 스테미너 아이콘 이름을 리턴
    static string ClassName()
    {
        // The suffix is appended to stamina icon names. Any class not listed falls back to the
        // warrior's suffix.
        switch(GHGlobal.SelectPlayerType)
        {
            case ClassType.PC_Warrior:
                return "Sword";
            case ClassType.PC_Archer:
                return "Arrow";
            case ClassType.PC_Magician:
                return "Staff";
            default:
                return "Sword";
        }
    }

    /// <summary>
    /// The row most recently opened in ShowBuyWindow. It is static so the static result handler
    /// CashBuyRequestCB can read it, and BuyOkCancleCallbackFn and beginBuyCrystal also use it.
    /// </summary>
    static ShopItemTable shopItemTable = null;

    /// <summary>
    /// Records the row, activates the buy popup and fills it with the amount text, an icon that for
    /// stamina includes the class suffix, and the price values passed in by the caller. Answers
    /// come back to BuyOkCancleCallbackFn.
    /// </summary>
    internal void ShowBuyWindow(ShopItemTable itemTable, string pricestr, float price)
    {
        shopItemTable = itemTable;

        //여기서 스테미너인지 마법석인지 체크하여 아이콘 바꾸고, 갯수 바꾸어줌.
        buyUICash.gameObject.SetActive(true);
        string amountstr = string.Empty;

        amountstr = ConvertBuyAmountToStringByShopType(itemTable.buyAmount, itemTable.shopType);

        string buyIconName;
        if (itemTable.shopType == REWARD_TYPE.eREWARD_STAMINA)
            buyIconName = itemTable.iconName + ClassName();
        else
            buyIconName = itemTable.iconName;

        if (GHGlobal.ShowDebugLog)
            Debug.Log("buyIconName = " + buyIconName);

        buyUICash.CachBuyUI(BuyOkCancleCallbackFn, buyIconName, amountstr, itemTable.title,
            price, pricestr,
            ConvertCashTypeToString(itemTable.shopType), itemTable.shopType);
    }
    /// <summary>
    /// Opens the shortage popup, whose answer is handled by HideAlertPopupShowItemListFn.
    /// </summary>
    internal void ShowAlertWindow()
    {
        shortageCrystalUI.ShortageCrystalUI(HideAlertPopupShowItemListFn);
    }

    //재화 확인 창의 정보 텍스트에 들어갈 스트링을 리턴해 주는 함수
    private string ConvertBuyAmountToStringByShopType(int buyAmount, REWARD_TYPE shopType)
    {
        // Example: 12500 stamina becomes "12,500" plus the localized stamina label, because n0
        // adds group separators and drops decimals. Any other type gives an empty string.
        string setAmountstr = string.Empty;
        switch (shopType)
        {
            case REWARD_TYPE.eREWARD_CRYSTAL:
                setAmountstr = string.Format("{0:n0}{1}", buyAmount, GetLoc.Get("크리스탈"));
                break;
            case REWARD_TYPE.eREWARD_STAMINA:
                setAmountstr = string.Format("{0:n0}{1}", buyAmount, GetLoc.Get("스테미너"));
                break;
            case REWARD_TYPE.eREWARD_GOLD:
                setAmountstr = string.Format("{0:n0}{1}", buyAmount, GetLoc.Get("골드"));
                break;
            default:
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("Error! none cash type!");
                break;
        }
        return setAmountstr;
    }
    
    //구매 팝업창에 재화의 종류를 알려주기 위한 스트링을 반환하는 함수
    private string ConvertCashTypeToString(REWARD_TYPE shopType)
    {
        // Crystal rows are paid with real money and get no currency icon. Gold and stamina are
        // paid in crystals and get "IconCrystal".
        string buytype = string.Empty;
        switch(shopType)
        {
            case REWARD_TYPE.eREWARD_CRYSTAL:
                buytype = string.Empty;
                break;
            case REWARD_TYPE.eREWARD_STAMINA:
                buytype = "IconCrystal";
                break;
            case REWARD_TYPE.eREWARD_GOLD:
                buytype = "IconCrystal";
                break;
            default:
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("Error! none cash type!");
                break;
        }
        return buytype;
    }

    

    void MessageMoveGold()
    {
        // All three move handlers run the scroll on GHGlobal, to the start x saved at the last
        // build.
        GHGlobal.instance.StartCoroutine(MoveCamara(goldStartPosition));
    }

    void MessageMoveGem()
    {
        GHGlobal.instance.StartCoroutine(MoveCamara(gemStartPosition));
    }

    void MessageMoveCrystal()
    {
        GHGlobal.instance.StartCoroutine(MoveCamara(crystalStartPosition));
    }
    
    //상점의 항목을 분류하고자 할 때 선택된 지점으로 이동하는 코루틴.
    IEnumerator MoveCamara(float toX)
    {
        //이벤트 상점으로 넘어갈 때, 오류 수정
        if( itemViewCamera == null )
            yield break;

        // Eases x toward the target: each of 30 steps covers 20% of the remaining distance, at
        // least 0.01 s apart. Example, 0 to 1000: 200, 360, 488…, and after 30 steps 1000 × 0.8³⁰
        // ≈ 1.2 remains, so it stops just short of the target.
        Vector3 position = itemViewCamera.transform.localPosition;
        float fromX = position.x;

        for (float i = 0; i < 30; i++)
        {
            fromX += (toX - fromX) * 0.2f;
            itemViewCamera.transform.localPosition = new Vector3(fromX, itemViewCamera.transform.localPosition.y, itemViewCamera.transform.localPosition.z);
            yield return new WaitForSeconds(0.01f);
        }
    }

    //뒤로가기 클릭시, 크리스탈 부족 팝업창
    public static void InsufficientCrystalkFn(ConfirmUI.QueryType quaryType)
    {
        // Yes opens the shop at the crystal section with IsEnoughCrystalCB as the close callback.
        // No only logs.
        switch(quaryType)
        {
            case ConfirmUI.QueryType.Yes:
                Show(REWARD_TYPE.eREWARD_CRYSTAL, IsEnoughCrystalCB);
                break;
            case ConfirmUI.QueryType.No:
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("상점 이동 취소");
                break;
        }
    }

    /// <summary>
    /// Runs when the shop closes and refreshes the enchant window's crystal count, if that window
    /// exists and is active.
    /// </summary>
    static void IsEnoughCrystalCB()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("IsEnoughCrystalCB");

        if (GHSingleton<ItemEnchantWindow, ItemEnchantWindowAttribute>.IsInitInstance &&
            GHSingleton<ItemEnchantWindow, ItemEnchantWindowAttribute>.instance.gameObject.activeInHierarchy)
        {
            GHSingleton<ItemEnchantWindow, ItemEnchantWindowAttribute>.instance.RefreshCrystalCount();
        }
    }


    /// <summary>
    /// All three outputs start empty and stay empty, with a warning, when the ID is not in
    /// googleProductInfolist. Otherwise they take Google's formatted price, currency code and
    /// title. The store dictionary is not consulted.
    /// </summary>
    public static void GetCashItemInfo(string productID, out string price, out string currency, out string itemName)
    {
        price = string.Empty;
        currency = string.Empty;
        itemName = string.Empty;

        if(googleProductInfolist.ContainsKey(productID) == false)
        {
            Debug.LogWarning(string.Format("CashBuyWindow.googleProductInfolist.ContainsKey(productID) == false :: {0}, {1}",
                productID, googleProductInfolist.Count));

            return;
        }

        GoogleProductInfo info = googleProductInfolist[productID];

        price = info.mPrice;
        currency = info.mCurrencyCode;
        itemName = info.mTitle;


    }

    /// <summary>
    /// Rebuilds the list from the last saved group reply if there is one, re-registering for
    /// unload. With no reply saved yet, it opens the shop fresh at the gold section.
    /// </summary>
    internal void ShowLastItemList()
    {
        if (keepByte != null)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("ShowLastItemList keepByte != null, OnReceiveGroupIsCurrentVisible(keepByte)");

            StagePropertie.RegisteUnload(this);
            OnReceiveGroupIsCurrentVisible(keepByte);
        }
        else
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("ShowLastItemList keepByte == null, CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);");

            CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);
        }
    }
    
    /// <summary>
    /// Turns on the wait UI before the store purchase and passes the row and this window to the
    /// purchase callback.
    /// </summary>
    void beginBuyCrystal()
    {
        SetWaitUI(true);
        buyCrystal(shopItemTable);
    }

    void buyCrystal(ShopItemTable shopItemTable)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("HSP Payment Start {0}", shopItemTable.productID));

        HSPPayment.Purchase(shopItemTable.productID, new HspCbManager.CallbackPurchase(shopItemTable, this));
    }

    /// <summary>
    /// Mirrors state into ServerMessage's infinite-wait flag and wait UI. Turning it off also
    /// re-enables the item cameras, but turning it on does not disable them.
    /// </summary>
    public void SetWaitUI(bool state)
    {
        ServerMessage.instance.resultInfiniteWait = state;

        if (GHGlobal.ShowDebugLog)
            if(state == true)
                Debug.Log("WaitFor : CashBuyWindow::SetWaitUI");

        ServerMessage.instance.ServerWaitUI(state, "Result Buy Cash");

        if( state == false )
        {
            itemCamera.enabled = true;
            itemUICamera.enabled = true;
        }
    }

    /// <summary>
    /// Example: "₩1,200" fails the first parse, is stripped to "1200" and parses to 1200. A string
    /// with no digits reduces to "" and returns false. "1.2.3" still fails after stripping.
    /// </summary>
    public static bool GetNumber(string testStr, out float numberValue)
    {
        // 바로 반환되면 문제 없음.
        if (float.TryParse(testStr, out numberValue) == true)
        {
            return true;
        }

        // 숫자만 뽑아서 재시도 한다.
        string numberString = GetNumberString(testStr);

        // 테스트 끝났는데, 실패했으면 정상 처리.
        bool passOnceMore = float.TryParse(numberString, out numberValue);
        return passOnceMore;
    }

    public void Change_isMoneyShopLoadEnd(bool IsBoolen)
    {
        isMoneyShopLoadEnd = IsBoolen;
    }

    /// <summary>
    /// Keeps ASCII digits (codes 48–57) and '.', dropping everything else, including minus signs
    /// and separators. The capacity of 20 is only a starting size.
    /// </summary>
    public static string GetNumberString(string testStr)
    {
        StringBuilder sb;

        sb = new StringBuilder(20);

        for (int i = 0; i < testStr.Length; i++)
        {
            int ch = testStr[i];
            if ((48 <= ch && ch <= 57) || ch == '.')
                sb.Append(testStr[i]);
        }

        return sb.ToString();
    }

    public bool Get_isStaminaRecoveryEnd()
    {
        return isStaminaRecoveryEnd;
    }

    public void Change_isStaminaRecoveryEnd(bool IsBoolen)
    {
        isStaminaRecoveryEnd = IsBoolen;
    }

    public bool Get_isStaminaRecovery()
    {
        return isStaminaRecovery;
    }

    public void Change_isStaminaRecovery(bool IsBoolen)
    {
        isStaminaRecovery = IsBoolen;
    }

    /// <summary>
    /// Plain flags that other callers set and read through the Get_ and Change_ methods.
    /// Close_CashBuyWindow_Co clears both after closing.
    /// </summary>
    bool isStaminaRecoveryEnd;
    bool isStaminaRecovery;

    /// <summary>
    /// Runs the close sequence on GHGlobal, so it continues while this window is deactivated.
    /// </summary>
    public void Close_CashBuyWindow()
    {
        GHGlobal.instance.StartCoroutine(Close_CashBuyWindow_Co());
    }

    /// <summary>
    /// Set through Change_isMoneyShopLoadEnd. Close_CashBuyWindow_Co waits until it is true.
    /// </summary>
    bool isMoneyShopLoadEnd = false;

    IEnumerator Close_CashBuyWindow_Co()
    {

        // Waits one frame, then polls until the load-end flag is true, with no timeout. The
        // stamina flags are cleared even if MessageHideShop declines to close because a server
        // result is pending.
        yield return null;

        while (isMoneyShopLoadEnd == false)
            yield return null;

        MessageHideShop();

        isStaminaRecovery = false;
        isStaminaRecoveryEnd = false;
    }
}
