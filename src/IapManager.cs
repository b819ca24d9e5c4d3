using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Linq;

/// <summary>
/// GP 결제 모듈을 감싸는 명령어들을 모아논 class
/// </summary>
public class IapManager
{
    public class LocalReceipt
    {
        public string productID;

        //android receipt
        public string androidJson;
        public string androidSignatrue;

        //ios receipt
        public string iOSReceipt;
        public string iOSTransactionIdentifier;

        public LocalReceipt(string receipt, string signature, string TransactionID)
        {
            Init(receipt, signature, "Unkonwn");
        }

        public LocalReceipt(GooglePurchase item)
        {
            Init(item);
        }

        void Init(GooglePurchase item)
        {
            Init(item.originalJson, item.signature, item.productId);
        }

        void Init(string receipt, string signature, string productID)
        {
            if (string.IsNullOrEmpty(receipt) || string.IsNullOrEmpty(signature))
            {
                Debug.Log("invalid productID :" + productID + "\n receipt:" + receipt + "\n receipt:" + signature);
            }

            this.productID = productID;
            this.androidJson = receipt;
            this.androidSignatrue = signature;
        }
    }

    public class IapProductInfo
    {
        public string title;
        public string productId;
        public string price;

        public string priceCurrencyCode;
        public IapProductInfo(GoogleSkuInfo item)
        {
            title = item.title;
            productId = item.productId;
            price = item.price;
            priceCurrencyCode = item.priceCurrencyCode;
        }
    }

	#region field
	private Dictionary<int, string>			bmTable = new Dictionary<int, string>();
    private List<LocalReceipt> localReceipts = new List<LocalReceipt>();
    private Dictionary<string, IapProductInfo> marketPriceInfos = new Dictionary<string, IapProductInfo>();
    #endregion

    #region static
    static IapManager instance;
    public static IapManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new IapManager();
            }
            return instance;
        }
    }

    private static Dictionary<string, int> dicStoreTaskParam;
    private static Dictionary<string, int> dicStoreTaskParamPC;
    private static System.Func<bool> pSendTuneBuyFunc;
    #endregion

    #region constructor
    public IapManager()
    {
        IapManager.instance = this;
    }
    #endregion

    #region public
    /// <summary>
    /// 초기화 함수
    /// </summary>
    public void Init()
    {
		{
			InitAndroid ();
		}
    }

   /// <summary>
   /// 결제 대기 UI 제거 및 UI 활성화
   /// </summary>
    void HideWaitUI()
    {
        ServerMessage.instance.resultInfiniteWait = false;
        UICamera.nextEnableClickTime = 0f;
        ServerMessage.instance.SetWaitUI(false);
    }

	string GetPlatformStr(string str)
	{
		
		str = str.Remove (0, 1);
		str = str.Insert (0, "1");

		return str;
	}

	void InitBmTable()
	{
		this.bmTable.Clear ();	

		
		this.bmTable.Add ( 100, GetPlatformStr( "0001"));
		this.bmTable.Add ( 101, GetPlatformStr( "0002"));
		this.bmTable.Add ( 102, GetPlatformStr( "0003"));
		this.bmTable.Add ( 103, GetPlatformStr( "0004"));
		this.bmTable.Add ( 104, GetPlatformStr( "0005"));
		this.bmTable.Add ( 105, GetPlatformStr( "0006")); 
		this.bmTable.Add ( 106, GetPlatformStr( "0007"));

		this.bmTable.Add ( 116, GetPlatformStr( "0009"));
		this.bmTable.Add ( 117, GetPlatformStr( "0010"));
		this.bmTable.Add ( 118, GetPlatformStr( "0011"));
		this.bmTable.Add ( 119, GetPlatformStr( "0012")); 
		this.bmTable.Add ( 120, GetPlatformStr( "0013"));
		this.bmTable.Add ( 121, GetPlatformStr( "0014"));

		// 행운 조각 패키지
		this.bmTable.Add ( 140, GetPlatformStr( "0015")); 
		this.bmTable.Add ( 141, GetPlatformStr( "0016")); 
		this.bmTable.Add ( 142, GetPlatformStr( "0017")); 
		// 더블 크리스탈 적용
		this.bmTable.Add ( 143, GetPlatformStr( "0018")); 
		this.bmTable.Add ( 144, GetPlatformStr( "0019")); 
		this.bmTable.Add ( 145, GetPlatformStr( "0020")); 
		// 지배자의 룬, 즉석 변경가능하지만 이정도만 한다면.. 이런식으로 하고
		// 룬 밸런싱 업무량을 늘리는 것을 방지한다.
		this.bmTable.Add ( 146, GetPlatformStr( "0021")); 
		this.bmTable.Add ( 147, GetPlatformStr( "0022")); 
		this.bmTable.Add ( 148, GetPlatformStr( "0023")); 

		// 속성 패키지
		this.bmTable.Add ( 149, GetPlatformStr( "0024")); 
		this.bmTable.Add ( 150, GetPlatformStr( "0025")); 

		// Come back when you're stronger
		this.bmTable.Add ( 151, GetPlatformStr( "0026")); 
		this.bmTable.Add ( 152, GetPlatformStr( "0027")); 
		this.bmTable.Add ( 153, GetPlatformStr( "0028")); 

		// Guardian's Lunchbox Package A
		this.bmTable.Add ( 154, GetPlatformStr( "0029")); 
		this.bmTable.Add ( 155, GetPlatformStr( "0030")); 
		this.bmTable.Add ( 156, GetPlatformStr( "0031")); 

		// 치어업 이벤트로 인해
		this.bmTable.Add ( 157, GetPlatformStr( "0032")); 

		this.bmTable.Add ( 190, GetPlatformStr("0033")); 	
}
	string PrefixMarketStr
	{
		get { return "ghunter."; } // == market mid는 사용하지 않음, ghunter로 통일함.
	}

    public string GetProductID(int nIndex)
    {
        if (bmTable.Count == 0)
        {
            InitBmTable();
        }

        if (!bmTable.ContainsKey(nIndex))
        {
            return string.Empty;
        }

		return PrefixMarketStr + bmTable [nIndex];
    }

    public void ConsumeTransaction(string v)
    {
        
    }

    public void ConsumeProduct(string v)
    {
        GoogleIAB.consumeProduct(v);
    }

    public void OnLoginRetryRequestBuyIAP()
    {
        for(int i=0;i<localReceipts.Count; i++)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PurchaseCompleteAwaitingVerificationEvent(localReceipts[i].iOSReceipt, null, localReceipts[i].iOSTransactionIdentifier);
            }
            else
            {
                //android
                PurchaseCompleteAwaitingVerificationEvent(localReceipts[i].androidJson, localReceipts[i].androidSignatrue, null);
            }
        }
    }

    void AddLocalReceipt(LocalReceipt addLocalReceipt)
    {
        if (localReceipts.Find(x => x.androidSignatrue == addLocalReceipt.androidSignatrue) != null)
        {
            return;
        }
        localReceipts.Add(addLocalReceipt);
    }

    void DeleteLocalReceipt(LocalReceipt deleteLocalReceipt)
    {
        AddLog("로컬에 저장된 영수증 지움. : "+ deleteLocalReceipt);
        //signature 겹치는거 지우기
        localReceipts.Remove(localReceipts.Find(x=>x.androidSignatrue == deleteLocalReceipt.androidSignatrue));
        AddLog("로컬에 저장된 영수증 지은 후 영수증 수 : " + localReceipts.Count);
    }
    #endregion
    void AddLog(string log)
    {
        if (GHGlobal.ShowDebugLog == true)
        {
            Debug.Log(log);
        }
    }

    #region 통합문자열 이벤트
    void billingSupportedEvent()
    {
        AddLog("billingSupportedEvent");
        QueryInventoryAllItem();
    }
    string[] GetAllSkus()
    {
        List<string> results = new List<string>();
        for (int i = 1; i <= 33; i++)
        {
            results.Add(PrefixMarketStr + string.Format("{0:D4}", 1000+i));
        }
        return results.ToArray();
    }

    internal string GetCurrencyCode(string productID)
    {
        if (marketPriceInfos.ContainsKey(productID) == false)
        {
            return string.Empty;
        }
        return marketPriceInfos[productID].priceCurrencyCode;
    }

    internal string GetItemName(string productID)
    {
        if (marketPriceInfos.ContainsKey(productID) == false)
        {
            return string.Empty;
        }
        return marketPriceInfos[productID].title;
    }
    internal string GetPrice(string productID)
    {
        if (marketPriceInfos.ContainsKey(productID) == false)
        {
            var sb = new System.Text.StringBuilder();

            sb.AppendLine("Invalid priceInfo:" + productID);
            foreach (var pair in marketPriceInfos) {
                sb.AppendLine(pair.Key);
            }
            Debug.Log(sb.ToString());
           
            return GetLoc.Get("Unknown Price");
        }
        return marketPriceInfos[productID].price;
    }

    internal string GetProductPriceFromGhTableID(string ghTableProductID)
    {
        var market_product_id = TableProductIDToMarketProductID(ghTableProductID);
        return GetPrice(market_product_id);
    }

    internal string TableProductIDToMarketProductID(string ghTableProductID)
    {
        return this.PrefixMarketStr + ghTableProductID;
    }

    internal static void Purchase(string marketProductID)
    {
		{
			GoogleIAB.purchaseProduct (marketProductID);
		}
    }

    private void QueryInventoryAllItem()
    {
        string[] moreSkus = GetAllSkus();

		{
			GoogleIAB.queryInventory (moreSkus);
		}
    }

    internal void SendGooglePurchaseLog(string productID, string transactionId)
    {
		{
			if (string.IsNullOrEmpty (productID))
				return;

			double marketPrice = GetKorPrice (productID);
			if (marketPrice == 0)
				return;

			string currency = "KRW";
			string itemName = GetEngName (productID);
			string purchaseTypeString = "Android";
			try {
				TG.sendTransactionHit (transactionId, purchaseTypeString, marketPrice, 0, 0, currency);
				TG.sendItemHit (transactionId, itemName, marketPrice, 1, null, purchaseTypeString, currency);
			} catch (Exception e) {
				Debug.Log (e.ToString () + "\nitemName: " + itemName + ", marketPrice:" + marketPrice);
			}
		}
    }

    /// <summary>
    /// GoogleAnalytics에 보내는 것과 같은 마켓 가격.
    /// </summary>
    double GetKorPrice(string productID)
    {
        //MarketBM.cs에 적혀있는 마켓 가격
        string str = productID.Substring(productID.Length - 3, 3);

        switch (str)
        {
            case "001": return 1000;
            case "002": return 3000;
            case "003": return 5000;
            case "004": return 10000;
            case "005": return 30000;
            case "006": return 50000;
            case "007": return 100000;
            case "009": return 5000;
            case "010": return 1000;
            case "011": return 30000;
            case "012": return 100000;
            case "013": return 3000;
            case "014": return 1000;
            case "015": return 30000;
            case "016": return 50000;
            case "017": return 100000;
            case "018": return 30000;
            case "019": return 50000;
            case "020": return 100000;
            case "021": return 30000;
            case "022": return 50000;
            case "023": return 100000;
            case "024": return 30000;
            case "025": return 30000;
            case "026": return 5000;
            case "027": return 10000;
            case "028": return 30000;
            case "029": return 5000;
            case "030": return 10000;
            case "031": return 30000;
            case "032": return 3000;
            case "033": return 1000;
        }
        return 0;
    }

    /// <summary>
    /// GoogleAnalytics에서 보내는 것과 같은 이름.
    /// </summary>
    string GetEngName(string productID)
    {
        //MarketBM.cs에 적혀있는 이름 중에 영어로 쓰인 마지막 단어
        string str = productID.Substring(productID.Length - 3, 3);

        switch (str)
        {
            case "001": return "10 Crystals";
            case "002": return "30 Crystals";
            case "003": return "50 Crystals";
            case "004": return "110 Crystals";
            case "005": return "345 Crystals";
            case "006": return "600 Crystals";
            case "007": return "1300 Crystals";
            case "009": return "28 days Premium Attendance Reward";

            case "010": return "Beginner Hunter Package";
            case "011": return "Veteran Hunter Package";
            case "012": return "Legendary Hunter Package";
            case "013": return "Duchy's Gift; Duchy! It's Duchy! Duchy's Gift";
            case "014": return "Lucia's Cheering Box";

            // 행운 조각 패키지
            case "015": return "Training Package for Adventures 345";
            case "016": return "Training Package for Adventures 600";
            case "017": return "Training Package for Adventures 1300";
            // 더블 크리스탈 적용

            case "018": return "Double Crystal Event";
            case "019": return "Double Crystal Event 600";
            case "020": return "Double Crystal Event 1300";
            // 지배자의 룬, 즉석 변경가능하지만 이정도만 한다면.. 이런식으로 하고
            // 룬 밸런싱 업무량을 늘리는 것을 방지한다.

            case "021": return "The Lord of the runes 345";
            case "022": return "The Lord of the runes 600";
            case "023": return "The Lord of the runes 1300";

            // 속성 패키지

            case "024": return "Attribute Package A";
            case "025": return "Attribute Package B";

            // Come back when you're stronger

            case "026": return "Come back when you're stronger 50";
            case "027": return "Come back when you're stronger 110";
            case "028": return "Come back when you're stronger 345";

            // Guardian's Lunchbox Package A
            case "029": return "Guardian Lunchbox Package A";
            case "030": return "Guardian Lunchbox Package B";
            case "031": return "Guardian Lunchbox Package C";

            case "032": return "Lucia's Cheering Box_NEW";
            case "033": return "Lupe Package";
        }
        return "Not for sale";
    }
    #endregion

    #region platform 별 초기화 함수 및 콜백
    void InitAndroid()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteCallbackAndroid;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        string key
#if BUNDLE_obnetix
        = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
#else
		= "YOUR_GOOGLE_PLAY_LICENSE_KEY";
#endif

        GoogleIAB.init(key);
    }

    void billingNotSupportedEvent(string error)
    {
        EtceteraUtil.ShowToast(GetLoc.Get("Billing Not Supported : ") + error, true);
    }

    void queryInventoryFailedEvent(string error)
    {
        EtceteraUtil.ShowToast(GetLoc.Get("Query Inventory Failed : ") + error, true);
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        AddLog("purchaseSucceededEvent: " + purchase);
    }

    void purchaseFailedEvent(string error, int response)
    {
        EtceteraUtil.ShowToast(GetLoc.Get("Purchase Failed : ") + error + ", response: " + response, true);
        HideWaitUI();
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        AddLog("consumePurchaseSucceededEvent: " + purchase);

        DeleteLocalReceipt(new LocalReceipt(purchase));
    }

    void consumePurchaseFailedEvent(string error)
    {
        EtceteraUtil.ShowToast(GetLoc.Get("Consume Purchase Failed : ") + error, true);
    }

    //purchases는 원본 json의 파싱 배열, skus는 추가 정보
    /// <summary>
    /// 결제 미완료된 영수증 처리
    /// 로그인 후 다이얼로그
    /// </summary>
    void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        AddLog("queryInventorySucceededEvent. total purchases: " + purchases.Count + ", total skus: " + skus.Count);

        AddLog("Purchases List:");
        foreach (GooglePurchase purchase in purchases)
        {
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                AddLocalReceipt(new LocalReceipt(purchase));
            }
            AddLog(purchase.ToString());
        }

        AddLog("Skus List");
        this.marketPriceInfos.Clear();
        foreach (GoogleSkuInfo skuInfo in skus)
        {
            marketPriceInfos[skuInfo.productId] = new IapProductInfo(skuInfo);
            AddLog(skuInfo.ToString());
        }
    }
    #endregion


    #region 마켓 결제 후 서버로 전송. 각 플랫폼별 callback에서 호출
    void PurchaseCompleteCallbackIOS(LocalReceipt localReceipt)
    {
        PurchaseCompleteAwaitingVerificationEvent(localReceipt.iOSReceipt, string.Empty, localReceipt.iOSTransactionIdentifier); //IOS
    }

    public void PurchaseCompleteCallbackAndroid(string receipt, string signature)
    {
        PurchaseCompleteAwaitingVerificationEvent(receipt, signature, string.Empty); //android
    }

    void PurchaseCompleteAwaitingVerificationEvent(string receipt, string signature, string transactionID)
    {
#if BUNDLE_obnetix
        bool isSandBox = false;
#else
        bool isSandBox = false;
#endif

        if (NewSocket.getInstance.IsSocketReady)
        {
            ServerMessage.instance.BuyCash(REWARD_TYPE.eREWARD_CRYSTAL, -1, null, receipt, signature, isSandBox);
        }
        else
        {
            GHGlobal.WaitFuncAndExcute(() => { return NewSocket.getInstance.IsSocketReady == false; }, () =>
            {
                ServerMessage.instance.BuyCash(REWARD_TYPE.eREWARD_CRYSTAL, -1, null, receipt, signature, isSandBox);
            });
        }
    }

    static internal void ClearAllTransaction()
    {
        Debug.Log("ClearAllTransaction");
        List<string> products = new List<string>();
        IapManager.instance.localReceipts.ForEach(x=>products.Add(x.productID));
        GoogleIAB.consumeProducts(products.ToArray());
    }
    #endregion
}
