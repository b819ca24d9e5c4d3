/*
 * Runs the options window as a singleton component: it shows the selected language, sound volumes,
 * push-alarm checkboxes and account-link buttons, and hands off to other windows for coupons,
 * licences, language choice and account deletion. OnEnable registers the window with the global
 * close stack and records the push-alarm flags as they were on opening; Init caches child
 * components once, then refreshes every label from GHGlobal, HSPCore and ServerMessage. Linking a
 * Google or Facebook account goes through HSPCore, waiting for an online state first, and the
 * server's reply either asks to overwrite the mapping or opens AccountLoadNSave. MessageClose
 * hides the window and sends device info to the server only when a push-alarm flag differs from
 * its value at opening.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
  

public class OptionGV : GHSingleton<OptionGV, OptionGVAttribute>
{
	// 2015_01_23 그래프 백업
    private bool originalBossRaidAlarmValue;
    /// <summary>
    /// With the boss raid flag above, these hold the four GHGlobal push-alarm flags as captured in
    /// OnEnable; MessageClose compares against them to decide whether the server needs a
    /// device-info update.
    /// </summary>
    private bool originalUserMailAlarmValue;
    private bool originalGuildMailAlarmValue;
    private bool originalStageStaminaAlarmValue;

    #region private V
    /// <summary>
    /// Looked up lazily by SetTextSelectedLanguage, because OnEnable can run before SettingPrefabs
    /// has cached it.
    /// </summary>
    private TextMesh selectLanguageText;

    private UISprite gNGIcon;
    private TextMesh gNGText;
    private GHLocalize gNGTextloc;
    private TextMesh facebookText;
    private GHLocalize facebookTextloc;
    private TextMesh clientVersion;
    private TextMesh memberNumber;
    private UISlider sliderBgSound;
    private UISlider sliderEffectSound;

    #region btn group
    private GameObject btnCoupon;       //쿠폰등록
    #endregion

    #region // 추천인
    private GameObject btnRecommend;
    #endregion

#region btn_공식카페
	private GameObject btnOfficialCafe;
#endregion

    //save info 
    private string previousDeviceUID;
    /// <summary>
    /// Refreshed from HSPCore in Init and in SetAccountMapIcon; picks which link button is
    /// highlighted and locked.
    /// </summary>
    private HSPCore.HSPLoginType hSPLoginType;

    /// <summary>
    /// Cached once in SettingPrefabs and set from the GHGlobal push flags; changes come back
    /// through the MessagePush* handlers.
    /// </summary>
    private UICheckbox staminaCheckmark;
    private UICheckbox bossRaidCheckmark;
    private UICheckbox userMailCheckmark;
    private UICheckbox guildMailCheckmark;


	/// <summary>
	/// Only written, as a side effect, inside Init when the ad-push label is chosen.
	/// </summary>
	private bool isUserContryKorea = false;
	/// <summary>
	/// Guards SettingPrefabs so the FindChild lookups run on the first Init only.
	/// </summary>
	private bool isSettingPrefabs = false;

	/// <summary>
	/// Realtime timestamp before which link-button presses are ignored; Google pushes it 1 second
	/// ahead and Facebook 3 seconds.
	/// </summary>
	float nextEnableMappingBtn = 0f;

    /// <summary>
    /// Reset to false by Init and set to true once a mapping reply arrives or an overwrite starts;
    /// read from outside through GetisPlayedOnReceiveIsExistAccount.
    /// </summary>
    private bool isPlayedOnReceiveIsExistAccount;
    #endregion

    public OptionGV() { }

    void OnEnable()
    {
        GHGlobal.UIScaleTween(this.gameObject);

        // The closer is keyed by this object's instance ID, the same key OnDisable uses to remove
        // it, so a back/close action routes to MessageClose while the window is open.
        var uiCloser = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = this.transform;
        GHGlobal.PushUiCloserStack(uiCloser);

        // Runs on every enable so the language label matches the stored language even before Init
        // has run.
        SetTextSelectedLanguage(CommonEnum.GetLanguage(Localization.LoadCurrentLanguage()));

        btnCoupon = this.transform.FindChild("BtnCoupon").gameObject;
        // The coupon button is hidden only when the global coupon feature flag is off; otherwise
        // it is switched back on, so a button hidden earlier reappears if the flag changes.
        if (!GHGlobal.instance.useCouponSystem && btnCoupon != null)
        {
            btnCoupon.SetActive(false);
        }
        else
        {
            btnCoupon.SetActive(true);
        }

        btnRecommend = this.transform.FindChild("BtnRecommender").gameObject;
        // Same rule as the coupon button, driven by the recommend-friend feature flag.
        if (!GHGlobal.instance.useRecommendFriend && btnRecommend != null)
        {
            btnRecommend.SetActive(false);
        }
        else
        {
            btnRecommend.SetActive(true);
        }

        // 2015_01_23 그래프 백업
        originalBossRaidAlarmValue = GHGlobal.instance.PushAlertBossRaid;
        originalUserMailAlarmValue = GHGlobal.instance.PushAlertUserMail;
        originalGuildMailAlarmValue = GHGlobal.instance.PushAlertGuildMail;
        originalStageStaminaAlarmValue = GHGlobal.instance.PushAlertStageStamina;

    }

    void OnDisable()
    {
        // Undoes the closer pushed in OnEnable and turns off the waiting indicator that the
        // mapping flow may have left visible.
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
    }

    void OnDestroy()
    {
        // Clears the static instance inherited from GHSingleton so later lookups do not reach a
        // destroyed object.
        instance = null;
    }

    /// <summary>
    /// Caches child components by fixed hierarchy paths and seeds the checkboxes from the global
    /// push flags; a renamed child makes the matching lookup fail here.
    /// </summary>
    private void SettingPrefabs()
    {
        gNGText = this.transform.FindChild("ConnectAccount/BtnGoogleNGameCenter/GNGText").GetComponent<TextMesh>();
        gNGTextloc = this.transform.FindChild("ConnectAccount/BtnGoogleNGameCenter/GNGText").GetComponent<GHLocalize>();

        facebookText = this.transform.FindChild("ConnectAccount/BtnFacebook/FacebookText").GetComponent<TextMesh>();
        facebookTextloc = this.transform.FindChild("ConnectAccount/BtnFacebook/FacebookText").GetComponent<GHLocalize>();
        
        gNGIcon = this.transform.FindChild("ConnectAccount/BtnGoogleNGameCenter/GNGIcon").GetComponent<UISprite>();

        clientVersion = this.transform.FindChild("Info/ClientVersion").GetComponent<TextMesh>();
        memberNumber = this.transform.FindChild("Info/MemberNumber").GetComponent<TextMesh>();
        selectLanguageText = this.transform.FindChild("Language/BtnLanguage/SelectLanguageText").GetComponent<TextMesh>();

        sliderBgSound = this.transform.FindChild("SoundGroup/SliderBgSound").GetComponent<UISlider>();
        sliderEffectSound = this.transform.FindChild("SoundGroup/SliderEffectSound").GetComponent<UISlider>();


        staminaCheckmark = this.transform.FindChild("CheckBox/Stamina").GetComponent<UICheckbox>();
        bossRaidCheckmark = this.transform.FindChild("CheckBox/BossRaid").GetComponent<UICheckbox>();
        userMailCheckmark = this.transform.FindChild("CheckBox/UserMail").GetComponent<UICheckbox>();
        guildMailCheckmark = this.transform.FindChild("CheckBox/GuildMail").GetComponent<UICheckbox>();

        staminaCheckmark.isChecked = GHGlobal.instance.PushAlertStageStamina;
        bossRaidCheckmark.isChecked = GHGlobal.instance.PushAlertBossRaid;
        userMailCheckmark.isChecked = GHGlobal.instance.PushAlertUserMail;
        guildMailCheckmark.isChecked = GHGlobal.instance.PushAlertGuildMail;


        // The official cafe button is only ever switched on here, and only when the current
        // language is Korean; it is never switched off in this class.
        if (Localization.instance != null && Localization.instance.currentLanguage == "Korean")
        {
            btnOfficialCafe = this.transform.FindChild("BtnOfficialCafe").gameObject;
            if (btnOfficialCafe != null)            
            {
                btnOfficialCafe.gameObject.SetActive(true);
            }

        }

    }

    /// <summary>
    /// 유저 현재 언어 한국어 여부 확인
    /// </summary>
    public static bool IsUserLanguageKorean()
    {
        // Unlike SettingPrefabs and MessageCafe, this does not check Localization.instance for
        // null first.
        return Localization.instance.currentLanguage == "Korean";
    }

    public void Init()
    {
		// Hides the account load/save window if it is still open, so a previous mapping decision
		// does not sit over the refreshed options.
		if (AccountLoadNSave.instance != null && AccountLoadNSave.instance.gameObject.activeInHierarchy)
		{
			AccountLoadNSave.instance.gameObject.SetActive(false);
		}

		if (isSettingPrefabs == false)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
        }


        Transform btPush;
        btPush = this.transform.FindChild("BtnAdPush");
        TextMesh btnText;

        if (btPush)
        {
            btPush.gameObject.SetActive(true);
            btnText = this.transform.Find("BtnAdPush/Text").GetComponent<TextMesh>();
            // Korean speakers get the _SetadPush_ label and everyone else OptionGV_Push_Title; the
            // assignment inside the condition also stores the result in isUserContryKorea.
            btnText.text = GetLoc.Get((isUserContryKorea = IsUserLanguageKorean()) ? "_SetadPush_" : "OptionGV_Push_Title");
        }

        isPlayedOnReceiveIsExistAccount = false;

        //Android
        this.gNGIcon.spriteName = "iconGooglePlus";

        // Defaults the pending link to Google; MessageFacebook sets it back to true when pressed.
        GHGlobal.ingFaceMapping = false;

        string version = ServerMessage.instance.GetGameVersion();
        this.clientVersion.text = string.Format("Client Version {0}", version);

        //아이디 복사가 힘든관계로 게임내에 회원번호 표기
        this.memberNumber.text = string.Format("{0} {1}", GetLoc.Get("회원번호"), GHGlobal.UserUID);
        // Stored as a string for AccountLoadNSave.Init, which receives it as the earlier member
        // number when the server reports an existing account; SetPreviousDeviceUID can replace it
        // from outside.
        previousDeviceUID = HSPCore.GetInstance().GetMemberNo().ToString();

        this.hSPLoginType = HSPCore.GetInstance().GetLoginType();

        if (GHGlobal.ShowDebugLog) { Debug.Log(String.Format("Init::previousDeviceUID : {0}", previousDeviceUID)); }
        if (GHGlobal.ShowDebugLog) { Debug.Log("hSPLoginType = " + this.hSPLoginType); }
        SetAccountMapIcon();
        sliderBgSound.sliderValue = GHGlobal.instance.BGSoundVolume;
        sliderEffectSound.sliderValue = GHGlobal.instance.EffectSoundVolume;

        // Hands this window to StagePropertie with false as the second argument.
        StagePropertie.RegisteUnload(this, false);
    	
    }

    /// <summary>
    /// Re-reads the login type so it can be called on its own after a link changes. The linked
    /// provider's button gets the highlight-coloured label and a disabled collider so it cannot be
    /// pressed again; the other button stays white and clickable. GUEST and any unlisted type both
    /// leave both buttons white and enabled.
    /// </summary>
    public void SetAccountMapIcon()
    {
        this.hSPLoginType = HSPCore.GetInstance().GetLoginType();
        if (GHGlobal.ShowDebugLog) { Debug.Log("hSPLoginType = " + this.hSPLoginType); }

        //Android
        this.gNGIcon.spriteName = "iconGooglePlus";
        switch (this.hSPLoginType)
        {
            //google로 연동되어있으면
            case HSPCore.HSPLoginType.GOOGLE:
                // The localize key is set to the same formatted string as the text, so a later
                // localisation refresh keeps the coloured label instead of reverting it.
                gNGText.text = string.Format("<color=#e5a200>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS2"));
                gNGTextloc.key = string.Format("<color=#e5a200>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS2"));
                gNGText.transform.parent.GetComponent<Collider>().enabled = false;

                facebookText.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_facebookText1"));
                facebookTextloc.key = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_facebookText1"));
                facebookText.transform.parent.GetComponent<Collider>().enabled = true;
                break;

            //facebook으로 연동되어있으면
            case HSPCore.HSPLoginType.FACEBOOK:
                facebookText.text = string.Format("<color=#e5a200>{0}</color>", GetLoc.Get("OptionGV_facebookText2"));
                facebookTextloc.key = string.Format("<color=#e5a200>{0}</color>", GetLoc.Get("OptionGV_facebookText2"));
                facebookText.transform.parent.GetComponent<Collider>().enabled = false;

                gNGText.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS1"));
                gNGTextloc.key = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS1"));
                gNGText.transform.parent.GetComponent<Collider>().enabled = true;

                break;

            case HSPCore.HSPLoginType.GUEST:
                gNGText.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS1"));
                gNGTextloc.key = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS1"));
                gNGText.transform.parent.GetComponent<Collider>().enabled = true;

                facebookText.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_facebookText1"));
                facebookTextloc.key = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_facebookText1"));
                facebookText.transform.parent.GetComponent<Collider>().enabled = true;

                break;

            default:
			    gNGText.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS1"));

                gNGTextloc.key = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_gNGText_AOS1"));
			    gNGText.transform.parent.GetComponent<Collider>().enabled = true;

                facebookText.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_facebookText1"));
                facebookTextloc.key = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get("OptionGV_facebookText1"));
                facebookText.transform.parent.GetComponent<Collider>().enabled = true;


                break;
        }
    }

    public void SetPreviousDeviceUID(string _prevMemberNo)
    {
        previousDeviceUID = _prevMemberNo;
    }


    #region Sound and Language Slider
    /// <summary>
    /// Stores the new volume globally first, then asks every active AudioVolumeController to
    /// reapply it, so sounds already playing change at once.
    /// </summary>
    private void OnBgSoundSliderChange(float value)
    {

        GHGlobal.instance.BGSoundVolume = value;

        var activeAudios = NGUITools.FindActive<AudioVolumeController>();
        foreach (var activeAudio in activeAudios)
        {
            activeAudio.ChangeBgmGlobalVolume();
        }
    }

    /// <summary>
    /// Same pattern as the background slider, but for the effect volume.
    /// </summary>
    private void OnEffectSoundSliderChange(float value)
    {
        GHGlobal.instance.EffectSoundVolume = value;

        var activeAudios = NGUITools.FindActive<AudioVolumeController>();
        foreach (var activeAudio in activeAudios)
        {
            activeAudio.ChangeEffectGlobalVolume();
        }

    }
    #endregion



    /// <summary>
    /// Captures the stored language before switching so it can tell whether anything changed. An
    /// enum value with no case leaves Localization untouched, but the label and the server call
    /// still use it.
    /// </summary>
    public void SetLanguage(COUNTRY_LANGUAGE cOUNTRY_LANGUAGE)
    {
        COUNTRY_LANGUAGE cCurLanguage = CommonEnum.GetLanguage(Localization.LoadCurrentLanguage());
        COUNTRY_LANGUAGE cTemp = cOUNTRY_LANGUAGE;
        switch (cTemp)
        {
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN:
                {
                    Localization.instance.currentLanguage = "Korean";
                }
                break;

            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH:
                {
                    Localization.instance.currentLanguage = "English";
                }
                break;

            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE:
                {
                    Localization.instance.currentLanguage = "Japanese";
                }
                break;

            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S:
                {
                    Localization.instance.currentLanguage = "ChineseS";
                }
                break;

            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T:
                {
                    Localization.instance.currentLanguage = "ChineseT";
                }
                break;

            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI:
                {
                    Localization.instance.currentLanguage = "Thai";
                }
                break;

        }


        // The label is refreshed whether or not the language changed.
        SetTextSelectedLanguage(cOUNTRY_LANGUAGE);

        // Only a real change reaches the server and clears the cached RaidGuardian; for example,
        // choosing English while Korean is stored does both, but re-choosing Korean only refreshes
        // the label and Init.
        if (cCurLanguage != cOUNTRY_LANGUAGE)
        {
            ServerMessage.instance.SetLanguage(cOUNTRY_LANGUAGE);

            GHGlobal.RaidGuardian = null;
        }

		// Init is deferred one frame through InitCo so the new language is in place before the
		// labels are rebuilt.
		StartCoroutine(InitCo());
    }

    /// <summary>
    /// Sets the label's localize key to the language's own native name and copies that key into the
    /// TextMesh; if the label has no GHLocalize component, nothing is updated.
    /// </summary>
    private void SetTextSelectedLanguage(COUNTRY_LANGUAGE cOUNTRY_LANGUAGE)
    {
        if (selectLanguageText == null)
        {
            selectLanguageText = this.transform.FindChild("Language/BtnLanguage/SelectLanguageText").GetComponent<TextMesh>();
        }

        GHLocalize t_selectLanguageTextLoc = selectLanguageText.GetComponent<GHLocalize>();
        if (t_selectLanguageTextLoc != null)
        {

            COUNTRY_LANGUAGE cTemp = cOUNTRY_LANGUAGE;
            switch (cTemp)
            {
                case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN:
                    {
                        t_selectLanguageTextLoc.key = "한국어";
                    }
                    break;

                case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH:
                    {
                        t_selectLanguageTextLoc.key = "English";
                    }
                    break;

                case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE:
                    {
                        t_selectLanguageTextLoc.key = "日文";
                    }
                    break;

                case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S:
                    {
                        t_selectLanguageTextLoc.key = "简体中文";
                    }
                    break;

                case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T:
                    {
                        t_selectLanguageTextLoc.key = "繁體中文";
                    }
                    break;

                case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI:
                    {
                        t_selectLanguageTextLoc.key = "ภาษาไทย";
                    }
                    break;
            }


            TextMesh t_textMesh = t_selectLanguageTextLoc.GetComponent<TextMesh>();
            if (t_textMesh)
            {
                t_textMesh.text = t_selectLanguageTextLoc.key;
            }
        }

    }

    /// <summary>
    /// Waits one frame, rebuilds the window through Init, then restarts the top menu's ad text if
    /// that UI exists.
    /// </summary>
    IEnumerator InitCo()
    {
        yield return null;
        Init();
        if (MenuBtnTopUI.instance != null)
        {
            MenuBtnTopUI.instance.PlayAdTextCo();
        }
    }


    #region GoogleNGameCenter

    /// <summary>
    /// Presses arriving within 1 second of the last accepted one are dropped. When HSP is offline,
    /// the relogin coroutine calls this method again once it is online.
    /// </summary>
    void MessageGoogleNGameCenter()
    {
        if (nextEnableMappingBtn > Time.realtimeSinceStartup)
            return;

        nextEnableMappingBtn = Time.realtimeSinceStartup + 1;
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageGoogle N GameCenter"); }

        // False marks Google as the pending provider; ReLoginAndReMapping and
        // OverWriteAccountMappingPlayCo read this flag to choose the provider.
        GHGlobal.ingFaceMapping = false;

        if (HSPCore.GetInstance().GetState() == HSPCore.HSPState.HSP_STATE_ONLINE)
        {
            // The false argument asks for a normal mapping; the overwrite path passes true. The
            // server reply goes to OnReceiveIsExistAccount.
            HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.GOOGLE, false,
                 (new HspCbManager.CallbackReqRemapping(OnReceiveIsExistAccount, HSPCore.HSPOAuthProviderType.GOOGLE)));
        }
        else
        {
            StartCoroutine(ReLoginAndReMapping());
        }
    }

    #endregion

    #region Facebook

    /// <summary>
    /// Same flow as the Google button, but with a 3-second window: a press accepted at 10.0 seconds
    /// blocks further presses until 13.0.
    /// </summary>
    void MessageFacebook()
    {
		if (nextEnableMappingBtn > Time.realtimeSinceStartup)
			return;

		nextEnableMappingBtn = Time.realtimeSinceStartup + 3f;
        if (GHGlobal.ShowDebugLog) { Debug.Log("OptionGV MessageFacebook"); }
        
        GHGlobal.ingFaceMapping = true;

        if (HSPCore.GetInstance().GetState() == HSPCore.HSPState.HSP_STATE_ONLINE)
        {
            HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.FACEBOOK, false,
                 (new HspCbManager.CallbackReqRemapping(OnReceiveIsExistAccount, HSPCore.HSPOAuthProviderType.FACEBOOK)));
        }
        else
        {
            StartCoroutine(ReLoginAndReMapping());
        }
    }


    #endregion
	
	/// <summary>
	/// Starts an HSP relogin, polls every frame until the state is online, then repeats whichever
	/// link request ingFaceMapping records.
	/// </summary>
	IEnumerator ReLoginAndReMapping()
	{
        ServerMessage.instance.ReHspLoginFromFacebookLoginUserCancle();
        while (HSPCore.GetInstance().GetState() != HSPCore.HSPState.HSP_STATE_ONLINE)
        {
            yield return null;
        }

        if(GHGlobal.ingFaceMapping)
        {
            MessageFacebook();
        }
        else
        {
            MessageGoogleNGameCenter();
        }
    }

    public bool GetisPlayedOnReceiveIsExistAccount()
    {
        return isPlayedOnReceiveIsExistAccount;
    }

    /// <summary>
    /// A result of 0 leads to the overwrite confirmation. Any other result opens AccountLoadNSave
    /// with the server's nickname, maximum character level and start character type, together with
    /// the stored previous member number and the current user name and device UID.
    /// </summary>
    public void OnReceiveIsExistAccount(byte[] receiveByte)
    {
        isPlayedOnReceiveIsExistAccount = true;

        Server.MsgStruct.SMESSAGE_RESULT_IS_EXIST_MACHINE_UID msg = new Server.MsgStruct.SMESSAGE_RESULT_IS_EXIST_MACHINE_UID(receiveByte);

        if (msg.nResult == 0)
        {
            OverWriteAccountMapping();
        }
        else
        {
            AccountLoadNSave.instance.Init(msg.szNickName,
                  previousDeviceUID, GHGlobal.UserName, GHGlobal.UserDeviceUID,
                  msg.nMaxCharacterLevel, msg.nStartCharacterType);
        }
    }

    /// <summary>
    /// Shows a modal confirmation; the user's answer goes to OverWriteAccountMappingPlay.
    /// </summary>
    public void OverWriteAccountMapping()
    {	
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OverWriteAccountMappingPlay, GetLoc.Get("계정연동게스트삭제_타이틀"), GetLoc.Get("OverMapping"), Modalable.ModalType.Modal);
    }


    /// <summary>
    /// Yes starts the overwrite; any other answer closes the whole options window.
    /// </summary>
    private void OverWriteAccountMappingPlay(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            StartCoroutine(OverWriteAccountMappingPlayCo());
        }
        else
        {
            MessageClose();
        }
    }

    /// <summary>
    /// Waits until HSP is online, shows the connect-wait icon, then repeats the mapping with the
    /// overwrite argument set to true for the provider recorded in ingFaceMapping.
    /// </summary>
    IEnumerator OverWriteAccountMappingPlayCo()
    {
        while (HSPCore.GetInstance().GetState() != HSPCore.HSPState.HSP_STATE_ONLINE)
        {
            yield return null;
        }


        isPlayedOnReceiveIsExistAccount = true;
        ServerMessage.ShowGlobalUI(ServerMessage.GlobalUIType.ConnectWaitIcon);
        if (GHGlobal.ingFaceMapping)
        {
            HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.FACEBOOK, true,
            new HspCbManager.CallbackReqRemapping(OverWriteAccountMappingCB, HSPCore.HSPOAuthProviderType.FACEBOOK));
        }
        else
        {
            HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.GOOGLE, true,
            new HspCbManager.CallbackReqRemapping(OverWriteAccountMappingCB, HSPCore.HSPOAuthProviderType.GOOGLE));
        }
    }

    /// <summary>
    /// Only hides the wait icon shown in OverWriteAccountMappingPlayCo; the reply bytes are not
    /// read.
    /// </summary>
    private void OverWriteAccountMappingCB(byte[] receiveByte)
    {
        ServerMessage.instance.CloseGlobalShowUI();
    }

    #region GameInfo

    void MessageGameInfo()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageGameInfo"); }
        GameInfoWindow.instance.Init();
    }

    #endregion

    #region Customer
    void MessageCustomer()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageCustomer"); }
        // Opens the customer-centre page through the HSP UI launcher instead of a web view.
        HSPUiUri uriMain = HSPUgalleLix.GetUiUri("supports.cscenter");
        HSPUiLauncher.GetInstance().Launch(uriMain);
    }

    #endregion

    #region Cafe
    void MessageCafe()
    {
		// Without a Localization instance, the same non-Korean page used in the else branch below
		// is opened.
		if(Localization.instance == null)
		{
		    GHGlobal.OpenWebView("http://forum.example/community/forum.nhn", GetLoc.Get("커뮤니티"));
			return;
		}

        if (Localization.instance.currentLanguage == "Korean")
        {
            GHGlobal.OpenWebView("https://community.example/kr", GetLoc.Get("커뮤니티"));
        }
        else
        {
            GHGlobal.OpenWebView("http://forum.example/community/forum.nhn", GetLoc.Get("커뮤니티"));
        }

    }

    #endregion

    #region OfficialCafe

	void MessageOfficialCafe()
	{
		if(Localization.instance == null)
		{
			// Without a Localization instance the lookup falls back to code 100. Otherwise the
			// current language is turned into a country code, and the first entry CodeMGR returns
			// is used as the page address.
			string url = CodeMGR.GetCode("공식카페", "100", true)[0];
			GHGlobal.OpenWebView(url, GetLoc.Get("커뮤니티"));
			return;
		}

		string countryCode = GHGlobal.GetCountryCode(Localization.instance.currentLanguage);
		string UrlPath = CodeMGR.GetCode("공식카페", countryCode, true)[0];
		
		GHGlobal.OpenWebView(UrlPath, GetLoc.Get("공식카페_urlTitle"));

	}

    #endregion

    #region Coupon
    void MessageCoupon()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageCoupon"); }
        // Coupon and recommender open the same CouponUI and differ only in the type passed.
        CouponUI.instance.Init(CouponUI.CouponUIType.Coupon);
    }

    #endregion

    #region Recommender
    void MessageRecommender()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageRecommender"); }
        CouponUI.instance.Init(CouponUI.CouponUIType.recommender);
    }

    #endregion

    #region License
    void MessageLicense()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageLicense"); }
        LicenseInfo.instance.Init();
    }

    #endregion

    #region Check Box

    /// <summary>
    /// The flag is written to GHGlobal immediately, but the server is only told when MessageClose
    /// finds it differs from the value at opening. The balloon positions form a grid matching the
    /// checkboxes: x -35 or 135 for left or right, y 185 or 120 for the top or bottom row.
    /// </summary>
    private void MessagePushNotiStamina(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessagePushNotiStamina : " + isChecked); }

        GHGlobal.instance.PushAlertStageStamina = isChecked;


        if (isChecked)
        {
            // Stamina sits at the top left of the balloon grid, so its message uses (-35, 185).
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("스태미나 알람을 켰습니다"), new Vector3(-35f, 185f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("스태미나 알람을 껐습니다"), new Vector3(-35f, 185f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
    }

    private void MessagePushAlertBossRaid(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessagePushAlertBossRaid : " + isChecked); }

        GHGlobal.instance.PushAlertBossRaid = isChecked;


        if (isChecked)
        {
            // Boss raid is the top-right cell, (135, 185).
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("보스레이드 알람을 켰습니다"), new Vector3(135f, 185f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("보스레이드 알람을 껐습니다"), new Vector3(135f, 185f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        
    }

    private void MessagePushAlertUserMail(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessagePushAlertUserMail : " + isChecked); }

        GHGlobal.instance.PushAlertUserMail = isChecked;


        if (isChecked)
        {
            // User mail is the bottom-left cell, (-35, 120).
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_On_Alert_UserMail_"), new Vector3(-35f, 120f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_Off_Alert_UserMail_"), new Vector3(-35f, 120f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
    }

    private void MessagePushAlertGuildMail(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessagePushAlertGuildMail : " + isChecked); }

        GHGlobal.instance.PushAlertGuildMail = isChecked;

        if (isChecked)
        {
            // Guild mail is the bottom-right cell, (135, 120).
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_On_Alert_GuildMail_"), new Vector3(135f, 120f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
            ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_Off_Alert_GuildMail_"), new Vector3(135f, 120f, 0f), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
    }
    #endregion

    void MessageShowSort()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("언어선택창 띄우기"); }
        SelectLanguageWindow.instance.Init();
    }

    public void OptionGVClose(ConfirmUI.QueryType queryType)
    {
        MessageClose();
    }

    /// <summary>
    /// Closes the account load/save window if present and this window, then calls
    /// GHGlobal.ReStartGuardianHunter with false.
    /// </summary>
    public void OptionGVCloseFaceBookUserCancle(ConfirmUI.QueryType queryType)
    {
        if(AccountLoadNSave.instance != null)
        {
            AccountLoadNSave.instance.MessageClose();
        }

	    MessageClose();
	    GHGlobal.ReStartGuardianHunter(false);
    }
	

    void MessageAdPush()
    {
        // Init runs only when the ad-push window is not already active, so a second press does not
        // re-initialise it.
        if (!AdPushOption.instance.gameObject.activeInHierarchy)
        {
            AdPushOption.instance.Init();
        }
    }

    void MessageDeleteAccount()
    {
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(hspWithdrawAccount,
            GetLoc.Get("계정탈퇴_타이틀"), GetLoc.Get("계정탈퇴_내용"), Modalable.ModalType.Modal);
    }

    /// <summary>
    /// Yes sends the delete request to the game server with an empty reply handler and then asks
    /// HSP to withdraw the account; any other answer does nothing and the window stays open.
    /// </summary>
    public void hspWithdrawAccount(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            ServerMessage.instance.DeleteAccount(Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_REDIS_INFO,
                (byte[] datas) => { });
            HSPCore.GetInstance().WithdrawAccount(new HspCbManager.CallbackWithdrawAccount());
        }
    }

    /// <summary>
    /// Closes the options window and shows a confirm-only dialog whose callback exits the app.
    /// </summary>
    public void hspWithdrawAccountCB()
    {
        MessageClose();
        ConfirmUI.ShowOnlyConfirm(GameExit, GetLoc.Get("계정탈퇴_타이틀"), GetLoc.Get("계정탈퇴완료_내용"), Modalable.ModalType.Modal);
    }

    void GameExit(ConfirmUI.QueryType queryType)
    {
        GHGlobal.DoCloseApp();
    }

    /// <summary>
    /// Hides the window first, which triggers OnDisable, then closes any open balloon message.
    /// </summary>
    public void MessageClose()
    {
        this.gameObject.SetActive(false);

        if (ShortTimeMessageGuardianOverLap.IsInitInstance)
        {
            ShortTimeMessageGuardianOverLap.instance.Close();
        }
		
        // 2015_01_23 그래프 백업 
        if(originalStageStaminaAlarmValue != GHGlobal.instance.PushAlertStageStamina ||
            originalBossRaidAlarmValue != GHGlobal.instance.PushAlertBossRaid ||
            originalUserMailAlarmValue!= GHGlobal.instance.PushAlertUserMail || 
            originalGuildMailAlarmValue != GHGlobal.instance.PushAlertGuildMail)
		{
			if (GHGlobal.ShowDebugLog) { Debug.Log("푸시 알람값 변경되었음, 서버로 보내야함"); }

			ServerMessage.instance.SendDeviceInfo();
		}
    }

    #region server-callback-methods

#pragma warning disable 649, 414


    private static ServerMessage.CallBackFn updatePushAlarmCallBackFn =
        null;

#pragma warning restore 649, 414

    #endregion
}
