/*
 * A handle to a native UI URI, identified only by an integer index, plus the string constants used
 * to build and configure one. Instances come from HSPUgalleLix.GetUiUri or
 * HSPUiLauncher.GetCurrentView. Parameters are read and written by string key through the bridge,
 * and HSPUiLauncher.Launch passes the public _index to open the view. All state lives on the
 * native side, and Dispose releases it there.
 */
using NE.Hsp;
using System;

public class HSPUiUri : IDisposable
{
	/// <summary>
	/// Action names accepted by HSPUgalleLix.GetUiUri. Each maps to one platform screen.
	/// </summary>
	public class HSPUiUriAction
	{
		/**
         * 프로필 내 프로필.
         */
		public const string PROFILE_MYPROFILE = "profile.myprofile";

		/**
         * 프로필 유저 프로필.
         */
		public const string PROFILE_USERPROFILE = "profile.userprofile";

		/**
         * 프로필 내 프로필 상세.
         */
		public const string PROFILE_MYPROFILE_DETAIL = "profile.myprofile.detail";

		/**
         * 프로필 유저 프로필 상세.
         */
		public const string PROFILE_USERPROFILE_DETAIL = "profile.userprofile.detail";

		/**
         * 프로필 설정 닉네임.
         */
		public const string PROFILE_MYPROFILE_SETTING_NICKNAME = "profile.myprofile.setting.nickname";

		/**
         * 프로필 설정 한마디.
         */
		public const string PROFILE_MYPROFILE_SETTING_TODAYWORDS = "profile.myprofile.setting.todaywords";

		/**
         * 프로필 설정 공개여부.
         */
		public const string PROFILE_MYPROFILE_SETTING_PRIVACY = "profile.myprofile.setting.privacy";

		/**
         * 프로필 내 정보.
         */
		public const string PROFILE_MYPROFILE_ACCOUNTINFO = "profile.myprofile.accountinfo";

		/**
         * 프로필 계정 재설정.
         */
		public const string PROFILE_MYPROFILE_ACCOUNTINFO_RESET = "profile.myprofile.accountinfo.reset";

		/**
         * 주소록 데이터 동의.
         */
		public const string PROFILE_MYPROFILE_AGREEMENT_USECONTACTS = "profile.myprofile.agreement.usecontacts";
		
		/**
         * 업적 목록.
         */
		public const string ACHIEVEMENT_LIST = "achievement.list";

		/**
         * 업적 비교.
         */
		public const string ACHIEVEMENT_VS = "achievement.vs";

		/**
         * 랭킹 목록.
         */
		public const string RANKING_LIST = "ranking.list";

		/**
         * 랭킹 비교.
         */
		public const string RANKING_VS = "ranking.vs";

		/**
         * 랭킹 상세.
         */
		public const string RANKING_DETAIL = "ranking.detail";

		/**
         * 최근 플레이한 게임 목록.
         */
		public const string PROFILE_RECENTPLAYEDGAMELIST = "profile.recentplayedgamelist";

		/**
         * 팔로잉 목록.
         */
		public const string SOCIAL_FOLLOWINGLIST = "social.followinglist";

		/**
         * Block 목록.
         */
		public const string SOCIAL_BLOCKINGLIST = "social.blockinglist";

		/**
         * 팔로우 등록.
         */
		public const string SOCIAL_FOLLOW = "social.follow";

		/**
         * Block 등록.
         */
		public const string SOCIAL_BLOCK = "social.block";

		/**
         * 메시지함.
         */
		public const string MESSAGE_LIST = "message.list";

		/**
         * 플러스.
         */
		public const string GAMEPLUS = "gameplus";

		/**
         * 고객센터.
         */
		public const string SUPPORTS_CSCENTER = "supports.cscenter";

		/**
         * 공지사항.
         */
		public const string SUPPORTS_NOTICE = "supports.notice";

		/**
         * FAQ.
         */
		public const string SUPPORTS_FAQ = "supports.faq";

		/**
         * 개인정보 보호정책.
         */
        public const string SUPPORTS_TERMS_PRIVACY = "supports.terms.privacy";

        /**
         * 이용약관.
         */
        public const string SUPPORTS_TERMS_USE = "supports.terms.use";

        /**
         * 한게임 약관.
         */
        public const string SUPPORTS_TERMS_HANGAME = "supports.terms.hangame";

        /**
         * 서비스 운영정책.
         */
        public const string SUPPORTS_TERMS_PUNISH = "supports.terms.punish";

		/**
         * 토스트 이벤트.
         */
        public const string SUPPORTS_TOAST_EVENT = "supports.toast.event";

		public const string WEBVIEW = "webview";
	}

    /// <summary>
    /// Keys for GetParameter, ContainsParameter and SetParameter. They travel as plain strings, so
    /// this C# code accepts any other string just as well, and a misspelt key is not caught here.
    /// </summary>
    public class HSPUiUriParameterKey
    {
        public const string TOPBAR_SHOW = "_topbarShow";

        public const string GNB_SHOW = "_gnbShow";

        public const string TITLE = "_title";

        public const string ORIENTATION = "_orientation";

        public const string MEMBER_NO = "memberNo";
        public const string OWNER_MEMBER_NO = "ownermemberNo";
        public const string OPPONENT_MEMBER_NO = "opponentmemberNo";

        public const string GAME_NO = "gameNo";
        public const string RANKING_FACTOR = "rankingFactor";

        public const string IMAGE_URL = "imageUrl";

        public const string PHONE_NO = "phoneNo";

        public const string EMAIL_ADDRESS = "email";

        public const string BACK_BUTTON = "_backbutton";
        public const string HISTORY = "_history";
        public const string USE_WEB_CLIENT = "_usewebclient";

        /**
         * 외부 웹페이지 URL.
         */
        public const string WEB_URL = "weburl";

        public const string HANGAME_ID  = "hangameId";


    }

    /// <summary>
    /// SetParameter only takes strings, so non-text settings are written as these fixed strings
    /// rather than as bool or enum values.
    /// </summary>
    public class HSPUiUriParameterValue
    {
        // For boolean parameters.
        public const string TRUE = "true";
        public const string FALSE = "false";

        /// <summary>
        /// The orientation choices, sent as text like every other parameter value.
        /// </summary>
        public const string ORIENTATION_PORTRAIT = "portrait";
        public const string ORIENTATION_LANDSCAPE = "landscape";
        public const string ORIENTATION_BOTH = "both";

    }

	/// <summary>
	/// Public because HSPUiLauncher.Launch reads it directly. It is the only link to the native
	/// object, so changing it makes the wrapper point at a different object.
	/// </summary>
	public int _index;

	/// <summary>
	/// Stores the index without checking it. An index of -1 is only filtered out by
	/// HSPUgalleLix.GetUiUri.
	/// </summary>
	public HSPUiUri(int index)
	{
		_index = index;
	}

	/// <summary>
	/// Releases the native object for this index. The getters and SetParameter still send the same
	/// index afterwards, so they are not meant to be used after this.
	/// </summary>
	public void Dispose()
	{
		HspNativeBridge.ReleaseObject( _index );
	}

	/// <summary>
	/// GetAction, ContainsParameter and GetParameter are synchronous UiGet reads keyed by this
	/// index, each under its own code.
	/// </summary>
	public String GetAction()
	{
		return HspNativeBridge.UiGet<String>( 3, _index );
	}

	public bool ContainsParameter(String key)
	{
		return HspNativeBridge.UiGet<bool>( 4, _index, key );
	}

	public String GetParameter(String key)
	{
		return HspNativeBridge.UiGet<String>( 5, _index, key );
	}

	/// <summary>
	/// A UiCall with a null callback, so a write returns nothing and reports no failure to the
	/// caller.
	/// </summary>
	public void SetParameter(String key, String val)
	{
		HspNativeBridge.UiCall( 1, null, _index, key, val );
	}
}
