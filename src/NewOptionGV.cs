/*
 * Drives an options window with four tabs (Normal, Game, Account and Info) that mirrors settings
 * held in GHGlobal, PlayerPrefs and the push service, and writes every change straight back to
 * them. ShowOptionUI opens the window, binds the prefab's child widgets once in SettingPrefabs,
 * takes a snapshot of the four server-side push flags and then calls RefreshTapUI, which shows the
 * current tab and sends control to that tab's refresh method. The Message* handlers each change
 * one setting or tab and then redraw only the part they touch. Clear compares the snapshot with
 * the current flags when the window closes and sends device info only if something changed. The
 * static resolution and frame-rate helpers also run without the window open; they update the
 * on-screen button highlights only while the singleton is active.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

public class NewOptionGV : BasicMainUI<NewOptionGV, NewOptionGVAttribute>
{
	#region Constants

	/// <summary>
	/// Target frame rates for the three Graphics_Quality buttons; ChangeFrame maps 30, 45 and 60 to
	/// buttons 1, 2 and 3.
	/// </summary>
	public const int FrameLow = 30;
	public const int FrameMid = 45;
	public const int FrameHigh = 60;

	#endregion

	#region Variables

	// 공통 상단
	UISprite _NoramlTapImage;
	/// <summary>
	/// Each tab header has a sprite, a label and, on the Normal, Account and Info tabs, a collider;
	/// RefreshTapUI turns those colliders off outside the menu scene so that only the Game tab
	/// stays reachable there.
	/// </summary>
	UILabel _NormalTapName;
	BoxCollider _NormalTapColider;
	UISprite _GameTapImage;
	UILabel _GameTapName;
	UISprite _AccountTapImage;
	UILabel _AccountTapName;
	BoxCollider _AccountTapColider;
	UISprite _InfoTapImage;
	UILabel _InfoTapName;
	BoxCollider _InfoTapColider;

    // TAP UI
	GameObject _NormalUI;
    /// <summary>
    /// Root objects of the four tab panels; RefreshTapUI keeps exactly the one that matches
    /// _CurrTapType active.
    /// </summary>
    GameObject _GameUI;
    GameObject _AccountUI;
	GameObject _InfoUI;

    enum TapType { Normal, Game, Account, Info }
    /// <summary>
    /// Starts at Normal, the enum's zero value, and is never reset on reopen, so the window comes
    /// back on the last tab used unless RefreshTapUI forces Game outside the menu.
    /// </summary>
    TapType _CurrTapType;

	// NormalUI Data
	UICheckbox _StaminaCheckmark;
	UICheckbox _BossRaidCheckmark;
	UICheckbox _UserMailCheckmark;

	/// <summary>
	/// Checkboxes for mail and push settings; the guild, push and night rows are written by
	/// separate handlers, and only the first four flags take part in the change check in Clear.
	/// </summary>
	UICheckbox _GuildMailCheckmark;
	UICheckbox _PushAlarmCheckmark;
	UICheckbox _NighttimePushCheckmark;

	/// <summary>
	/// The background and effect volume sliders each have a mute checkbox on their SoundImage
	/// child, and both feed AudioVolumeController through the sound handlers.
	/// </summary>
	UISlider _SliderBGSound;
	UICheckbox _BGSoundMute;
	
	UISlider _SliderEffectSound;
	UICheckbox _EffectSoundMute;
	
	TextMesh _lblCurrLanguage;

	/// <summary>
	/// Its parent row holds the whole night-push option, and NormalUIRefresh hides that row for
	/// every language except Korean.
	/// </summary>
	UILabel _lblNighttimePush;

	// GameUI Data
	UICheckbox _AllowPartyPlayInviteCheckmark;
	/// <summary>
	/// Game mode whose per-mode settings (auto skill, potion thresholds) the Game tab is editing;
	/// it can differ from the running StagePropertie.GameMode, and WindowDungeon is folded into
	/// Stage.
	/// </summary>
	GHGlobal.GameMode _CurrGameType;
	/// <summary>
	/// Optimize is shown inverted: checked means GHGlobal.DestroyUI is false.
	/// </summary>
	UICheckbox _StaticPadCheckmark;
	UICheckbox _ChattingGamePuseCheckmark;
	UICheckbox _ClearAlarmCheckmark;
	UICheckbox _OptimizeCheckmark;


	// TapStageType
	UISprite _StageTypeBG;
	/// <summary>
	/// The three scene-type buttons; the infinite-dungeon button stands for both UnderPrison and
	/// InfiniteWar.
	/// </summary>
	UISprite _InfiniteDungeonTypeBG;
	UISprite _BossRaidTypeBG;

	UILabel _StageTypeName;
	UILabel _InfiniteDungeonTypeName;
	UILabel _BossRaidTypeName;

	BoxCollider _StageTypeCollider;
	BoxCollider _InfiniteDungeonTypeCollider;
	BoxCollider _BossRaidTypeCollider;


	// TapAutoPotionType
	GameObject _AutoHPPotionGageEnable;
	/// <summary>
	/// The Enable and Disable children swap visibility; InfiniteWar shows the Disable versions and
	/// skips slider setup.
	/// </summary>
	GameObject _AutoSPPotionGageEnable;
	GameObject _AutoHPPotionGageDisable;
	GameObject _AutoSPPotionGageDisable;

	UISlider _AutoHPPotionGage;
	UISlider _AutoSPPotionGage;

	UILabel _lblAutoHPPotionGage;
	UILabel _lblAutoSPPotionGage;

	/// <summary>
	/// Public static tuning values; maxAutoPotionValue scales a 0 to 1 slider into the percentage
	/// shown, so a full slider reads as 70 %.
	/// </summary>
	public static float halfAutoPotionDrinkPercent = 0.715f;
	public static float maxAutoPotionValue = 0.701f;

	// TapCurrAutoSkillType
	AutoSkillSelectPopup.SelectAutoMode _CurrAutoType;
	/// <summary>
	/// Shows the localized name of _CurrAutoType; RefreshCurrAutoSkillText rewrites it whenever the
	/// mode changes.
	/// </summary>
	TextMesh _lblAutoSkillText;
		
	// DungeonResetBtn
	UISprite _StoryResetBtnBG;
	UILabel _lblStoryResetBtn;
	/// <summary>
	/// Story reset is only clickable in the menu scene; RefreshStoryResetBtn dims it to alpha 100
	/// and disables this collider elsewhere.
	/// </summary>
	BoxCollider _StoryResetBtnCollider;

    // Account Data
    Collider _GameCenterCollider;
    /// <summary>
    /// Despite the GameCenter names, this row always shows the Google Plus icon and its click path
    /// maps a Google account.
    /// </summary>
    UISprite _GameCenterImage;
    UILabel _lblGameCenter;
    Collider _FaceBookCollider;
    UILabel _lblFaceBook;
    Collider _WeiboCollider;
    UILabel _lblWeibo;
    UILabel _lblNickName;
    UILabel _lblMemberNo;

    /// <summary>
    /// Recreated with both member numbers at zero on every ShowOptionUI call.
    /// </summary>
    public MappingInfo optionMappingInfo;
    /// <summary>
    /// Push flag values captured in ShowOptionUI; Clear compares them with GHGlobal to decide
    /// whether to send device info.
    /// </summary>
    bool _OriginalBossRaidAlarmValue;
    bool _OriginalUserMailAlarmValue;
    bool _OriginalGuildMailAlarmValue;
    bool _OriginalStageStaminaAlarmValue;

    // Info Data
    GameObject _CouponBtn;
    GameObject _RecommenderBtn;
    UILabel _lblClientVersion;

	/// <summary>
	/// Set at the end of SettingPrefabs so that the Find and GetComponent lookups run only once per
	/// instance.
	/// </summary>
	bool IsSettingPrefabs = false;
	/// <summary>
	/// Reset to false by AccountUIRefresh and read through GetisPlayedOnReceiveIsExistAccount.
	/// </summary>
	bool IsPlayedOnReceiveIsExistAccount;

	/// <summary>
	/// Index i holds the lit "On" sprite of button i+1; ChangeResolution and ChangeFrame activate
	/// only the entry whose index plus one matches the chosen level.
	/// </summary>
	GameObject[] resBtns = new GameObject[3];
	GameObject[] frameBtns = new GameObject[3];

	/// <summary>
	/// Holds member numbers for account mapping; in this class it is only created with zeros.
	/// </summary>
	public class MappingInfo
	{
		public long prevMemberNo;
		public long currentMemberNo;
	}
	#endregion

	#region Component Init
	/// <summary>
	/// Reparents the window under the object at the attribute's OrigianlPath on every call, then,
	/// on the first call only, caches every widget by hierarchy path. Any renamed prefab child
	/// makes the matching Find return null and throws at once.
	/// </summary>
	void SettingPrefabs()
	{
		GameObject rootTr = null;
		var attr = new NewOptionGVAttribute();

		// discriminate OrigianlPath.
		rootTr =  GameObject.Find(attr.OrigianlPath);

		// The reparenting runs before the early return, so a later open still attaches the window
		// to the current root if one exists.
		if(rootTr != null)
		{
			transform.SetParent(rootTr.transform);
		}

		// Widgets are already cached; repeating the lookups would only redo the same work.
		if (IsSettingPrefabs)
			return;

        // Common Tap Set
		_NoramlTapImage = transform.Find("Taps/Normal/Image").GetComponent<UISprite>();
		_NormalTapName = transform.Find("Taps/Normal/lblName").GetComponent<UILabel>();
		_NormalTapColider = transform.Find("Taps/Normal/Image").GetComponent<BoxCollider>();
		_GameTapImage = transform.Find("Taps/Game/Image").GetComponent<UISprite>();
		_GameTapName = transform.Find("Taps/Game/lblName").GetComponent<UILabel>();
		_AccountTapImage = transform.Find("Taps/Account/Image").GetComponent<UISprite>();
		_AccountTapName = transform.Find("Taps/Account/lblName").GetComponent<UILabel>();
		_AccountTapColider = transform.Find("Taps/Account/Image").GetComponent<BoxCollider>();
		_InfoTapImage = transform.Find("Taps/Info/Image").GetComponent<UISprite>();
		_InfoTapName = transform.Find("Taps/Info/lblName").GetComponent<UILabel>();
		_InfoTapColider = transform.Find("Taps/Info/Image").GetComponent<BoxCollider>();

        // Tap UI Set
        _NormalUI = transform.Find("NormalUI").gameObject;
        _GameUI = transform.Find("GameUI").gameObject;
        _AccountUI = transform.Find("AccountUI").gameObject;
        _InfoUI = transform.Find("InfoUI").gameObject;

        // Normal UI
        _StaminaCheckmark = transform.Find("NormalUI/Right/Stamina/Checkbox").GetComponent<UICheckbox>();
        _BossRaidCheckmark = transform.Find("NormalUI/Right/BossRaid/Checkbox").GetComponent<UICheckbox>();
        _UserMailCheckmark = transform.Find("NormalUI/Right/Mail/Checkbox").GetComponent<UICheckbox>();
        _GuildMailCheckmark = transform.Find("NormalUI/Right/Guild/Checkbox").GetComponent<UICheckbox>();
        _PushAlarmCheckmark = transform.Find("NormalUI/Right/PushAlarm/Checkbox").GetComponent<UICheckbox>();
        _NighttimePushCheckmark = transform.Find("NormalUI/Right/NighttimePush/Checkbox").GetComponent<UICheckbox>();

		_SliderBGSound = transform.Find("NormalUI/LeftTop/SliderBgSound").GetComponent<UISlider>();
		_BGSoundMute = transform.Find("NormalUI/LeftTop/SliderBgSound/SoundImage").GetComponent<UICheckbox>();
		
		_SliderEffectSound = transform.Find("NormalUI/LeftTop/SliderEffectSound").GetComponent<UISlider>();
		_EffectSoundMute = transform.Find("NormalUI/LeftTop/SliderEffectSound/SoundImage").GetComponent<UICheckbox>();
		
		_lblCurrLanguage = transform.Find("NormalUI/RightBot/BtnLanguage/SelectLanguageText").GetComponent<TextMesh>();

		_lblNighttimePush = transform.Find("NormalUI/Right/NighttimePush/Label").GetComponent<UILabel>();

		// Game UI
		_AllowPartyPlayInviteCheckmark = transform.Find("GameUI/LeftTop/Options/AllowPartyPlayInvite/Checkbox").GetComponent<UICheckbox>();
		_StaticPadCheckmark = transform.Find("GameUI/LeftTop/Options/StaticPad/Checkbox").GetComponent<UICheckbox>();
		_ChattingGamePuseCheckmark = transform.Find("GameUI/LeftTop/Options/ChattingGamePuase/Checkbox").GetComponent<UICheckbox>();
		_ClearAlarmCheckmark = transform.Find("GameUI/LeftTop/Options/ClearAlarm/Checkbox").GetComponent<UICheckbox>();
		_OptimizeCheckmark = transform.Find("GameUI/LeftTop/Options/Optimize/Checkbox").GetComponent<UICheckbox>();
		
		// Tab Stage Pattern
		_StageTypeBG = transform.Find("GameUI/Right/SceneTypes/Stage/BG").GetComponent<UISprite>();
		_InfiniteDungeonTypeBG = transform.Find("GameUI/Right/SceneTypes/infiniteDungeon/BG").GetComponent<UISprite>();
		_BossRaidTypeBG = transform.Find("GameUI/Right/SceneTypes/BossRaid/BG").GetComponent<UISprite>();
			
		_StageTypeName = transform.Find("GameUI/Right/SceneTypes/Stage/Label").GetComponent<UILabel>();
		_InfiniteDungeonTypeName = transform.Find("GameUI/Right/SceneTypes/infiniteDungeon/Label").GetComponent<UILabel>();
		_BossRaidTypeName = transform.Find("GameUI/Right/SceneTypes/BossRaid/Label").GetComponent<UILabel>();
			
		_StageTypeCollider = transform.Find("GameUI/Right/SceneTypes/Stage/BG").GetComponent<BoxCollider>(); 
		_InfiniteDungeonTypeCollider = transform.Find("GameUI/Right/SceneTypes/infiniteDungeon/BG").GetComponent<BoxCollider>(); 
		_BossRaidTypeCollider = transform.Find("GameUI/Right/SceneTypes/BossRaid/BG").GetComponent<BoxCollider>(); 
			
		// Tab Auto use Potion Pattern
		_AutoHPPotionGageEnable = transform.Find("GameUI/Right/AutoHPPotionGage/Enable").gameObject;
		_AutoSPPotionGageEnable = transform.Find("GameUI/Right/AutoSPPotionGage/Enable").gameObject;

		_AutoHPPotionGageDisable = transform.Find("GameUI/Right/AutoHPPotionGage/Disable").gameObject;
		_AutoSPPotionGageDisable = transform.Find("GameUI/Right/AutoSPPotionGage/Disable").gameObject;

		_AutoHPPotionGage = transform.Find("GameUI/Right/AutoHPPotionGage/Enable/Slider").GetComponent<UISlider>();
		_AutoSPPotionGage = transform.Find("GameUI/Right/AutoSPPotionGage/Enable/Slider").GetComponent<UISlider>();

		_lblAutoHPPotionGage = transform.Find("GameUI/Right/AutoHPPotionGage/Enable/CurrPersent").GetComponent<UILabel>();
		_lblAutoSPPotionGage = transform.Find("GameUI/Right/AutoSPPotionGage/Enable/CurrPersent").GetComponent<UILabel>();

		// Tab Curr Auto Skill Pattern
		_lblAutoSkillText = transform.Find("GameUI/Right/AutoSkilSetting/BtnAutoSkill/AutoSkillText").GetComponent<TextMesh>();

		// Tab Story Bottom Reset Btn Pattern
		_StoryResetBtnBG = transform.Find("GameUI/LeftBot/ResetBtn/BG").GetComponent<UISprite>();
		_lblStoryResetBtn = transform.Find("GameUI/LeftBot/ResetBtn/Label").GetComponent<UILabel>();

		_StoryResetBtnCollider = transform.Find("GameUI/LeftBot/ResetBtn/BG").GetComponent<BoxCollider>();

         

        // Account UI Set
        _GameCenterCollider = transform.Find("AccountUI/GameCenter/BG").GetComponent<Collider>();
        _GameCenterImage = transform.Find("AccountUI/GameCenter/Image").GetComponent<UISprite>();
        _lblGameCenter = transform.Find("AccountUI/GameCenter/label").GetComponent<UILabel>();

        _FaceBookCollider = transform.Find("AccountUI/FaceBook/BG").GetComponent<Collider>();
        _lblFaceBook = transform.Find("AccountUI/FaceBook/label").GetComponent<UILabel>();
        _WeiboCollider = transform.Find("AccountUI/Weibo/BG").GetComponent<Collider>();
        _lblWeibo = transform.Find("AccountUI/Weibo/label").GetComponent<UILabel>();

        _lblNickName = transform.Find("AccountUI/NickName/lblNickName").GetComponent<UILabel>();
        _lblMemberNo = transform.Find("AccountUI/MemberNo/lblMemberNo").GetComponent<UILabel>();

        // Info UI
        _CouponBtn = transform.Find("InfoUI/Coupon").gameObject;
        _RecommenderBtn = transform.Find("InfoUI/Recommender").gameObject;
        

        // The Korean service and privacy entries are switched on only for Korean and only if those
        // children exist; they are never switched off here.
        COUNTRY_LANGUAGE lang = CommonEnum.GetLanguage(Localization.LoadCurrentLanguage());

        if (lang == COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN)
        {
            var krServiceTr = transform.Find("InfoUI/kr_service");
            var krPrivateTr = transform.Find("InfoUI/kr_private");

            if (krServiceTr != null)
            {
                krServiceTr.gameObject.SetActive(true);
            }

            if (krPrivateTr != null)
            {
                krPrivateTr.gameObject.SetActive(true);
            }
        }

        // Called with an empty body; placing buttons needs no work at this point.
        ButtonPositioning();

        _lblClientVersion = transform.Find("InfoUI/ClientVersion/Label").GetComponent<UILabel>();

        // Both button arrays must be filled before ChangeSavedResolutionAndFrame runs, because
        // that call can index them when the singleton is active.
        resBtns[0] = transform.Find("NormalUI/LeftMid/Resolution/Btn1/BtnD_On").gameObject;
        resBtns[1] = transform.Find("NormalUI/LeftMid/Resolution/Btn2/BtnD_On").gameObject;
        resBtns[2] = transform.Find("NormalUI/LeftMid/Resolution/Btn3/BtnD_On").gameObject;

        frameBtns[0] = transform.Find("NormalUI/LeftMid/Graphics_Quality/Btn1/BtnD_On").gameObject;
        frameBtns[1] = transform.Find("NormalUI/LeftMid/Graphics_Quality/Btn2/BtnD_On").gameObject;
        frameBtns[2] = transform.Find("NormalUI/LeftMid/Graphics_Quality/Btn3/BtnD_On").gameObject;
		// Applies the stored resolution level (default 3) and the stored target frame rate, which
		// also lights the matching buttons.
		ChangeSavedResolutionAndFrame();

        // Set last, so an exception partway through leaves the flag false and the next open
        // retries the lookups.
        IsSettingPrefabs = true;
    }

    void ButtonPositioning()
    {
    }

	#endregion

	#region Message Function
    /// <summary>
    /// Opening sequence: hide the menu's guardian stone info, open with tween and closer, bind
    /// widgets, copy the parent's layer, snapshot push flags, reset mapping info, and draw the
    /// current tab.
    /// </summary>
    public void ShowOptionUI()
    {
		if(MenuBtnUI.instance)
		{
			MenuBtnUI.instance.HeroGuardianStoneInfoOff();
		}

        UIOpen(OPTION.UITween | OPTION.UICloser, MessageClose);

        // Must run after UIOpen and before anything that reads the cached widgets.
        SettingPrefabs();

        // Runs after SettingPrefabs because that method may change the parent whose layer is
        // copied here.
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);

        // These four values are the baseline Clear compares against; any toggle made while the
        // window is open counts as a change.
        _OriginalBossRaidAlarmValue = GHGlobal.instance.PushAlertBossRaid;
        _OriginalUserMailAlarmValue = GHGlobal.instance.PushAlertUserMail;
        _OriginalGuildMailAlarmValue = GHGlobal.instance.PushAlertGuildMail;
        _OriginalStageStaminaAlarmValue = GHGlobal.instance.PushAlertStageStamina;

        optionMappingInfo = new MappingInfo();
        optionMappingInfo.currentMemberNo = 0L;
        optionMappingInfo.prevMemberNo = 0L;

        RefreshTapUI();
    }

    /// <summary>
    /// Draws the tab strip and the active panel. Outside the menu scene it forces the Game tab,
    /// lowers tab alpha to 125 and disables the other tabs' colliders; in the menu the game type
    /// starts at Stage.
    /// </summary>
    void RefreshTapUI()
    {
		// Top common UI Refresh
		bool isMenu = (StagePropertie.GameMode == GHGlobal.GameMode.Menu);

		// WindowDungeon shares the Stage settings, so it is mapped to Stage before being used as a
		// settings key.
		_CurrGameType = StagePropertie.GameMode;
		if( _CurrGameType == GHGlobal.GameMode.WindowDungeon)
			_CurrGameType = GHGlobal.GameMode.Stage;

		if( isMenu == false )
		{
			_CurrTapType = TapType.Game;
		}
		else
		{
			// In the menu there is no running mode, so the Game tab opens on Stage settings.
			_CurrGameType = GHGlobal.GameMode.Stage;
		}
		
		// Example: outside the menu alpha is 125, so Normal, Account and Info headers draw at
		// about half opacity.
		byte alpha = (isMenu ? (byte)255 : (byte)125);

		Color32 MenuColorActive = new Color32(253, 177, 24, alpha);
		Color32 MenuColorDeActive = new Color32(222, 203, 180, alpha);
		Color32 MenuIconColor = new Color32(255, 255, 255, alpha);

		_NormalUI.SetActive(_CurrTapType == TapType.Normal);
		_NoramlTapImage.spriteName = ((_CurrTapType == TapType.Normal) ? "BtnTabAActive" : "BtnTabADeactive");
		_NormalTapName.color = (_CurrTapType == TapType.Normal ? MenuColorActive : MenuColorDeActive);
		_NoramlTapImage.color = MenuIconColor;
		_NormalTapColider.enabled = isMenu;

		_AccountUI.SetActive(_CurrTapType == TapType.Account);
		_AccountTapImage.spriteName = (_CurrTapType == TapType.Account ? "BtnTabAActive" : "BtnTabADeactive");
		_AccountTapName.color = (_CurrTapType == TapType.Account ? MenuColorActive : MenuColorDeActive);
		_AccountTapImage.color = MenuIconColor;
		_AccountTapColider.enabled = isMenu;

		_InfoUI.SetActive(_CurrTapType == TapType.Info);
		_InfoTapImage.spriteName = _CurrTapType == TapType.Info ? "BtnTabAActive" : "BtnTabADeactive";
		_InfoTapName.color = (_CurrTapType == TapType.Info ? MenuColorActive : MenuColorDeActive);
		_InfoTapImage.color = MenuIconColor;
		_InfoTapColider.enabled = isMenu;

		// Color32 is a struct, so the three tab labels above already hold copies with the reduced
		// alpha; this only makes the Game tab label fully opaque.
		MenuColorActive.a = MenuColorDeActive.a = 255;

		// The Game tab collider is never switched off here, which keeps it clickable in every
		// mode.
		_GameUI.SetActive(_CurrTapType == TapType.Game);
		_GameTapImage.spriteName = _CurrTapType == TapType.Game ? "BtnTabAActive" : "BtnTabADeactive";
		_GameTapName.color = (_CurrTapType == TapType.Game ? MenuColorActive : MenuColorDeActive);

		switch (_CurrTapType)
		{
        case TapType.Normal:  NormalUIRefresh();  break;
		case TapType.Game:    GameUIRefresh();    break;
		case TapType.Account: AccountUIRefresh(); break;
		case TapType.Info:    InfoUIRefresh();    break;
		}
    }

    /// <summary>
    /// Loads the Normal tab from global state; a missing night-push or push key reads as 1, so both
    /// show checked until the user turns them off.
    /// </summary>
    void NormalUIRefresh()
    {
		var isKorean = IsUserLanguageKorean();
		_lblNighttimePush.transform.parent.gameObject.SetActive(isKorean);

        _StaminaCheckmark.isChecked = GHGlobal.instance.PushAlertStageStamina;
        _BossRaidCheckmark.isChecked = GHGlobal.instance.PushAlertBossRaid;
        _UserMailCheckmark.isChecked=GHGlobal.instance.PushAlertUserMail;
        _GuildMailCheckmark.isChecked=GHGlobal.instance.PushAlertGuildMail;
        _NighttimePushCheckmark.isChecked=MyExtensions.ToBool(PlayerPrefs.GetInt(Keys.AllowNightPush, 1));
		_PushAlarmCheckmark.isChecked = MyExtensions.ToBool(PlayerPrefs.GetInt(Keys.AllowPush, 1));

		_BGSoundMute.isChecked = GHGlobal.instance.IsBGSoundMute;
		_EffectSoundMute.isChecked = NGUITools.IsEffectSoundMute;
		
		_SliderBGSound.sliderValue = GHGlobal.instance.BGSoundVolume;
		_SliderEffectSound.sliderValue = GHGlobal.instance.EffectSoundVolume;

		SetTextSelectedLanguage(CommonEnum.GetLanguage(Localization.LoadCurrentLanguage()));
    }

    void GameUIRefresh()
    {
        // The stored auto mode is an int per game type and is cast straight to the popup's
        // SelectAutoMode enum.
        _CurrAutoType = (AutoSkillSelectPopup.SelectAutoMode)GHGlobal.instance.GetAutoModeValue(_CurrGameType);

        RefreshCheckmark();
        RefreshGameTypeTapUI();
		RefreshStoryResetBtn();
		RefreshAutoUsePotionGage();
		RefreshCurrAutoSkillText();
    }

	/// <summary>
	/// Story reset is allowed only in the menu scene; elsewhere the button is dimmed and its
	/// collider disabled so clicks do nothing.
	/// </summary>
	void RefreshStoryResetBtn()
	{
		if(StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			Color32 bgColor = new Color32(255,255,255,255);

			_StoryResetBtnBG.color = bgColor;
			_lblStoryResetBtn.color = bgColor;

			_StoryResetBtnCollider.enabled = true;
		}
		else
		{
			Color32 bgColor = new Color32(255,255,255,100);
			
			_StoryResetBtnBG.color = bgColor;
			_lblStoryResetBtn.color = bgColor;
			
			_StoryResetBtnCollider.enabled = false;
		}
	}

    void RefreshCheckmark()
    {
        _AllowPartyPlayInviteCheckmark.isChecked = GHGlobal.instance.EnableAllowParytyPlayInvite;
        _StaticPadCheckmark.isChecked = GHGlobal.instance.FixPad;
        _ChattingGamePuseCheckmark.isChecked = GHGlobal.instance.PauseInChatting;
        _ClearAlarmCheckmark.isChecked = GHGlobal.instance.StageClearVibrate;
        // DestroyUI is inverted for display: DestroyUI false shows the Optimize box checked, and
        // MessageOptimize writes the inverse back.
        _OptimizeCheckmark.isChecked = !GHGlobal.DestroyUI;
    }

    /// <summary>
    /// Highlights the button for _CurrGameType with "BtnD_On" and a white label, and grays the
    /// others. In the menu all three can be clicked; elsewhere only the button matching the current
    /// type can.
    /// </summary>
    void RefreshGameTypeTapUI()
    {
        Color32 menuColorActive = new Color32(255, 255, 255, 255);
        Color32 menuColorDeActive = new Color32(200, 200, 200, 255);

        // 탭 배경 스프라이트

        _StageTypeBG.spriteName = (_CurrGameType == GHGlobal.GameMode.Stage ? "BtnD_On" : "BtnD_Off");
        _InfiniteDungeonTypeBG.spriteName = (_CurrGameType == GHGlobal.GameMode.UnderPrison || _CurrGameType == GHGlobal.GameMode.InfiniteWar ? "BtnD_On" : "BtnD_Off");
        _BossRaidTypeBG.spriteName = (_CurrGameType == GHGlobal.GameMode.BossRaid ? "BtnD_On" : "BtnD_Off");

        // 컬러 적용, 이름

        _StageTypeName.color = (_CurrGameType == GHGlobal.GameMode.Stage ? menuColorActive : menuColorDeActive);
        _InfiniteDungeonTypeName.color = (_CurrGameType == GHGlobal.GameMode.UnderPrison || _CurrGameType == GHGlobal.GameMode.InfiniteWar ? menuColorActive : menuColorDeActive);
        _BossRaidTypeName.color = (_CurrGameType == GHGlobal.GameMode.BossRaid ? menuColorActive : menuColorDeActive);

        // 콜리더 셋

		if(StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			_StageTypeCollider.enabled = true;
			_InfiniteDungeonTypeCollider.enabled = true;
			_BossRaidTypeCollider.enabled = true;
		}
		else
		{
			_StageTypeCollider.enabled = (_CurrGameType == GHGlobal.GameMode.Stage);
			// UnderPrison and InfiniteWar both count as the infinite-dungeon button, so either
			// enables it.
			_InfiniteDungeonTypeCollider.enabled = (_CurrGameType == GHGlobal.GameMode.UnderPrison || _CurrGameType == GHGlobal.GameMode.InfiniteWar);
			_BossRaidTypeCollider.enabled = (_CurrGameType == GHGlobal.GameMode.BossRaid);
		}
    }

	/// <summary>
	/// Shows the HP and SP threshold sliders for the selected game type and writes their percentage
	/// labels; InfiniteWar shows the disabled versions and returns before touching the sliders.
	/// </summary>
	void RefreshAutoUsePotionGage()
	{	
		if(_CurrGameType == GHGlobal.GameMode.InfiniteWar)
		{
			_AutoHPPotionGageEnable.SetActive(false);
			_AutoSPPotionGageEnable.SetActive(false);

			_AutoHPPotionGageDisable.SetActive(true);
			_AutoSPPotionGageDisable.SetActive(true);

			return;
		}
		else
		{
			_AutoHPPotionGageEnable.SetActive(true);
			_AutoSPPotionGageEnable.SetActive(true);
			
			_AutoHPPotionGageDisable.SetActive(false);
			_AutoSPPotionGageDisable.SetActive(false);
		}


		float hpPersentValue = GHGlobal.instance.GetAutoModeHPPotionValue(_CurrGameType);
		float spPersentValue = GHGlobal.instance.GetAutoModeSPPotionValue(_CurrGameType);
		
		_AutoHPPotionGage.sliderValue = hpPersentValue;
		_AutoSPPotionGage.sliderValue = spPersentValue;

		// Label value = slider × 0.701 × 100, cut to an int; for example a slider at 0.5 gives
		// 35.05, shown as "35 %".
		_lblAutoHPPotionGage.text = string.Format ("{0} %", (int)(hpPersentValue * maxAutoPotionValue * 100));
		_lblAutoSPPotionGage.text = string.Format ("{0} %", (int)(spPersentValue * maxAutoPotionValue * 100));
	}
    
	/// <summary>
	/// Maps each auto mode to its localized text key; a value outside the four cases leaves the
	/// previous text in place.
	/// </summary>
	void RefreshCurrAutoSkillText()
	{
		switch(_CurrAutoType)
		{
		case AutoSkillSelectPopup.SelectAutoMode.None :
		{
			_lblAutoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text1");
			break;
		}
		case AutoSkillSelectPopup.SelectAutoMode.Hunter :
		{
			_lblAutoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text2");
			break;
		}	
		case AutoSkillSelectPopup.SelectAutoMode.Guardian :
		{
			_lblAutoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text3");
			break;
		}

		case AutoSkillSelectPopup.SelectAutoMode.All :
		{
			_lblAutoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text4");
			break;
		}
		}
	}

    /// <summary>
    /// Each visit to the Account tab clears the existing-account flag and resets the mapping
    /// attempt type to Guest before drawing the nickname, member number and link buttons.
    /// </summary>
    void AccountUIRefresh()
    {
        IsPlayedOnReceiveIsExistAccount = false;
        GHGlobal.platformMappingTryType = GHGlobal.PlatformMappingType.Guest;
 
        // NGUI color markup: the caption is drawn in B39876 and the value in white.
        _lblNickName.text = string.Format("[B39876]{0}[-] [ffffff]{1}[-]", GetLoc.Get("닉네임"), GHGlobal.UserName);
        _lblMemberNo.text = string.Format("[B39876]{0}[-] [ffffff]{1}[-]", GetLoc.Get("회원번호"), GHGlobal.UserUID);

        SetAccountMapIcon();
    }

    /// <summary>
    /// Hides the coupon and recommender buttons when GHGlobal turns those features off and shows
    /// them otherwise, then writes the localized client version label.
    /// </summary>
    void InfoUIRefresh()
    {
		if (!GHGlobal.instance.useCouponSystem && _CouponBtn != null)
		{
            _CouponBtn.SetActive(false);
		}
        else
        {
            _CouponBtn.SetActive(true);
        }

		if (!GHGlobal.instance.useRecommendFriend && _RecommenderBtn != null)
		{
            _RecommenderBtn.SetActive(false);
		}
        else
        {
            _RecommenderBtn.SetActive(true);
        }

        _lblClientVersion.text = string.Format("{0} {1}", GetLoc.Get("_ClientVersion"), ServerMessage.instance.GetGameVersion());
    }

	/// <summary>
	/// Reads the language in effect before switching so that the server is told, and RaidGuardian
	/// cleared, only when the choice actually differs. The tab redraw is deferred to the next frame
	/// through InitCo.
	/// </summary>
	public void SetLanguage(COUNTRY_LANGUAGE cOUNTRY_LANGUAGE)
	{
		var langType = CommonEnum.GetLanguage(Localization.LoadCurrentLanguage()) ;

		// Language names written here are the strings IsUserLanguageKorean and
		// GHGlobal.GetCountryCode read back; an enum value without a case leaves currentLanguage
		// unchanged.
		switch (cOUNTRY_LANGUAGE)
		{
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN:
			Localization.instance.currentLanguage = "Korean";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH:
			Localization.instance.currentLanguage = "English";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE:
			Localization.instance.currentLanguage = "Japanese";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S:
			Localization.instance.currentLanguage = "ChineseS";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T:
			Localization.instance.currentLanguage = "ChineseT";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI:
			Localization.instance.currentLanguage = "Thai";
			break;
		}

		SetTextSelectedLanguage(cOUNTRY_LANGUAGE);

		if (langType != cOUNTRY_LANGUAGE)
		{
			ServerMessage.instance.SetLanguage(cOUNTRY_LANGUAGE);
			GHGlobal.RaidGuardian = null;
		}

		StartCoroutine(InitCo());
	}

	/// <summary>
	/// Waits one frame, then redraws the tabs with the new language and, if the top menu exists,
	/// restarts its ad text.
	/// </summary>
	IEnumerator InitCo()
	{
		yield return null;

		RefreshTapUI();

		if(MenuBtnTopUI.instance != null)
		{
			MenuBtnTopUI.instance.PlayAdTextCo ();
		}
	}

    /// <summary>
    /// Confirm callback that turns off GUI text and closes the window; the answer is ignored.
    /// </summary>
    public void OptionGVClose(ConfirmUI.QueryType queryType)
    {
        GHGlobal.instance.SetEnableGuiText(false);
        MessageClose();
    }

    /// <summary>
    /// Closes the account load/save window if present and this window, then restarts the game with
    /// false.
    /// </summary>
    public void OptionGVCloseFaceBookUserCancle(ConfirmUI.QueryType queryType)
    {
        if (AccountLoadNSave.instance != null)
        {
            AccountLoadNSave.instance.MessageClose();
        }

        MessageClose();

		GHGlobal.ReStartGuardianHunter(false);
    }

	/// <summary>
	/// Shows each language's name in its own script; an unlisted value keeps the old text.
	/// </summary>
	void SetTextSelectedLanguage(COUNTRY_LANGUAGE cOUNTRY_LANGUAGE)
	{
		switch (cOUNTRY_LANGUAGE)
		{
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN:
			_lblCurrLanguage.text = "한국어";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH:
			_lblCurrLanguage.text = "English";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE:
			_lblCurrLanguage.text = "日本語";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S:
			_lblCurrLanguage.text = "简体中文";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T:
			_lblCurrLanguage.text = "繁體中文";
			break;
		case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI:
			_lblCurrLanguage.text = "ภาษาไทย";
			break;
		}
	}

	/// <summary> 한국어인 경우 true, 아니면 false
	/// </summary>
	public static bool  IsUserLanguageKorean()
	{
		// Compares against the exact string SetLanguage assigns for Korean.
		return Localization.instance.currentLanguage == "Korean" ? true : false;
	}

	/// <summary>
	/// Stores the chosen auto mode under the game type being edited, not the running one, then
	/// updates the label.
	/// </summary>
	public void SelectSkill(AutoSkillSelectPopup.SelectAutoMode _selectAutoMode)
	{
		_CurrAutoType = _selectAutoMode;
		GHGlobal.instance.SetAutoModeValue((int)_CurrAutoType, _CurrGameType);
		
		RefreshCurrAutoSkillText();
	}
	#endregion

	#region Account UI
	/// <summary>
	/// Sets the label and clickability of each link button from the current login type: the
	/// provider in use is shown as linked in e5a200 with its collider off, and the others show a
	/// white link prompt.
	/// </summary>
	void SetAccountMapIcon()
	{
		// 아이콘은 공통으로 구글 플러스
		_GameCenterImage.spriteName = "iconGooglePlus";

        switch (GuardianHunterSDKManager.instance.currentLoginType)
        {
            case GuardianHunterSDKManager.GHLoginType.TROLL_GAMECENTER:
				_GameCenterCollider.enabled = false;
                _lblGameCenter.text = string.Format("[e5a200]{0}[-]", GetLoc.Get("OptionGV_gNGText_IOS2"));//"계정연결 완료"
                
                _FaceBookCollider.enabled = true;
				_lblFaceBook.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_facebookText1"));//"연동 하기"
				
				_WeiboCollider.enabled = true;
				_lblWeibo.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_gNGText_WeiboLogin"));//"로그인"
                break;
            case GuardianHunterSDKManager.GHLoginType.TROLL_GOOGLE:
				_GameCenterCollider.enabled = false;
				_lblGameCenter.text = string.Format("[e5a200]{0}[-]", GetLoc.Get("OptionGV_gNGText_AOS2"));//"계정연결 완료"

				_WeiboCollider.enabled = true;
				_lblWeibo.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_gNGText_WeiboLogin"));//"로그인"
                
				_FaceBookCollider.enabled = true;
				_lblFaceBook.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_facebookText1"));//"연동 하기"
                break;
            case GuardianHunterSDKManager.GHLoginType.TROLL_FACEBOOK:
                _FaceBookCollider.enabled = false;
				_lblFaceBook.text = string.Format("[e5a200]{0}[-]", GetLoc.Get("OptionGV_facebookText2"));//"계정연결 완료"
				
                _GameCenterCollider.enabled = true;
                _lblGameCenter.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_gNGText_AOS1"));//"연동 하기"

				_WeiboCollider.enabled = true;
                _lblWeibo.text = string.Format("[ffffff]{0}[-]",GetLoc.Get("OptionGV_gNGText_WeiboLogin"));//"로그인"
                break;
            // For a guest login the Weibo row is left as it was.
            case GuardianHunterSDKManager.GHLoginType.TROLL_GUEST:
                _GameCenterCollider.enabled = true;
                _lblGameCenter.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_gNGText_AOS1"));//"연동 하기"
                _FaceBookCollider.enabled = true;
				_lblFaceBook.text = string.Format("[ffffff]{0}[-]", GetLoc.Get("OptionGV_facebookText1"));//"연동 하기"
                break;
        }
    }

    public bool GetisPlayedOnReceiveIsExistAccount()
    {
        Debug.Log("isPlayedOnReceiveIsExistAccount = " + IsPlayedOnReceiveIsExistAccount);
        return IsPlayedOnReceiveIsExistAccount;
    }

    /// <summary>
    /// Retries the last mapping attempt: Facebook if that was the tried type, otherwise the Google
    /// path through MessageGameCenter.
    /// </summary>
    void ReLoginAndReMapping()
    {
        Debug.Log("ReLoginAndReMapping");
        if (GHGlobal.platformMappingTryType == GHGlobal.PlatformMappingType.FaceBook)
        {
            MessageFaceBook();
        }
        else
        {
            MessageGameCenter();
        }                    
    }

    /// <summary>
    /// Deletes the account only on a Yes answer; talk state is cleared first, and the server reply
    /// bytes are not read before WithdrawAccountCB runs.
    /// </summary>
    public void WithdrawAccount(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            TalkProcess.instance.TalkClear();
            ServerMessage.instance.DeleteAccount(Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_REDIS_INFO, (byte[] datas) =>
				{
					WithdrawAccountCB();
				} );
        }
    }

    /// <summary>
    /// 탈퇴가 완료되었음을 알림
    /// </summary>
    public void WithdrawAccountCB()
    {
        // Resets the first-login pref to 0, then closes this window; the only exit from the
        // completion dialog is GameExit.
        PlayerPrefs.SetInt("GuardianHunterFirstLogin", 0);

        MessageClose();
        
        ConfirmUI.ShowOnlyConfirm(GameExit, GetLoc.Get("계정탈퇴_타이틀"), GetLoc.Get("계정탈퇴완료_내용"), Modalable.ModalType.Modal);
    }

    /// <summary>
    /// 게임 종료
    /// </summary>
    void GameExit(ConfirmUI.QueryType queryType)
    {
        GHGlobal.GameClose();
    }    

    /// <summary>
    /// 변경된 닉네임으로 갱신
    /// </summary>
    public void RefreshUserNickName()
    {
        _lblNickName.text = string.Format("[B39876]{0}[-] [ffffff]{1}[-]", GetLoc.Get("닉네임"), GHGlobal.UserName);
    }
	#endregion

    #region Message Function
    /// <summary>
    /// Each tab handler sets the target tab and redraws everything through RefreshTapUI.
    /// </summary>
    void MessageNormalTap()
    {
        _CurrTapType = TapType.Normal;

        RefreshTapUI();
    }

    void MessageGameTap()
    {
        _CurrTapType = TapType.Game;

        RefreshTapUI();
    }

    void MessageAccountTap()
    {
        _CurrTapType = TapType.Account;

        RefreshTapUI();
    }

    void MessageInfoTap()
    {
        _CurrTapType = TapType.Info;

        RefreshTapUI();
    }

	/// <summary>
	/// Stores the new effect volume globally, then tells every active AudioVolumeController to
	/// reapply it; controllers that are inactive now pick it up only when they next apply volume.
	/// </summary>
	void OnEffectSoundSliderChange(float value)
	{
		GHGlobal.instance.EffectSoundVolume = value;
		
		var audios = NGUITools.FindActive<AudioVolumeController>();
		
		for (var i = 0; i < audios.Length; i++)
		{
			audios[i].ChangeEffectGlobalVolume();
		}
	}

	void OnBgSoundSliderChange(float value)
	{
		GHGlobal.instance.BGSoundVolume = value;

		var audios = NGUITools.FindActive<AudioVolumeController>();

		for (var i = 0; i < audios.Length; i++)
		{
			audios[i].ChangeBgmGlobalVolume();
		}
	}

	/// <summary>
	/// Mute flags follow the same pattern as the sliders: update the global value, then push it to
	/// each active controller.
	/// </summary>
	void MessageSoundMuteClick(bool b)
    {
		NGUITools.IsEffectSoundMute = b;

		var audios = NGUITools.FindActive<AudioVolumeController>();
		
		for (var i = 0; i < audios.Length; i++)
		{
			audios[i].ChangeEffectGlobalVolume();
		}
    }

	void MessageBGMMuteClick(bool b)
	{
		GHGlobal.instance.IsBGSoundMute = b;

		var audios = NGUITools.FindActive<AudioVolumeController>();

		for (var i = 0; i < audios.Length; i++)
		{
			audios[i].ChangeBgmGlobalVolume();
		}
	}

	void MessageShowSort()
	{
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("언어선택창 띄우기");
        }
		SelectLanguageWindow.instance.Init();
	}

    /// <summary>
    /// Updates the global flag and shows a confirmation balloon; the server hears of the change
    /// only when Clear runs.
    /// </summary>
    void MessageStaminaPush(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessagePushNotiStamina : " + isChecked);
        }

        GHGlobal.instance.PushAlertStageStamina = isChecked;

		if(isChecked == true)
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("스태미나 알람을 켰습니다"),new Vector3(165, 56, 0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("스태미나 알람을 껐습니다"),new Vector3(165, 56, 0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
    }

    void MessageBossRaidPush(bool isChecked)
	{
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessagePushAlertBossRaid : " + isChecked);
        }

        GHGlobal.instance.PushAlertBossRaid = isChecked;

        if (isChecked == true)
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("보스레이드 알람을 켰습니다"),new Vector3(165, 56, 0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("보스레이드 알람을 껐습니다"),new Vector3(165, 56, 0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }

		// Sends the new state to the push service as a "True"/"False" tag, separate from the
		// server update in Clear.
		OneSignal.SendTag("bossraid", isChecked.ToString());
    }

    void MessageMailPush(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessagePushAlertUserMail : " + isChecked);
        }

        GHGlobal.instance.PushAlertUserMail = isChecked;

        if (isChecked == true)
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_On_Alert_UserMail_"),new Vector3(165,15,0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_Off_Alert_UserMail_"),new Vector3(165,15,0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }

		OneSignal.SendTag("mail", isChecked.ToString());
    }

    void MessageGuildPush(bool isChecked)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessagePushAlertGuildMail : " + isChecked);
        }

        GHGlobal.instance.PushAlertGuildMail = isChecked;

        if (isChecked == true)
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_On_Alert_GuildMail_"),new Vector3(165,15,0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }
        else
        {
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("_Off_Alert_GuildMail_"),new Vector3(165,15,0),2,48,ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        }

		OneSignal.SendTag("guild", isChecked.ToString());
    }

    /// <summary>
    /// Stored as an int in PlayerPrefs, matching how NormalUIRefresh reads it back with a default
    /// of 1.
    /// </summary>
    void MessageNighttimePush(bool isChecked)
    {
        PlayerPrefs.SetInt(Keys.AllowNightPush, MyExtensions.ToInt(isChecked));

		OneSignal.SendTag("night", isChecked.ToString());
    }

	/// <summary>
	/// Turns the push service subscription on or off directly, besides storing the choice locally.
	/// </summary>
	void MessagePushAlarm(bool isChecked)
	{
		PlayerPrefs.SetInt(Keys.AllowPush, MyExtensions.ToInt(isChecked));

		OneSignal.SetSubscription(isChecked);
	}

    void MessageAllowParyPlayInvite(bool b)
    {
        GHGlobal.instance.EnableAllowParytyPlayInvite = b;
    }

    void MessageOutLine(bool b)
    {
        GHGlobal.instance.EnableOutLine = b;
    }

    void MessageStaticPad(bool b)
    {
        GHGlobal.instance.FixPad = b;
    }

    void MessageChattingGamePuase(bool b)
    {
        GHGlobal.instance.PauseInChatting = b;
    }

    void MessageClearAlarm(bool b)
    {
        GHGlobal.instance.StageClearVibrate = b;
    }

    void MessageOptimize(bool b)
    {
        // Stored inverted; see RefreshCheckmark.
        GHGlobal.DestroyUI = !b;
    }

    /// <summary>
    /// Asks for confirmation first; StoryReset only clears talk progress on Yes.
    /// </summary>
    void MessageStoryReset()
    {
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(StoryReset, GetLoc.Get("스토리초기화_Title"), GetLoc.Get("스토리초기화_Explanation"),Modalable.ModalType.Modal);
    }

    void StoryReset(ConfirmUI.QueryType _confirm)
    {
        if (_confirm == ConfirmUI.QueryType.Yes)
        {
            TalkProcess.instance.TalkClear();
        }
    }

    /// <summary>
    /// The scene-type buttons change only the game type being edited and then redraw the whole Game
    /// tab with that type's values.
    /// </summary>
    void MessageStageType()
    {
        _CurrGameType = GHGlobal.GameMode.Stage;
        GameUIRefresh();
    }

    void MessageinfiniteDungeonType()
    {
        _CurrGameType = GHGlobal.GameMode.UnderPrison;

        // While InfiniteWar is running, the shared infinite-dungeon button edits InfiniteWar
        // settings instead of UnderPrison.
        if (StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar)
        {
            _CurrGameType = GHGlobal.GameMode.InfiniteWar;
        }

        GameUIRefresh();
    }

    void MessageBossRaidType()
    {
        _CurrGameType = GHGlobal.GameMode.BossRaid;
        GameUIRefresh();
    }

    void MessageShowAutoSkilSelectPopup()
    {
        // Passes the mode and game type so the popup can call SelectSkill back for the right key.
        AutoSkillSelectPopup.instance.Init(_CurrAutoType, _CurrGameType);
	}
 
	/// <summary>
	/// Saves the slider value for the edited game type. At exactly 1 the label is built from
	/// maxAutoPotionValue alone, giving 70 %; otherwise value × 0.701 × 100 is cut to an int, so
	/// 0.8 shows 56 %.
	/// </summary>
	void OnHPPotionPersendSliderChange(float value)
	{
		GHGlobal.instance.SetAutoModeHPPotionValue(value, _CurrGameType);

		if(value != 1)
		{
			_lblAutoHPPotionGage.text = string.Format ("{0} %", (int)(value * maxAutoPotionValue * 100));
		}
		else
		{
			_lblAutoHPPotionGage.text = string.Format ("{0} %",  (int)(maxAutoPotionValue * 100));
		}
	}

	void OnSPaPotionPersendSliderChange(float value)
    {		
		GHGlobal.instance.SetAutoModeSPPotionValue(value, _CurrGameType);

		if(value != 1)
		{
			_lblAutoSPPotionGage.text = string.Format ("{0} %", (int)(value * maxAutoPotionValue * 100));
		}
		else
		{
			_lblAutoSPPotionGage.text = string.Format ("{0} %", (int)(maxAutoPotionValue * 100));
		}
    }

    #region Account Message Function
    /// <summary>
    /// Marks the attempt as Guest and starts Google account mapping through the SDK manager.
    /// </summary>
    void MessageGameCenter()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageGoogle and GameCenter");
        }

        GHGlobal.platformMappingTryType = GHGlobal.PlatformMappingType.Guest;
        
        ReMappingGoogle();
    }
    
    /// <summary>
    /// Starts Game Center account mapping through the SDK manager.
    /// </summary>
    void ReMappingIOSGameCenter()
    {
        GuardianHunterSDKManager.instance.SetIDP(GuardianHunterSDKManager.GHLoginType.TROLL_GAMECENTER, GuardianHunterSDKManager.ProcessType.Mapping);
    }

    void ReMappingGoogle()
    {
        GuardianHunterSDKManager.instance.SetIDP(GuardianHunterSDKManager.GHLoginType.TROLL_GOOGLE, GuardianHunterSDKManager.ProcessType.Mapping);
    }

    /// <summary>
    /// Records Facebook as the attempted type so ReLoginAndReMapping can repeat this path.
    /// </summary>
    void MessageFaceBook()
    {
        Debug.Log("OptionGV MessageFacebook");
        GHGlobal.platformMappingTryType = GHGlobal.PlatformMappingType.FaceBook;

        GuardianHunterSDKManager.instance.SetIDP(GuardianHunterSDKManager.GHLoginType.TROLL_FACEBOOK,GuardianHunterSDKManager.ProcessType.Mapping);	
    }

    void MessageNickNameChange()
    {
        NickNameChangeWindow.instance.OpenUI(NickNameChangeWindow.UIType.UserNickName);
    }

    /// <summary>
    /// A guild state of 1 blocks withdrawal with a notice; otherwise the nickname window opens in
    /// deactivate-account mode.
    /// </summary>
    void MessageDeactiveateAccount()
    {
        // 계정 탈퇴하려고 하는데 유저가 길드 가입상태일 때 바로 나가도록 처리
        if (GuildManager.instance.UserGuildInfo.nState == 1)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("계정탈퇴_타이틀"), GetLoc.Get("계정탈퇴_길드있음"), Modalable.ModalType.Modal);
            return;
        }

        NickNameChangeWindow.instance.OpenUI(NickNameChangeWindow.UIType.DeactivateAccount);
    }
    #endregion

    #region Information Message Function

    void MessageGoQuestion()
    {
		// Opens an email composer whose body is filled with the user's UID and nickname.
		EtceteraUtil.showEmailComposer("support@game-help.example",GetLoc.Get("문의내용"),GetLoc.Get("1대1문의 내용",GHGlobal.instance.userInfo.userUID,GHGlobal.instance.userInfo.nickName),false);
    }

    void MessageGoKrService()
    {
        AgreeUI.ShowKrServiceAgree();
    }

    void MessageGoKrPrivate()
    {
        AgreeUI.ShowKrPrivateAgree();
    }

    void MessageLicense()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageLicense");
        }

        LicenseInfo.instance.Init();
    }

    void MessageGoGameInfo()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageGameInfo");
        }

        GameInfoWindow.instance.Init();
    }

    /// <summary>
    /// Static so it can be called without the window. With no Localization it opens the first URL
    /// stored under the fixed "100" code; otherwise it uses the country code for the current
    /// language.
    /// </summary>
    public static void MessageGoCafe()
    {
        if (Localization.instance == null)
        {
            string url = CodeMGR.GetCode("공식카페", "100", true)[0];

            GHGlobal.OpenWebView(url, GetLoc.Get("커뮤니티"));
        }
        else
        {
            string countryCode = GHGlobal.GetCountryCode(Localization.instance.currentLanguage);

            string url = CodeMGR.GetCode("공식카페", countryCode, true)[0];

            GHGlobal.OpenWebView(url, GetLoc.Get("공식카페_urlTitle"));
        }
    }

    void MessageGoCustomer()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageCustomer");
        }

        NaverCafeManager.ExecuteHome();
    }

    void MessageGoCoupon()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageCoupon");
        }

        CouponUI.instance.Init(CouponUI.CouponUIType.Coupon,false);        
    }

    void MessageGoRecommender()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageRecommender");
        }

        CouponUI.instance.Init(CouponUI.CouponUIType.recommender,false);
    }
    #endregion

    #region close

	/// <summary>
	/// Closes the auto-skill popup first if it is open, then runs the base close, which calls
	/// Clear.
	/// </summary>
	public void MessageClose()
    {
        if (AutoSkillSelectPopup.IsActive)
        {
            AutoSkillSelectPopup.instance.MessageClose();
        }

        UIClose();
    }

    /// <summary>
    /// Close-time cleanup: closes any balloon message, turns off the mapping wait UI, and sends
    /// device info once if any of the four snapshotted push flags differ; returns true in every
    /// case.
    /// </summary>
    protected  override bool  Clear()
    {
		if(ShortTimeMessageGuardianOverLap.IsActive)
		{
			ShortTimeMessageGuardianOverLap.instance.Close();
		}

		ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);

		// 즉시 알람 체크박스 이벤트 값의 변경사항이 있다면 서버로 값을 전송한다

        bool isChanged = false;

        // The four checks only OR into one flag, so several changes still cause a single
        // SendDeviceInfo.
        if (_OriginalStageStaminaAlarmValue != GHGlobal.instance.PushAlertStageStamina)
        {
            isChanged = true;
        }

        if (_OriginalBossRaidAlarmValue != GHGlobal.instance.PushAlertBossRaid)
        {
            isChanged = true;
        }

        if (_OriginalUserMailAlarmValue != GHGlobal.instance.PushAlertUserMail)
        {
            isChanged = true;
        }

        if (_OriginalGuildMailAlarmValue != GHGlobal.instance.PushAlertGuildMail)
        {
            isChanged = true;
        }

        if (isChanged)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("푸시 알람값 변경되었음, 서버로 보내야함");
            }

            ServerMessage.instance.SendDeviceInfo();
        }

		return true;
    }
    #endregion

	#region 해상도 조절 코드
    /// <summary>
    /// Resolution buttons pass levels 1 to 3 (low, mid, max) to ChangeResolution.
    /// </summary>
    void MessageResolution1()
    {
        ChangeResolution(1);
    }
    void MessageResolution2()
    {
        ChangeResolution(2);
    }
    void MessageResolution3()
    {
        ChangeResolution(3);
    }
	void MessageFrame1()
	{
		ChangeFrame(NewOptionGV.FrameLow);
	}
	void MessageFrame2()
	{
		ChangeFrame(NewOptionGV.FrameMid);
	}
    void MessageFrame3()
    {
		ChangeFrame(NewOptionGV.FrameHigh);
    }
    /// <summary>
    /// Persisted resolution level; a missing key gives 3, the highest level. Every write saves
    /// PlayerPrefs at once.
    /// </summary>
    public static int CustomResolusion
    {
        get
        {
			int defualt = 3;
            return PlayerPrefs.GetInt("CustomResolusion", defualt);
        }
        set
        {
            PlayerPrefs.SetInt("CustomResolusion", value);
			PlayerPrefs.Save();
        }
    }
	/// <summary>
	/// Zero means not yet loaded; the getter fills it from PlayerPrefs or the current screen
	/// height.
	/// </summary>
	static int maxHeight = 0;
	public static int MaxHeight
    {
        get
        {
			// Example: on first run with no saved key and a 1080-pixel screen, the private setter
			// stores and saves 1080 because 1080 > 0.
			if(maxHeight == 0)
			{
				if (false == PlayerPrefs.HasKey("ScreenMaxHeight"))
				{
					MaxHeight = Screen.height;
				}
				else
				{
					maxHeight = PlayerPrefs.GetInt("ScreenMaxHeight", Screen.height);
				}
			}

            return maxHeight;
        }
		private set
        {
			// Only ever raises the stored maximum; a smaller or equal height is ignored.
			if (value <= maxHeight)
				return;
			
			maxHeight = value;
            PlayerPrefs.SetInt("ScreenMaxHeight", maxHeight);
			PlayerPrefs.Save();
        }
    }

	/// <summary>
	/// Reapplies the saved resolution level and GHGlobal's target frame rate, for example after the
	/// window binds its buttons.
	/// </summary>
	public static void ChangeSavedResolutionAndFrame()
	{
		ChangeResolution(CustomResolusion);
		ChangeFrame(GHGlobal.TargetFrameRate);
	}
	/// <summary>
	/// 해상도 높이를 작을수록 퀄리티가 낮고 부가 연산을 줄일수 있음
	/// </summary>
	/// <param name="v"></param>
    public static void ChangeResolution(int v)
    {
		// Heights in pixels for the three levels; with a resolution list they are replaced from
		// it, and without one max comes from MaxHeight.
		int low = 640;
		int mid = 640;
        int max = 640;

		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		sb.AppendLine("Valid Resolution");

		// Every listed resolution is written to the log text built in sb.
		var resolutionses = Screen.resolutions;
		if(resolutionses.Length > 0)
		{
			foreach(var res in resolutionses)
			{
				if(low == 0 && res.height >= 640)
				{
					low = res.height;
				}
				sb.AppendLine(string.Format("{0} x {1}", res.width, res.height));
			}

			// The midpoint uses the height of the last (highest) entry of the resolution list.
			mid = (int)((low+resolutionses[resolutionses.Length-1].height)*0.5f);
			// midRes is only used for the log line; level 2 uses the computed mid height.
			Resolution midRes = resolutionses[0];
			int dif = int.MaxValue;
			foreach(var res in resolutionses)
			{
				int newdif = res.height - mid;
				if(dif > newdif)
				{
					dif = newdif;
					midRes = res;
				}
			}
			sb.AppendLine(string.Format("mid Res : {0} x {1}", midRes.width, midRes.height));

			// The last list entry supplies the max height.
			Resolution maxRes = resolutionses[resolutionses.Length-1];
			max = maxRes.height;
			sb.AppendLine(string.Format("max Res : {0} x {1}", maxRes.width, maxRes.height));
		}
		else
		{
			sb.AppendLine("resolutionses.Length : "+resolutionses.Length);
			// Example with no listed resolutions and MaxHeight 1080: max = 1080 and mid = (640 +
			// 1080) × 0.5 = 860.
			max = MaxHeight;
			mid = (int)((low+max)*0.5f);
		}

		// Any level other than 1, 2 or 3 falls back to low.
		int height = low;
        switch (v)
        {
            case 1:
				height = low;
                break;
            case 2:
				height = mid;
                break;
            case 3:
				height = max;
                break;
        }

		// Width keeps the current screen's aspect ratio; for example a 1920×1080 screen gives
		// ratio 0.5625, so height 640 becomes width 1137 after truncation.
		float ratio = (float)Screen.height / (float)Screen.width;
		var width = (int)(height/ratio);

		sb.AppendLine(string.Format("Before Res : {0} x {1} ratio: {2}", Screen.width, Screen.height, (float)Screen.height / (float)Screen.width));
		// Requests fullscreen at the new size; the "After Res" line may still show the old size if
		// the change has not yet taken effect.
		Screen.SetResolution(width, height, true);
		sb.AppendLine(string.Format("{0} x {1} ratio: {2}", width, height, (float)height / (float)width));
		sb.AppendLine(string.Format("After Res : {0} x {1} ratio: {2}", Screen.width, Screen.height, (float)Screen.height / (float)Screen.width));

		Debug.Log(sb);

		// Only when the window is active are the buttons updated and the level saved; calls made
		// while it is closed change the screen without storing the level.
		if(GHSingleton<NewOptionGV, NewOptionGVAttribute>.IsActive)
		{
			for(int i=0;i<instance.resBtns.Length;++i)
			{
                instance.resBtns[i].SetActive((i+1) == v);
			}
			CustomResolusion = v;
		}
    }

    /// <summary>
    /// Stores the frame rate globally in every case, then lights the matching button if the window
    /// is active; a rate other than 30, 45 or 60 lights button 1.
    /// </summary>
    public static void ChangeFrame(int v)
    {
		GHGlobal.TargetFrameRate = v;

		if(GHSingleton<NewOptionGV, NewOptionGVAttribute>.IsActive)
		{
			int	frameidx = 1;
			switch (v)
			{
			case FrameLow:
				frameidx = 1;
				break;
			case FrameMid:
				frameidx = 2;
				break;
			case FrameHigh:
				frameidx = 3;
				break;
			}
			
			for(int i=0;i<instance.frameBtns.Length;++i)
			{
				instance.frameBtns[i].SetActive((i+1) == frameidx);
			}
		}
    }

    #endregion

    #region Debug Function
    /// <summary>
    /// The bundle size is read before the dialog so both messages can show it in MB. Deleting the
    /// bundle version key and quitting makes the next start download the data again.
    /// </summary>
    void MessageRedownloadData()
    {
        int cdnSizeMB = (int)BundleManager.instance.GetAllBundleFileSize_MB();

        ConfirmUI.ShowDefaultConfirm((result) =>
        {
            if (result == ConfirmUI.QueryType.No)
            {
                return;
            }
            
            PlayerPrefs.DeleteKey(Keys.BundleVersion);

            GHGlobal.ApplicationQuit(GetLoc.Get("확인을 누르면 재시작후 데이터를 다시 받습니다", cdnSizeMB));
        }, GetLoc.Get("확인"), GetLoc.Get("데이터를 다시 받겠습니까?", cdnSizeMB),
        Modalable.ModalType.Modal);        
    }

    /// <summary>
    /// Backs up the liked guardian and item lists after a Yes answer. Each list may hold at most
    /// 374 entries, and the guardian list is checked first, so only one limit message appears.
    /// </summary>
    void MessageSaveToCloud()
    {
        ConfirmUI.ShowDefaultConfirm((result) =>
        {
            if (result == ConfirmUI.QueryType.No)
            {
                return;
            }

            int saveCount = 374; 
            
            if(GHGlobal.instance.likeGuardianList.Count > saveCount)
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), 
                    string.Format(GetLoc.Get("좋아요 데이터는 {0}개를 넘을 수 없습니다.\n현재 {1}개 등록되어 있습니다"), saveCount, GHGlobal.instance.likeGuardianList.Count), 
                    Modalable.ModalType.Modal);

                return;
            }

            if (GHGlobal.instance.likeItemList.Count > saveCount)
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"),
                    string.Format(GetLoc.Get("좋아요 데이터는 {0}개를 넘을 수 없습니다.\n현재 {1}개 등록되어 있습니다"), saveCount, GHGlobal.instance.likeItemList.Count),
                    Modalable.ModalType.Modal);

                return;
            }

            // Both lists are sent as Base64 strings in a version-1 request; a result of 1 from the
            // server shows the success text.
            Server.MsgStruct.SMESSAGE_REQUEST_SAVE_DATA req = new Server.MsgStruct.SMESSAGE_REQUEST_SAVE_DATA();
            req.version = 1;
            req.likeGuardian = GHGlobal.instance.likeGuardianList.GetBase64String();
            req.likeItem = GHGlobal.instance.likeItemList.GetBase64String();

            Debug.Log(string.Format("likeGuardian Length : {0}, count: {1}\nlikeItem Length : {2}, count: {3}",
                req.likeGuardian.Length, GHGlobal.instance.likeGuardianList.Count, req.likeItem.Length, GHGlobal.instance.likeItemList.Count));

            ServerMessage.instance.SendToServer(req, Definition.Protocol.CGNETMESSAGE_RESULT_SAVE_DATA, (byte[] rb) =>
                {
                    Server.MsgStruct.SMESSAGE_RESULT_SAVE_DATA res = new Server.MsgStruct.SMESSAGE_RESULT_SAVE_DATA(rb);

                    ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), GetLoc.Get(res.nResult == 1 ? "저장완료" : "저장실패"), Modalable.ModalType.Modal);
                });
        }, GetLoc.Get("확인"), GetLoc.Get("데이터를 서버에 백업 하시겠습니까?"),
        Modalable.ModalType.Modal);        
    }

    /// <summary>
    /// On Yes, requests the stored lists and overwrites both local lists with the response before
    /// showing the combined restored count.
    /// </summary>
    void MessageRestoreFromCloud()
    {
        ConfirmUI.ShowDefaultConfirm((result) =>
        {
            if (result == ConfirmUI.QueryType.No)
            {
                return;
            }

            Server.MsgStruct.SMESSAGE_REQUEST_LOAD_DATA req = new Server.MsgStruct.SMESSAGE_REQUEST_LOAD_DATA();

            ServerMessage.instance.SendToServer(req, Definition.Protocol.CGNETMESSAGE_RESULT_LOAD_DATA, (byte[] rb) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_LOAD_DATA res = new Server.MsgStruct.SMESSAGE_RESULT_LOAD_DATA(rb);

                GHGlobal.instance.likeGuardianList.Save(res.likeGuardian);
                GHGlobal.instance.likeItemList.Save(res.likeItem);

                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), 
                    GetLoc.Get("{0}개 복구 완료", (GHGlobal.instance.likeGuardianList.Count + GHGlobal.instance.likeItemList.Count)), 
                    Modalable.ModalType.Modal);
            });
        }, GetLoc.Get("확인"), GetLoc.Get("서버로부터 데이터를 복구 하시겠습니까?"),
        Modalable.ModalType.Modal);        
    }
    #endregion
    #endregion
}
