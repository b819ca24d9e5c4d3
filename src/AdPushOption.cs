/*
 * Push-notification options popup with an ad-push checkbox and a night-push checkbox. For
 * Korean-language users both settings go through the HSP agreement API: each toggle sends a
 * request, and one shared callback copies the returned values into the fields and checkboxes, then
 * re-enables input half a second later through isAbleSetPushOption. Other users see only the ad
 * checkbox, which writes GHGlobal.instance.PushAlram directly. Init must be called to show the
 * popup and load its state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Supplies the parent anchor, prefab name and local position for the AdPushOption singleton, and
/// makes it start inactive.
/// </summary>
public class AdPushOptionAttribute : GHSingletonAttribute {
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
            return "AdPushOption";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3( 337f, -181, -292.5213f );
        }
    }
    public override bool InitActiveState { get { return false; } }
}

public class AdPushOption:GHSingleton<AdPushOption, AdPushOptionAttribute>
{
    UICheckbox checkBox_adPush;
    UICheckbox checkBox_NightPush;

    private bool isAdPush;
    private bool isNightPush;

    private bool isUserContryKorea;

    /// <summary>
    /// Gate against overlapping requests: it is false while a request is pending or just answered,
    /// and true 0.5 seconds after a successful response.
    /// </summary>
    private bool isAbleSetPushOption;
    void OnEnable()
    {
        GHGlobal.UICloser login = new GHGlobal.UICloser( gameObject.GetInstanceID() );
        login.closeFn = MessageClose;
        login.tr = this.transform;
        GHGlobal.PushUiCloserStack( login );
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID() );
    }

    void SettingCheckBox() {

        checkBox_adPush = transform.FindChild("UI/BtnAdPush/CheckBox").GetComponent<UICheckbox>();
        checkBox_NightPush = transform.FindChild("UI/BtnNightPush/CheckBox").GetComponent<UICheckbox>();
        TextMesh adpushtxt = transform.Find("UI/BtnAdPush/StaticText").GetComponent<TextMesh>();

        isUserContryKorea = OptionGV.IsUserLanguageKorean();
        // The night-push row is shown only for Korean-language users.
        checkBox_NightPush.transform.parent.gameObject.SetActive( isUserContryKorea );

        if( isUserContryKorea ) {
            // Both boxes start unchecked; the GHGlobal values are only provisional, and a
            // successful query response overwrites them.
            checkBox_adPush.isChecked = false;
            checkBox_NightPush.isChecked = false;

            isAdPush = GHGlobal.instance.GetisAdPush();
            isNightPush = GHGlobal.instance.GetisNightPush();
            adpushtxt.text = GetLoc.Get( "광고푸시허용" );

            // isAbleSetPushOption stays false from Init until this query succeeds, so any toggle
            // made before then is reverted.
            HSPMessage.GetAdPushAgreement( GetAdPushAgreementAction() );
        }
        else {
            checkBox_adPush.isChecked = GHGlobal.instance.PushAlram;
            adpushtxt.text = GetLoc.Get( "사용" );
        }
    }

    public void Init () {
        gameObject.SetActive(true);

        // Makes an HSP login call before the option state is read, but only when a logged-in
        // session already exists.
        if(HSPCore.GetInstance() != null && HSPCore.IsLoggedIn) {
            Debug.Log("자동 로그인 호출 adpush");
            HSPCore.GetInstance().Login(false, new HspCbManager.AutoLoginCB() );
        }

        // Resetting these before SettingCheckBox keeps state from an earlier opening from carrying
        // over and locks input until the first response.
        isAbleSetPushOption = false;
        isAdPush = false;
        isNightPush = false;

        SettingCheckBox();

        StagePropertie.RegisteUnload( this , false );
    }
	
	void MessageClose()
	{
		gameObject.SetActive(false);
	}

    void MessageAdPush( bool isChecked ) {

        // In the Korean path the checkbox argument is ignored: the request flips the stored
        // isAdPush, and a blocked click puts the box back to the stored value.
        if( isUserContryKorea ) {
            if( isAbleSetPushOption == false ) {
                checkBox_adPush.isChecked = isAdPush;
                return;
            }

            // Input stays locked until the callback and its 0.5 s delay finish; a failed result
            // leaves it false, so later toggles keep being reverted.
            isAbleSetPushOption = false;

            HSPMessage.SetAdPushAgreement( !isAdPush, isNightPush, true, GetAdPushAgreementAction() );
        }
        else {
            GHGlobal.instance.PushAlram = isChecked;
        }
    }

    void MessageNightPush( bool isChecked ) {

        if( isAbleSetPushOption == false ) {
            checkBox_NightPush.isChecked = isNightPush;
            return;
        }

        isAbleSetPushOption = false;

        // Night push requires ad push. With ad push off, a balloon message is shown, the box is
        // forced off, and input unlocks at once because no request was sent.
        if( isAdPush == false ) {
            GHSingleton< ShortTimeMessageGuardianOverLap , ShortTimeMessageGuardianOverLapAttribute>.instance.Init( GetLoc.Get( "야간푸시설정불가능" ) , new Vector3(206, -155, 0) , 2f , 48, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown );
            checkBox_NightPush.isChecked = false;
            isNightPush = false;

            isAbleSetPushOption = true;
        }
        else {
            HSPMessage.SetAdPushAgreement( isAdPush, !isNightPush, true, GetAdPushAgreementAction() );
        }
    }

    /// <summary>
    /// Builds the callback shared by the query request and the set request; on success, the
    /// server's values replace both fields and both checkbox states.
    /// </summary>
    System.Action<bool, bool, HSPResult> GetAdPushAgreementAction() {
        return (bool isAgreedAd, bool isAgreedNight, HSPResult result) => {

            if( GHGlobal.ShowDebugLog )
                Debug.Log( HSPExampleUtil.GetDisplayHSPResult( result ) );
            if( result.IsSuccess() ) {

                if( GHGlobal.ShowDebugLog )
                    Debug.Log( string.Format( "AdPush isAgreedAd=[{0}], isAgreedNight=[{1}]"
                            , HSPExampleUtil.GetDisplayCallbackResult( "agreedAd", isAgreedAd, false )
                            , HSPExampleUtil.GetDisplayCallbackResult( "agreedNight", isAgreedNight, false ) ) );

                isAdPush = isAgreedAd;
                isNightPush = isAgreedNight;
                checkBox_adPush.isChecked = isAdPush;
                checkBox_NightPush.isChecked = isNightPush;

                WaitisAbleSetPushOption();
            }
        };
    }

    void WaitisAbleSetPushOption() {
        StartCoroutine( WaitisAbleSetPushOptionCo() );
    }
    /// <summary>
    /// Re-enables toggles 0.5 seconds after a successful response; until then MessageAdPush and
    /// MessageNightPush revert every click.
    /// </summary>
    System.Collections.IEnumerator WaitisAbleSetPushOptionCo() {

        yield return new WaitForSeconds( 0.5f );
        isAbleSetPushOption = true;
    }
}
