/*
 * Account-linking popup, plus the two account-transfer flows that AccountLoadNSave calls.
 * LoadAccount logs out of HSP, waits for the static prevLoadResult to move off NowMapping, asks
 * the server to transfer the account, and then offers a game restart. SaveAccount asks HSP to
 * remap to Facebook or Google, chosen by GHGlobal.ingFaceMapping, and on success asks the server
 * to delete the previous machine UID. Both flows show the mapping wait overlay and block back
 * navigation; their result handlers turn both off again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Supplies the parent anchor, prefab name and local position used to create the AccountSetting
/// singleton.
/// </summary>
public class AccountSettingAttribute : GHSingletonAttribute {
    public override string OrigianlPath
    {
        get
        {
            return MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "AccountSetting";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3( -0.0001298785f, 0.0001298785f , -718.4842f );
        }
    }

}

public class AccountSetting : GHSingleton<AccountSetting , AccountSettingAttribute> {
    private TextMesh btnText;
    private TextMesh connectExplaine;
    private UISprite btnIcon;
    private TextMesh facebookExplaine;
    private TextMesh facebookText;
    /// <summary>
    /// Init fills this with the HSP member number as a string; LoadAccount or SaveAccount later
    /// overwrites it with the caller's previous ID.
    /// </summary>
    private string previousDeviceUID;
    private string newLoadDeviceUID;

    /// <summary>
    /// Outcome of the logout step that LoadAccountfn waits on; the field is static, so it can be
    /// set without a reference to this instance.
    /// </summary>
    public enum HSPMappingPrevLoadResult {
        NoneResult,
        NowMapping,
        ReLoginSuccess,
        LogOutFailed,
        FaceBookUserCancle
    }
    public static HSPMappingPrevLoadResult prevLoadResult = HSPMappingPrevLoadResult.NoneResult; 
    /// <summary>
    /// Set from outside through SetisHSPLogoutSuccess; LoadAccountfn requests the transfer only
    /// when it is true.
    /// </summary>
    private bool isHSPLogoutSuccess = false;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        

        GHGlobal.UICloser login = new GHGlobal.UICloser(gameObject.GetInstanceID());
        login.closeFn = MessageConfirm;
        login.tr = this.transform;
        GHGlobal.PushUiCloserStack(login);
        
    }
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
    }

    public void Init() {
        btnText = transform.FindChild("BtnGoogleOrGameCenter/BtnText").GetComponent<TextMesh>();
        connectExplaine = transform.FindChild("ConnectExplaine").GetComponent<TextMesh>();
        btnIcon = transform.FindChild("BtnGoogleOrGameCenter/BtnIcon").GetComponent<UISprite>();
        facebookExplaine = transform.FindChild("AccountSetting_Text2").GetComponent<TextMesh>();
        facebookText = transform.FindChild("BtnFacebook/Text").GetComponent<TextMesh>();
        // The labels use the _AOS keys and the Google icon in every case.
        facebookExplaine.text = GetLoc.Get("AccountSetting_FacebookExplane_AOS");
        facebookText.text = GetLoc.Get("AccountSetting_FacebookBtnText_AOS");

        btnText.text = GetLoc.Get("AccountSetting_BtnText_AOS");
        connectExplaine.text = GetLoc.Get("AccountSetting_Explane_AOS");
        btnIcon.spriteName = "iconGooglePlus";
        previousDeviceUID = HSPCore.GetInstance().GetMemberNo().ToString();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Both button handlers only log and close; neither one starts linking.
    /// </summary>
    void MessageGoogleOrGameCenter()
    {
        if( GHGlobal.ShowDebugLog ) Debug.Log("MessageGoogleOrGameCenter OR GoolgePlay");
        MessageConfirm();
    }

    void MessageFacebook()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("AccountSetting MessageFacebook");
        MessageConfirm();
    }

    void MessageConfirm()
    {
        gameObject.SetActive(false);
    }

    public void SetisHSPLogoutSuccess( bool _isboolen) {

        isHSPLogoutSuccess = _isboolen;
    }
    public void LoadAccount(string _prevID, string _saveID) {
        previousDeviceUID = _prevID;
        newLoadDeviceUID = _saveID;
        // Guest logins must confirm before the transfer; other login types go straight to the
        // coroutine.
        if(ServerMessage.instance.GetLastLoginType() == HSPCore.HSPOAuthProviderType.GUEST ) {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI( ShowGuestDeleteConfirm , GetLoc.Get("계정연동게스트삭제_타이틀") , GetLoc.Get("계정연동게스트삭제_내용") , Modalable.ModalType.Modal );
        }
        else {
            // The coroutine runs on GHGlobal.instance, so it keeps running even if this popup is
            // deactivated.
            GHGlobal.instance.StartCoroutine(LoadAccountfn());
        }
    }

    private void ShowGuestDeleteConfirm( ConfirmUI.QueryType queryType ) {

        if( queryType == ConfirmUI.QueryType.Yes ) {
            GHGlobal.instance.StartCoroutine(LoadAccountfn());
        }
        else {
            // Declining resets the state so that no flow looks in progress.
            prevLoadResult = HSPMappingPrevLoadResult.NoneResult;
        }
    }

    System.Collections.IEnumerator LoadAccountfn()
    {
        // NowMapping must be set before Logout, because the loop below spins each frame until
        // another value is stored.
        prevLoadResult = HSPMappingPrevLoadResult.NowMapping;
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(true);
        GHGlobal.instance.SetisCanMoveBack(false);
        HSPCore.GetInstance().Logout(new HspCbManager.LogoutCB());

        while( prevLoadResult == HSPMappingPrevLoadResult.NowMapping ){
            yield return null;
        }

        // LogOutFailed proceeds the same way as ReLoginSuccess; what decides the outcome is
        // isHSPLogoutSuccess.
        if( prevLoadResult == HSPMappingPrevLoadResult.ReLoginSuccess || prevLoadResult == HSPMappingPrevLoadResult.LogOutFailed ) {
            if( isHSPLogoutSuccess ) {
                ServerMessage.instance.AccountMappingTransferAccount(previousDeviceUID, newLoadDeviceUID, GHGlobal.AuthTicket, LoadAccountCB );
            }
            else {
                ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
                GHGlobal.instance.SetisCanMoveBack(true);
                ConfirmUI.ShowOnlyConfirm( null , GetLoc.Get("ERROR_REASON_HSP_ACCOUNT_MAPPING") , GetLoc.Get("HSP로긴페일_내용") , Modalable.ModalType.Modal );
            }
        }
        else if( prevLoadResult == HSPMappingPrevLoadResult.FaceBookUserCancle ) {
            // Clears the Facebook mapping flag, asks ServerMessage to log in to HSP again, and
            // shows a confirm whose callback closes OptionGV.
            GHGlobal.ingFaceMapping = false;
            ServerMessage.instance.ReHspLoginFromFacebookLoginUserCancle();
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.onlyConfirm].ShowConfirmUI( GHSingleton<OptionGV , OptionGVAttribute>.instance.OptionGVCloseFaceBookUserCancle
                , GetLoc.Get("계정연동실패유저취소_타이틀"), GetLoc.Get("계정연동실패유저취소_내용"), Modalable.ModalType.Modal );
        }
    }
    void LoadAccountCB(byte[] receiveByte)
    {
        // The result code is only logged; the overlay reset and the success confirm follow
        // whatever its value is.
        Server.MsgStruct.SMESSAGE_RESULT_ACCOUNT_MACHINE packet = new Server.MsgStruct.SMESSAGE_RESULT_ACCOUNT_MACHINE(receiveByte);
        if( GHGlobal.ShowDebugLog ) Debug.Log(string.Format("LoadAccountCB : {0}" , packet.nResult));

        // Resets the CDN-download flag before the restart that the confirm below offers.
        GHGlobal.instance.cdnAddressDownComplete = false;
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
        GHGlobal.instance.SetisCanMoveBack(true);
        if( GHGlobal.ShowDebugLog ) Debug.Log("이전 기록 불러오기 성공");
        if( GHSingleton<OptionGV , OptionGVAttribute>.IsInitInstance)
            GHSingleton<OptionGV , OptionGVAttribute>.instance.MessageClose();

        ConfirmUI.ShowOnlyConfirm( GameReStart , GetLoc.Get("계정연동성공_타이틀") , GetLoc.Get("계정연동성공일반_내용") , Modalable.ModalType.Modal );
    }

    /// <summary>
    /// Closes the load/save popup if it exists, then restarts the game.
    /// </summary>
    public void GameReStart( ConfirmUI.QueryType queryType ) {

        if( GHSingleton<AccountLoadNSave , AccountLoadNSaveAttribute>.IsInitInstance )
            GHSingleton<AccountLoadNSave , AccountLoadNSaveAttribute>.instance.MessageClose();

        GHGlobal.ReStartGuardianHunter(true);
    }

    public void SaveAccount(string _prevID, string _saveID) {
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(true);
        GHGlobal.instance.SetisCanMoveBack(false);
        previousDeviceUID = _prevID;
        newLoadDeviceUID = _saveID;

        // ingFaceMapping selects Facebook; otherwise Google is used.
        if(GHGlobal.ingFaceMapping)
            HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.FACEBOOK,true , new HspCbManager.CallbackReqEtcRemapping( SaveAccountReMapCB ));
        else
            HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.GOOGLE, true, new HspCbManager.CallbackReqEtcRemapping( SaveAccountReMapCB ));
    }

    /// <summary>
    /// On success the server removes the old machine UID; on failure the overlay and back blocking
    /// are undone and an error confirm is shown.
    /// </summary>
    void SaveAccountReMapCB(bool _result ) {
        if( _result ) {
            ServerMessage.instance.AccountMappingDeletePreviousMachineUID(previousDeviceUID, newLoadDeviceUID, GHGlobal.AuthTicket, GHSingleton<AccountSetting , AccountSettingAttribute>.instance.SaveAccountCB);
        }
        else {
            ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
            GHGlobal.instance.SetisCanMoveBack(true);
            ConfirmUI.ShowOnlyConfirm( null , GetLoc.Get("ERROR_REASON_HSP_ACCOUNT_MAPPING") , GetLoc.Get("HSP로긴페일_내용") , Modalable.ModalType.Modal );
        }
    }

    void SaveAccountCB(byte[] receiveByte)
    {
	    Server.MsgStruct.SMESSAGE_RESULT_ACCOUNT_MACHINE packet = new Server.MsgStruct.SMESSAGE_RESULT_ACCOUNT_MACHINE(receiveByte);
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
		GHGlobal.instance.SetisCanMoveBack(true);
        // Pressing confirm runs HspCbManager.ReStartOptionGv.
        ConfirmUI.ShowOnlyConfirm( HspCbManager.ReStartOptionGv , GetLoc.Get("계정연동성공_타이틀") , GetLoc.Get("계정연동성공일반_내용") , Modalable.ModalType.Modal );
        if( GHGlobal.ShowDebugLog ) Debug.Log(string.Format("SaveAccountCB : {0}" , packet.nResult));
    }
}
