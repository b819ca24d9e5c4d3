using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using System.Linq;
using static Server.MsgStruct;
using MATSDK;

///<summary>
///HSP 콜백매니저 입니다.
///각종 HSP 콜백 함수를 담은 클래스가 있습니다.
///</summary>
public class HspCbManager
{
    public static int mappingTryCount = 0;

    private static HashSet<long> sendTransactionId = new HashSet<long>();

    private static bool isPaying = false;

    public static void ReStartOptionGv(ConfirmUI.QueryType queryType)
    {
        if (AccountLoadNSave.instance != null)
            AccountLoadNSave.instance.MessageClose();

        // Refreshes the old options window only when it is up: the link's handler (SetIDP) makes it hidden.
        if (OptionGV.IsActive)
            OptionGV.instance.Init();
    }

    public static void ReqItemDeliveryBeforeWaitServer(long transactionId, List<HSPItemDelivery.HSPItemInfo> itemInfoList, string receipt)
    {
        if (sendTransactionId.Contains(transactionId))
        {
            if (GHGlobal.ShowDebugLog) UnityEngine.Debug.Log("OnRequestItemDelivery::sendTransactionId.Contains(transactionId) ");
            //의미없다 이미 요청을 보낸 것이다!
            return;
        }
        else
        {
            if (GHGlobal.ShowDebugLog) UnityEngine.Debug.Log(string.Format("OnRequestItemDelivery::itemInfoList.Count == {0}", itemInfoList.Count));
            if (itemInfoList.Count == 0)
                return;
        }

        long deliveryTxId = transactionId;

        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("transactionId : {0}", transactionId.ToString()));

        var request = new SMESSAGE_REQUEST_BUY_CASH_HSP();

        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("deliveryTxId : {0}", deliveryTxId.ToString()));
        request.deliveryTxId = deliveryTxId;
        request.receipt = receipt;

        // 현재 카운트
        int nCountItem = 0;
        // 전체 갯수
        request.itemDeliverySequences = new long[itemInfoList.Count];

        foreach (HSPItemDelivery.HSPItemInfo itemInfo in itemInfoList)
        {
            string deliveryItemID = itemInfo.GetItemId();
            long itemNo = itemInfo.GetItemSequence();
            int quantity = itemInfo.GetQuantity();
            long sendmemberNo = itemInfo.GetSentMemberNo();
            string storeItemUid = itemInfo.GetStoreId();

            request.itemDeliverySequences[nCountItem] = itemNo;

            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Item GitemID  : {0}", deliveryItemID));
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Item Sequence : {0}", itemNo));
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Item Quantity : {0}", quantity));
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Item MemberNo : {0}", sendmemberNo));
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Item StoreUID : {0}", storeItemUid));

            BMEvent.itemIdStr = deliveryItemID;

            nCountItem++;

            try
            {
                if (CashBuyWindow.mapProductInfos.ContainsKey(deliveryItemID))
                {
                    //classic analytics
                    string platform = string.Empty;
#if UNITY_IPHONE || UNITY_EDITOR
                    platform = "Ios";
#else
                    platform = "Android";
#endif

                    double doublePrice = CashBuyWindow.mapProductInfos[deliveryItemID].GetPrice();
                    string strCurrency = "KRW";

                    TG.sendTransactionHit(transactionId.ToString(), platform, doublePrice, 0, 0, strCurrency);
                    TG.sendItemHit(transactionId.ToString(), deliveryItemID, doublePrice, quantity, null, platform, strCurrency);

                    MATEvent evnt = new MATEvent("purchase")
                    {
                        revenue = doublePrice,
                        currencyCode = strCurrency,
                        advertiserRefId = transactionId.ToString(),
                        searchString = CashBuyWindow.mapProductInfos[deliveryItemID].GetProductName()
                    };
                    MATBinding.MeasureEvent(evnt);


                }
                else
                {
                    string strError = string.Format("CashBuyWindow.mapProductInfos.ContainsKey(deliveryItemID) == null, {0}, {1}", deliveryItemID, CashBuyWindow.mapProductInfos.Count);
                    Debug.LogWarning(strError);
                    TG.SendEventHit("CashBuySendError", strError);
                }
            }
            catch (System.Exception e)
            {
                string strError = string.Format("재화 구매 로그 남기다가 크래시 ReqItemDeliveryBeforeWaitServer : {0}", e.ToString());
                Debug.LogWarning(strError);
                TG.SendEventHit("CashBuySendError", strError);
            }
        }

        if (CashBuyWindow.instance)
            CashBuyWindow.instance.SetWaitUI(false);

        if (ServerMessage.instance)
            ServerMessage.instance.SendToServer(request, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_CASH, CashBuyWindow.CashBuyRequestStatic, true);
        else
        {
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Server Instance is null"));
        }

    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 선의 재아이디연동시 사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class CallbackReqRemapping : HSPCore.HSPReMappingAndMemberNoCB
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// 기존 유저 검색 후 실행될 함수입니다.
        /// <span class="code-SummaryComment"></summary></span>
        private ServerMessage.CallBackFn m_cb;

        /// <summary>
        /// 매핑을 시도하는 로그인 계정 타입
        /// </summary>
        private HSPCore.HSPOAuthProviderType m_queryLoginType;

        public CallbackReqRemapping(ServerMessage.CallBackFn cb, HSPCore.HSPOAuthProviderType queryLoginType)
        {
            if (GHGlobal.ShowDebugLog) UnityEngine.Debug.Log("CallbackReqRemapping 생성자");
            if (GHGlobal.ShowDebugLog) UnityEngine.Debug.Log(cb.Method.ToString());
            m_cb = cb;
            m_queryLoginType = queryLoginType;
        }

        public void OnIdpIDMap(HSPResult result, long prevMemberNo)
        {
            bool isDebugMode = false;

            if (isDebugMode) Debug.Log(string.Format("OnIdpIDMap : {0}", result.IsSuccess()));

            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                mappingTryCount++;
                //Result call back from calling ReqReMappingAndMemberno
                if (isDebugMode) Debug.Log(string.Format("{0} :: prevMemberNo : {1}, memberno : {2}, ticket : {3}", result.IsSuccess(), prevMemberNo, HSPCore.GetInstance().GetMemberNo(), HSPCore.GetInstance().GetTicket()));
                if (isDebugMode) Debug.Log(string.Format("연동후 로그인타입: [{0}]", HSPCore.GetInstance().GetLoginType()));

                GHSingleton<OptionGV, OptionGVAttribute>.instance.SetPreviousDeviceUID(prevMemberNo.ToString());

                if (result.IsSuccess())
                {
                    if (isDebugMode) Debug.Log("HSP 계정연동성공");

                    // 계정 연동에 성공했다면 기존의 정보 대신 연동한 프로필로 정보를 갱신합니다.
                    GHGlobal.AuthTicket = HSPCore.GetInstance().GetTicket();
                    GHGlobal.UserDeviceUID = HSPCore.GetInstance().GetMemberNo().ToString();
                    ServerMessage.SetLastLoginType();
                    ServerMessage.instance.AccountMappingUpdateMachineUID(prevMemberNo.ToString(), GHGlobal.UserDeviceUID, GHGlobal.AuthTicket, null);
                    ConfirmUI.ShowOnlyConfirm(ReStartOptionGv, GetLoc.Get("계정연동성공_타이틀"), GetLoc.Get("계정연동성공일반_내용"));
                }
                else
                {
                    if (isDebugMode) Debug.Log("previous member number : " + prevMemberNo);
                    if (isDebugMode) Debug.Log(string.Format("{0} Result code - {1}, Result Detail - {2}", "HSP 계정연동실패", result.GetCode(), result.GetMessage()));

                    if (result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_ALREADY_MAPPED_ACCOUNT_TO_SNO)
                    {
                        if (isDebugMode) Debug.Log(string.Format("HSPResult.HSPResultCode.HSP_RESULT_CODE_ALREADY_MAPPED_ACCOUNT_TO_SNO, 계정정보 DB 검색 previd : [{0}]", prevMemberNo.ToString()));
                        ServerMessage.instance.IsExistUser(prevMemberNo.ToString(), m_cb);
                    }
                    else if (result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED)
                    {
                        if (result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED)
                        {
                            if (isDebugMode) Debug.Log("Error : HSP_RESULT_CODE_USER_CANCELED");
                        }
                        else
                        {
                            if (isDebugMode) Debug.Log("Error : 16385");
                        }

                        if (m_queryLoginType != HSPCore.HSPOAuthProviderType.FACEBOOK)
                        {
                            if (mappingTryCount >= 3 || result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED)
                            {
                                ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("계정연동실패유저취소_타이틀"), GetLoc.Get("계정연동실패유저취소AOS_내용"));
                            }
                            else
                            {
                                ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("계정연동실패유저취소_타이틀"), GetLoc.Get("계정연동실패유저취소_내용"));
                            }
                        }
                        else
                        {
                            ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("계정연동실패유저취소_타이틀"), GetLoc.Get("계정연동실패유저취소_내용"));
                        }
                    }
                    else if (result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_ALREADY_LOGGEDIN)
                    {
                        if (result.GetMessage() == "ERROR_GOOGLE_LOGIN" ||
                            result.GetMessage() == "ERROR_TOKEN_AUTH" ||
                            result.GetMessage() == "ERROR_GOOGLE_CONNECTION" ||
                            result.GetMessage() == "ERROR_GOOGLE_PLAY_SERVICE")
                        {
                            ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("ERROR_REASON_HSP_ACCOUNT_MAPPING"), GetLoc.Get("HSP로긴페일_내용"));
                        }
                        else if (result.GetMessage() == "User canceled log in." || result.GetMessage() == "ERROR_GOOGLE_PERMISSION")
                        {
                            if (isDebugMode) Debug.Log("result.GetCode() == User canceled log in. OKOK");
                            ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("계정연동실패유저취소_타이틀"), GetLoc.Get("계정연동실패유저취소_내용"));
                        }
                        else
                        {
                            ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("ERROR_REASON_HSP_ACCOUNT_MAPPING"), GetLoc.Get("HSP로긴페일_내용"));
                        }
                    }
                    else
                    {
                        if (isDebugMode) Debug.Log("Hsp Failed Else Reason");
                        ConfirmUI.ShowOnlyConfirm(GHSingleton<OptionGV, OptionGVAttribute>.instance.OptionGVClose, GetLoc.Get("ERROR_REASON_HSP_ACCOUNT_MAPPING"), GetLoc.Get("HSP로긴페일_내용"));
                    }
                }

                // 콜백함수는 로컬 변수로 GC 무시됨. DisPose 사용해줌.
                result.Dispose();

                if (isDebugMode) Debug.Log("End-Hsp Mapping");

                // 로그인 or 연동 직후 항상 Facebook 정보를 업뎃 함.
                GHFacebookManager.GetRegisterFBIDwhenHSPLogin();
            }
        }
    }







    /// <span class="code-SummaryComment"><summary></span>
    /// 선의 게스트 정보 변경시 (new->reg, reg->reg)사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class CallbackReqEtcRemapping : HSPCore.HSPReMappingAndMemberNoCB
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// 매핑 후 실행된 함수입니다.
        /// <span class="code-SummaryComment"></summary></span>
        public delegate void RemapCallBackFn(bool result);
        public RemapCallBackFn fnb;

        public CallbackReqEtcRemapping(RemapCallBackFn fn)
        {
            fnb = fn;
        }
        //콜백이 여러군데로 사용됨을 주의!!
        public void OnIdpIDMap(HSPResult result, long prevMemberNo)
        {
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                //Result call back from calling ReqReMappingAndMemberno
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("연동후 로그인타입: {0}", HSPCore.GetInstance().GetLoginType()));

                if (result.IsSuccess())
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP 계정 재연동(현재기록 저장) 성공");

                    // 계정 연동에 성공했다면 기존의 정보 대신 연동한 프로필로 정보를 갱신합니다.
                    GHGlobal.AuthTicket = HSPCore.GetInstance().GetTicket();
                    GHGlobal.UserDeviceUID = HSPCore.GetInstance().GetMemberNo().ToString();
                    ServerMessage.SetLastLoginType();
                    fnb(true);
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP 계정 재연동(현재기록 저장) 실패");
                    fnb(false);
                }

                // 콜백함수는 로컬 변수로 GC 무시됨. DisPose 사용해줌.
                result.Dispose();

                if (GHGlobal.ShowDebugLog) Debug.Log("End-Hsp Re Mapping");
            }
        }
    }

    public class AutoLoginCB : HSPCore.HSPLoginCB
    {
        public static HashSet<System.Action> OnLoginCbFn = new HashSet<System.Action>();

        public AutoLoginCB() { }

        public void OnLogin(HSPResult result, bool isPlayable)
        {
            if (result.IsSuccess())
            {
                foreach (System.Action cb in OnLoginCbFn)
                {
                    if (cb != null)
                        cb.Invoke();
                }

                OnLoginCbFn.Clear();
            }
        }
    }

    public class LoginCB : HSPCore.HSPLoginCB
    {
        public delegate void LoginCallBackFn(HSPResult result, bool isPlayable);
        public LoginCallBackFn fn;

        /// <summary>
        /// 로그인 콜백이 중첩되어 오지않도록  플래그 처리에 중요한 값.
        /// </summary>
        public static bool loginSuccess = false;

        /// <summary>
        /// HSP 로그인 중일 때 플래그 처리에 중요한 로그인 콜백 참조 카운트
        /// 로그인 중에 또 로그인 시도를 해서 버그 방지
        /// </summary>
        private static HashSet<object> m_ingLoginObjects = new HashSet<object>();

        public static void PushLoginObjects(object obj)
        {
            if (GHGlobal.ShowDebugLog) TG.LogCallStack(2, "LoginObjects Push");
            m_ingLoginObjects.Add(obj);
        }

        public static void PopLoginObjects(object obj)
        {
            if (GHGlobal.ShowDebugLog) TG.LogCallStack(2, "LoginObjects Pop");
            m_ingLoginObjects.Remove(obj);
        }

        public static int LoginObjectCount()
        {
            if (GHGlobal.ShowDebugLog) TG.LogCallStack(2, "LoginObjects count :" + m_ingLoginObjects.Count);
            return m_ingLoginObjects.Count;
        }

        internal static void ResetLoginObjects()
        {
            m_ingLoginObjects.Clear();
        }

        //소멸자 실행 보장되지 않음.(콜백이 오지 않는 경우가 있음)

        /// <summary>
        /// 로그인 후 리스너 등록 여부
        /// </summary>
        private static bool initAddAfterLoginListener = false;

        public LoginCB(LoginCallBackFn fn, bool _callFromForeground = false)
        {
            if (GHGlobal.ShowDebugLog) Debug.LogWarning(string.Format("L,L,LoginCB : {0}", fn.Method.ToString()));

            PushLoginObjects(this);

            this.fn = fn;
            callFromForeground = _callFromForeground;

            //로그인 전에 꼭 초기화 해줘야함.
            loginSuccess = false;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                ServerMessage.ShowReConnectWindowUIStart();
            }
        }

        bool callFromForeground = true;

        ~LoginCB()
        {
            PopLoginObjects(this);
        }

        public void OnLogin(HSPResult result, bool isPlayable)
        {
            ServerMessage.disableAppStateChange = false;

            PopLoginObjects(this);

            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("LoginCB :OnLogin {0}", result.IsSuccess()));

            ServerMessage.StopReConnectWindowUI();

            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                //로긴 콜백 필터링
                LoginCB.loginSuccess = result.IsSuccess();
                if (result.IsSuccess())
                {
                    //로그인 성공 플래그
                    PlayerPrefs.SetInt("HspFirstLogin", 1);
                    if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("ServerMessage.hspLoginCount : {0}", ServerMessage.hspLoginCount));
                    ServerMessage.hspLoginCount = 0;

                    if (initAddAfterLoginListener == false)
                    {
                        if (GHGlobal.ShowDebugLog) Debug.Log("initAddAfterLoginListener = false");
                        initAddAfterLoginListener = true;
                        HSPCore.GetInstance().AddAfterLoginListener(new EventAfterLogin());
                        HSPPayment.LoadProductInfos(new CashBuyWindow.CallbackReqProductInfo());
                    }

                    GHGlobal.AuthTicket = HSPCore.GetInstance().GetTicket();
                    GHGlobal.UserDeviceUID = HSPCore.GetInstance().GetMemberNo().ToString();

                    ServerMessage.SetLastLoginType();

                    long memberNo = HSPCore.GetInstance().GetMemberNo();
                    string gameId = HSPCore.GetInstance().GetGameID();
                    string gameVersion = HSPCore.GetInstance().GetGameVersion();
                    PerftestManager.J("YOUR_PERFTEST_APP_KEY", memberNo.ToString(), gameId, gameVersion);

                    this.fn(result, isPlayable);

                    if (GHGlobal.instance != null && GHGlobal.instance.userInfo != null)
                    {
                        Dictionary<string, string> paramDict = new Dictionary<string, string>();
                        paramDict.Add("level", GHGlobal.instance.userInfo.MaxLevel.ToString());
                        HSPBip.ReportGameLogData("login", paramDict);
                    }
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("Detail Error code =  {0} , domain = {1}, Message = {2}, DetailCode = {3}", result.GetCode(), result.GetDomain(), result.GetMessage(), result.GetDetailCode()));
                    //페북 연동 중 유저 취소로 실패 했을 경우에는 실패한 로그인을 재시도하는 것 대신 매핑 실패 결과를 남깁니다.
                    if (result.GetMessage() == "User canceled log in." || result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED)
                    {
                        if (GHGlobal.ingFaceMapping)
                        {
                            ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
                            AccountSetting.prevLoadResult = AccountSetting.HSPMappingPrevLoadResult.FaceBookUserCancle;
                            return;
                        }
                    }

                    //최초 시도시 이면 취소 나면 다시 팝업 뛰운다.
                    int firstloginCounter = PlayerPrefs.GetInt("HspFirstLogin");
                    if ((result.GetMessage() == "User canceled log in." ||
                        result.GetMessage() == "ERROR_GOOGLE_PERMISSION" ||
                        result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED))
                    {
                        if (firstloginCounter == 0)
                        {
                            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("HspFirstLogin = {0}", firstloginCounter));
                            ServerMessage.instance.DelayHspLogin(true);
                            ServerMessage.hspLoginCount = 0;
                            return;
                        }
                    }

                    if (result.GetCode() == (int)HSPResult.HSPResultCode.HSP_RESULT_CODE_APP_ERROR ||
                        result.GetMessage().IndexOf("로그인 완료를 기다리는 중입니다") != -1)
                    {
                        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("HSP 로그인 중에 로그인해서 일어난 버그이므로 바로 리턴한다.\n이전로그인이 완료되면 콜백이 불릴것이다.::{0},{1}", result.GetCode(), result.GetMessage()));
                        return;
                    }

                    ServerMessage.hspLoginCount++;

                    //여기서 countLimit 조정해도 됨. 5오바 보다 오버하지 말라고만 되있음.
                    int countLimit = 1;

                    if (callFromForeground == false)
                    {
                        //countLimit를 넘어섰거나 뒤로가기 키가 의미가 없으면.
                        if (ServerMessage.hspLoginCount > countLimit || (Application.platform == RuntimePlatform.IPhonePlayer))
                        {
                            ServerMessage.ShowReConnectWindowUI();
                            {
                                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("ShowGlobalUI Login : {0}", ServerMessage.hspLoginCount));
                                ServerMessage.hspLoginCount = 0;
                            }
                            return;
                        }
                    }

                    ServerMessage.instance.DelayHspLogin(false);
                }
            }
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// HSP 로그아웃시 사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class LogoutCB : HSPCore.HSPLogoutCB
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// 로그아웃 콜백 함수입니다.
        /// </summary></span>
        /// <param name="result">The result.</param>
        /// <span class="code-SummaryComment"></param></span>
        public void OnLogout(HSPResult result)
        {
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnLogout : {0}", result.IsSuccess()));

                //로그아웃 됨.
                if (result.IsSuccess())
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Logout Success");
                    GHSingleton<AccountSetting, AccountSettingAttribute>.instance.SetisHSPLogoutSuccess(true);
                    ServerMessage.instance.StartHspReLogin();
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Logout Failed");
                    GHSingleton<AccountSetting, AccountSettingAttribute>.instance.SetisHSPLogoutSuccess(false);
                    AccountSetting.prevLoadResult = AccountSetting.HSPMappingPrevLoadResult.LogOutFailed;
                }

                // 콜백함수는 로컬 변수로 GC 무시됨. DisPose 사용해줌.
                result.Dispose();
            }
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 유저의 프로필 이미지를 가져올 때 사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class HSPRequestProileImageUrlsCB : HSPProfile.HSPRequestProileImageUrlsCB
    {
        private List<UITexture> textureList;

        public delegate void CallBackFn(List<long> uids, List<string> urls, List<UITexture> textureList, HSPResult result);
        public CallBackFn fn;

        private List<long> uids;

        public HSPRequestProileImageUrlsCB(List<long> uids, List<UITexture> textureList, CallBackFn fn)
        {
            this.uids = uids;
            this.textureList = textureList;
            this.fn = fn;
        }

        /// <summary>
        /// 유저의 프로필 이미지를 받았을 때 사용하는 콜백 함수 입니다.
        /// </summary>
        /// <param name="urls">유저 프로필 이미지 주소 목록.</param>
        /// <param name="result">콜백 결과</param>
        public void OnProfileImageUrlsReceive(List<string> urls, HSPResult result)
        {
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                if (fn != null)
                    fn(this.uids, urls, this.textureList, result);
            }
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 로그인 처리후 상태를 빠뜨리는 경우에 대한 대처에 사용하는 콜백 함수들을 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class EventAfterLogin : HSPCore.HSPAfterLoginListener
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// 로그인 후 미지급 아이템을 요청합니다.
        /// </summary></span>
        public void OnAfterLogin()
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("EventAfterLogin :: OnAfterLogin");
            ServerMessage.InfiniteShowWaitingUI = false;
            HSPItemDelivery.RequestItemDelivery(new CallbackReqItemDelivery());
        }
    }

    public class CallbackReqItemDelivery : HSPItemDelivery.HSPRequestItemDeliveryCB
    {
        public CallbackReqItemDelivery()
        {
            TG.LogCallStack(2, "CallbackReqItemDelivery");
        }

        public void OnRequestItemDelivery(HSPResult result, long transactionId, List<HSPItemDelivery.HSPItemInfo> itemInfoList, string receipt)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnRequestItemDelivery : {0}", result.IsSuccess()));
            if (isPaying)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnRequestItemDelivery : isPaying {0}", isPaying));
                return;
            }

            using (result)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnRequestItemDelivery:result.IsSuccess() : {0}", result.IsSuccess()));

                if (result.IsSuccess() && isPaying == false)
                {
                    isPaying = true;

                    ServerMessage.instance.SetWaitUI(false);

                    if (GHGlobal.ShowDebugLog) Debug.Log("transactionId" + transactionId.ToString());
                    ServerMessage.instance.StartCoroutine(ServerMessage.instance.ReqItemDeliveryBeforeWaitServerCo(transactionId, itemInfoList, receipt));
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Delivery Result code - " + result.GetCode());
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Delivery Result detail – " + result.GetMessage());

                    if (CashBuyWindow.instance != null && CashBuyWindow.instance.buyUICash != null)
                        CashBuyWindow.instance.buyUICash.Cancle();
                }
            }

            ServerMessage.InfiniteShowWaitingUI = false;
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 게임 탈퇴도는 기기 변경에 사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class CallbackWithdrawAccount : HSPCore.HSPWithdrawAccountCB
    {
        public void OnAccountWithdraw(HSPResult result)
        {
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log("Callback OnAccountWithdraw Result");

                bool isSuccess = result.IsSuccess();

                if (isSuccess)
                {
                    GHSingleton<OptionGV, OptionGVAttribute>.instance.hspWithdrawAccountCB();
                }

                // 콜백함수는 로컬 변수로 GC 무시됨. DisPose 사용해줌.
                result.Dispose();
            }
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 게임 탈퇴도는 기기 변경에 사용하는 콜백 함수를 담은 클래스 입니다.(로그아웃 + 로그인)
    /// <span class="code-SummaryComment"></summary></span>
    public class CallbackWithdrawAccountLogOut : HSPCore.HSPLogoutCB
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// 로그아웃 콜백 함수 입니다.
        /// </summary></span>
        /// <param name="result">The result.</param>
        /// <span class="code-SummaryComment"></param></span>
        public void OnLogout(HSPResult result)
        {
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnLogout : {0}", result.IsSuccess()));

                //로그아웃 됨.
                if (result.IsSuccess())
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Logout Success");
                    HSPCore.GetInstance().Login(HSPCore.HSPOAuthProviderType.GOOGLE, new LoginCB(ServerMessage.instance.loginCB));
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Logout Failed");
                }

                // 콜백함수는 로컬 변수로 GC 무시됨. DisPose 사용해줌.
                result.Dispose();
            }
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 페이스북 아이디로 HSP 아이디를 받아올때 사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class LoadMemberNosFromFacebookID : HSPSocial.HSPQueryHSPMemberNosCB
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// FB 친구들의 HSP MemberNo를 가져옵니다. 
        /// 가져온 HSP MemberNo는 onHSPMemberNosReceive 콜백에서 처리됩니다.
        /// </summary></span>
        /// <param name="userIdList">FB 아이디 목록</param>
        /// <span class="code-SummaryComment"></param></span>
        public void LoadMemberNos(List<string> userIdList)
        {
            HSPSocial.QueryHSPMemberNos(userIdList, this);
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// FB 친구들의 HSP MemberNo를 받아 처리합니다.
        /// </summary></span>
        /// <param name="memberNoDic">FBid,HSPid 쌍의 Dictionary</param>
        /// <param name="result">콜백 결과</param>
        /// <span class="code-SummaryComment"></param></span>
        public void onHSPMemberNosReceive(Dictionary<string, long> memberNoDic, HSPResult result)
        {
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                if (result.IsSuccess())
                {
                    foreach (KeyValuePair<string, long> kvp in memberNoDic)
                    {
                        Debug.Log(string.Format("memberNoDic : FaceBook ID = [{0}], HSP ID = [{1}]", kvp.Key, kvp.Value.ToString()));
                    }

                    if (FriendListUI.instance.gameObject.activeInHierarchy)
                    {
                        FriendListUI.instance.AfterPlayLoadHspId(memberNoDic);
                    }
                }
            }
        }
    }

    /// <span class="code-SummaryComment"><summary></span>
    /// 구매처리에 사용하는 콜백 함수를 담은 클래스 입니다.
    /// <span class="code-SummaryComment"></summary></span>
    public class CallbackPurchase : HSPPayment.HSPPurchaseCB
    {
        //구매 중인 아이템
        public static CashBuyWindow.ShopItemTable m_PurchasingShopItemTable = null;

        //UI 결과 반영용
        private CashBuyWindow m_cashBuyWindow = null;

        private System.Action<bool> _fn;
        /// <span class="code-SummaryComment"><summary></span>
        /// 구매 처리를 위한 콜백함수 클래스입니다.(상점)
        /// </summary></span>
        /// <param name="PurchasingShopItemTable"></param>
        /// <param name="cashBuyWindow"></param>
        /// <span class="code-SummaryComment"></param></span>
        public CallbackPurchase(
            CashBuyWindow.ShopItemTable PurchasingShopItemTable,
            CashBuyWindow cashBuyWindow
            )
        {
            //New 로 생성되면 열린 윈도우가 종료되더라도 정보를 갖고 있게됨.
            if (GHGlobal.ShowDebugLog) Debug.Log("CallbackPurchase");

            m_PurchasingShopItemTable = PurchasingShopItemTable;

            //UI 반영
            m_cashBuyWindow = cashBuyWindow;

            if (GHGlobal.ShowDebugLog) Debug.Log("CallbackPurchase m_PurchasingShopItemTable = PurchasingShopItemTable");
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// 구매 처리를 위한 콜백함수 클래스입니다.(이밴트)
        /// </summary></span>
        /// <param name="PurchasingShopItemTable"></param>
        /// <param name="nAttendTableID"></param>
        /// <span class="code-SummaryComment"></param></span>
        public CallbackPurchase(
            CashBuyWindow.ShopItemTable PurchasingShopItemTable, int nAttendTableID)
        {
            //New 로 생성되면 열린 윈도우가 종료되더라도 정보를 갖고 있게됨.
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("CallbackPurchase BMEvent, ID = {0}", nAttendTableID));
            m_PurchasingShopItemTable = PurchasingShopItemTable;
            BMEvent.currentBuyBMnAttendTable = nAttendTableID;
        }

        public CallbackPurchase(
int nAttendTableID, System.Action<bool> fn)
        {
            //New 로 생성되면 열린 윈도우가 종료되더라도 정보를 갖고 있게됨.
            if (GHGlobal.ShowDebugLog) Debug.Log("CallbackPurchase BMEvent");
            _fn = fn;
            BMEvent.currentBuyBMnAttendTable = nAttendTableID;
        }
        /// <span class="code-SummaryComment"><summary></span>
        /// 구매 콜백 함수 입니다.
        /// </summary></span>
        /// <param name="result">The result.</param>
        /// <span class="code-SummaryComment"></param></span>
        public void OnPurchase(HSPResult result)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("CallbackPurchase OnPurchase");
            // HSP Result 객체의 스코프 범위가 끝나면 GC되어서 의미없게 됨.
            using (result)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log("CallbackPurchase OnPurchase Result");

                bool isSuccess = result.IsSuccess();

                if(_fn != null)
                    _fn(isSuccess);

                if (isSuccess)
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("CallbackPurchase OnPurchase IsSuccess");
                    isPaying = false;

                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Payment Success");

                    if (GHGlobal.instance != null && GHGlobal.instance.userInfo != null)
                    {
                        Dictionary<string, string> paramDict = new Dictionary<string, string>();
                        paramDict.Add("level", GHGlobal.instance.userInfo.MaxLevel.ToString());
                        HSPBip.ReportGameLogData("payment", paramDict);
                    }
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log("HSP Payment Failed");

                    if (GHGlobal.ShowDebugLog) Debug.Log("Result code - " + result.GetCode());
                    if (GHGlobal.ShowDebugLog) Debug.Log("Result detail – " + result.GetMessage());

                    //UI반영 Error
                    if (m_cashBuyWindow) m_cashBuyWindow.SetWaitUI(false);

                    // 상점에서 에러난 경우 사라진 창에도 명령을 내려줍니다.
                    if (CashBuyWindow.instance != null && CashBuyWindow.instance.buyUICash != null)
                        CashBuyWindow.instance.buyUICash.Cancle();

                    ServerMessage.InfiniteShowWaitingUI = false;
                }
            }
        }
    }

    public delegate void HSPResultCallBackFn(HSPResult result);
}
