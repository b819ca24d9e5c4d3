using System;
using System.Collections.Generic;
using NE.Hsp;

/// <summary>
/// HSP core.
/// </summary>
public class HSPCore {

	/// <summary>
	/// Sub class that sets authentication type
	/// </summary>
	public class AuthTypes {
		public const string Guest = "guest";
		public const string Hangame = "hangame";
		public const string Facebook = "facebook";
		public const string Google = "google";
		public const string AppleGameCenter = "appleGameCenter";
		public const string Naver = "naver";
		public const string Payco = "payco";
		public const string Kakao = "kakao";
		public const string Line = "line";
		public const string Unknown = "unknown";
	};

	/// <summary>
	/// Sub class that sets login parameter
	/// </summary>
	public class LoginParams {
		public const string AccessToken = "accessToken";
		public const string GameInfoString = "gameInfoString";
	};

	/// <summary>
	/// State
	/// </summary>
	public enum HSPState {
		HSP_STATE_INIT = 0,
		HSP_STATE_ONLINE = 1,
		HSP_STATE_OFFLINE = 2,
		HSP_STATE_UNAVAILABLE = 3
	};

	/// <summary>
	/// Login type
	/// </summary>
	public enum HSPLoginType {
		UNKNOWN = 0,
		GUEST = 1,
		FACEBOOK = 3,
		KAKAO = 4,
		TOAST = 6,
		NAVER = 9,
		LINE = 11,
		HANGAME = 12,
		GOOGLE = 8,
		PAYCO = 13,
		KAKAO2 = 22,
		WEIXIN = 23,
		BAIDU = 30, 
		_91 = 31,
		_360 = 32,
		XIAOMI = 33,
		UC = 34,
		BILIBILI = 35,
		FLYME = 36,
		_37 = 37,
		HUAWEI = 38,
		OPPO = 39,
		WANDOU = 40,
		ANZHI = 41,
		OTAKU = 42,
		OTAKUCHANNEL = 43

	};

	/// <summary>
	/// OAuth Provider Type
	/// </summary>
	public enum HSPOAuthProviderType {
		FACEBOOK = 2,
		GOOGLE = 4,
		HANGAME = 5,
		NAVER = 6,
		HANGAME_EX = 10,
		POKETROKET = 12,
		TOAST = 13,
		GUEST = 14,
		WEIBO = 15,
		HANGAME_JP_EMAIL = 17,
		HANGAME_JP = 16,
		LINE = 20,
		PAYCO = 21,
		KAKAO2 = 22,
		WEIXIN = 23,
		BAIDU = 30,
		_91 = 31,
		_360 = 32,
		XIAOMI = 33,
		UC = 34,
		BILIBILI = 35,
		FLYME = 36,
		_37 = 37,
		HUAWEI = 38,
		OPPO = 39,
		WANDOU = 40,
		ANZHI = 41,
		OTAKU = 42,
		OTAKUCHANNEL = 43
	};

	/// <summary>
	/// Mapping Type
	/// </summary>
	public enum HSPMappingType {
		HANGAME = 0,
		TOAST = 1,
		FACEBOOK = 2,
		TWITTER = 3,
		NAVER = 5,
		GOOGLE = 4,
		PAYCO = 7,
		KAKAO = 8,
		KAKAO2 = 9,
		WEIXIN = 10
	};


	/// <summary>
	/// The data string is handed over as the native layer delivers it, with no checks on the result
	/// first.
	/// </summary>
	public delegate void DataDelegate(HSPResult result, string data);

    //Deprecated
	[Obsolete("RequestMappingToAccount() is deprecated.")]
	public void RequestMappingToAccount(HSPRequestMappingToAccountCB callback) {
		// This is a deprecated path. It is kept so that existing callers still compile, and
		// callers get a compiler warning.
		HspNativeBridge.CoreCall(6, callback);
	}

    //Deprecated
	[Obsolete("RequestMappingToAccount() is deprecated.")]
	public void RequestMappingToAccount(HSPMappingType mappingType, HSPRequestMappingToAccountCB callback) {
		HspNativeBridge.CoreCall(7, callback, (int)mappingType);
	}

    /// <summary>
	/// HSP Phase message
	///  Interface
	/// </summary>
	public interface HSPSuspendCB {
		void OnSuspend(HSPResult result);
	};

	//Deprecated
	[Obsolete("GetOAuthAccessToken() is deprecated. use FB.AccessToken().", true)]
	public string GetOAuthAccessToken() {
		// Passing true to Obsolete makes any call to this method a compile error. The body stays
		// only to keep the signature.
		return HspNativeBridge.CoreGet<string> (2);
	}

    //Deprecated
	[Obsolete("RequestServerUTC() is deprecated.")]
	public void RequestServerUTC(HSPRequestServerUTCCB callback) {
		HspNativeBridge.CoreCall(9, callback);
	}

	public void ChangeGuestMemberNo(HSPRequestChangeGuestMemberNoCB callback) {
		HspNativeBridge.CoreCall(10, callback);
    }

    //Deprecated
	[Obsolete("ResetAccount() is deprecated.")]
	public void ResetAccount(HSPResetAccountCB callback) {
		HspNativeBridge.CoreCall(4, callback);
	}


	private HSPServiceProperties serviceProperties = new HSPServiceProperties();
	/// <summary>
	/// This is set once by CreateInstance. GetInstance returns null until that has run.
	/// </summary>
	private static HSPCore instance = null;

	/// <summary>
	/// Gets the game no.
	/// </summary>
	/// <returns>The game no.</returns>
	public int GetGameNo() {
		return HSPUnityPlugin.GameNo;
	}

	/// <summary>
	/// Gets the game identifier.
	/// </summary>
	/// <returns>The game identifier.</returns>
	public string GetGameID() {
		return HSPUnityPlugin.GameId;
	}
	/// <summary>
	/// Version Name
	/// </summary>
	/// <returns>The game version.</returns>
	public string GetGameVersion() {
		return HSPUnityPlugin.GameVersion;
	}

	/// <summary>
	/// Gets the ticket.
	/// </summary>
	/// <returns>The ticket.</returns>
	public string GetTicket() {
		return HspCoreImpl.Instance.Ticket;
	}

	/// <summary>
	/// Gets the member no.
	/// </summary>
	/// <returns>The member no.</returns>
	public long GetMemberNo() {
		return HspCoreImpl.Instance.MemberNo;
	}

	/// <summary>
	/// Gets the type of the login.
	/// </summary>
	/// <returns>The login type.</returns>
	public HSPLoginType GetLoginType() {
		return HspCoreImpl.Instance.LoginType;
	}

	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <returns>The state.</returns>
	public HSPState GetState() {
		return HspCoreImpl.Instance.State;
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static HSPCore GetInstance() {
		return instance;
	}

	/// <summary>
	/// Gets the service properties.
	/// </summary>
	/// <returns>The service properties.</returns>
	public HSPServiceProperties GetServiceProperties() {
		return serviceProperties;
	}

	/// <summary>
	/// Login, optionally with the manual login pop-up.
	/// </summary>
	/// <param name="useManualLogin">If set to <c>true</c> use manual login.</param>
	/// <param name="callback">Callback.</param>
	public void Login (bool useManualLogin, HSPLoginCB callback) {
		// This adapts HSPLoginCB to the native result delegate. isPlayable is simply
		// result.IsSuccess().
		HspCoreImpl.Instance.Login(useManualLogin,
						delegate (HSPResult result) {
							// A null callback is allowed. The login still runs, but nobody is
							// notified.
							if (callback != null) {
								callback.OnLogin(result, result.IsSuccess());
							}
						});
	}

	/// <summary>
	/// CreateInstance
	/// </summary>
	/// <param name="gameNo">Game number.</param>
	/// <param name="gameId">Game identifier.</param>
	/// <param name="gameVersion">Game version.</param>
	public static bool CreateInstance (int gameNo, string gameId, string gameVersion) {
		// A second call does not initialise again and reports true. Changed arguments are ignored,
		// and so is a different launching zone.
		if (instance != null) {
			HSPLog.Warn("Already initialized");
			return true;
		}

		// The instance is assigned before Init runs. If Init fails, it is cleared again so that a
		// later call tries to initialise once more.
		instance = new HSPCore ();
		// The launching zone is read at this point, so HSPConfiguration.LaunchingZone must be set
		// before this call.
		bool initialized = HspCoreImpl.Instance.Init(gameNo, gameId, gameVersion, HSPConfiguration.LaunchingZone);
		if (!initialized) {
			instance = null;
		}
		return initialized;
	}

	public static bool CreateInstance () {
		if (instance != null) {
			HSPLog.Warn("Already initialized");
			return true;
		}

		instance = new HSPCore ();
		// This overload leaves the game number, ID and version to the native layer.
		return HspCoreImpl.Instance.Init();
	}

	public static bool IsLoggedIn {
		get {
			return HspCoreImpl.Instance.IsLoggedIn;
		}
	}

	public static string Ticket {
		get {
			return HspCoreImpl.Instance.Ticket;
		}
	}

	public static long MemberNo {
		get {
			return HspCoreImpl.Instance.MemberNo;
		}
	}

	public static string GameInfoString {
		get {
			return HspCoreImpl.Instance.GameInfoString;
		}
	}

	/// <summary>
	/// This overload is static and skips the instance guard, so it can be called before
	/// CreateInstance.
	/// </summary>
	public static void Login(string loginType, HSPCore.ResultDelegate callback, IDictionary<string, string> datas = null) {
		string accessToken = null;
		// datas may be null. A missing accessToken key sends null to the native login.
		if (datas != null) {
			datas.TryGetValue(LoginParams.AccessToken, out accessToken);
		}
		HspNativeBridge.CoreCall(15, callback, loginType, accessToken);
	}

	public static void Logout(ResultDelegate callback) {
		HspCoreImpl.Instance.Logout(callback);
	}

	public void AddAfterLoginListener(HSPAfterLoginListener listener) {
		// The list allows duplicates, so adding the same listener twice registers it twice.
		HSPEventListener.afterLoginListenerList.Add (listener);
	}

	public void AddAfterLogoutListener(HSPAfterLogoutListener listener) {
		HSPEventListener.afterLogoutListenerList.Add (listener);
	}

	public void AddAfterResetAccountListener(HSPAfterResetAccountListener listener) {
		HSPEventListener.afterResetAccountListenerList.Add (listener);
	}

	public void AddAfterMappingToAccountListener(HSPAfterMappingToAccountListener listener) {
		HSPEventListener.afterMappingToAccountListenerList.Add (listener);
	}

	public void AddBeforeLoginListener(HSPBeforeLoginListener listener) {
		HSPEventListener.sReceiveBeforeLoginListenerSet.Add (listener);
	}

	public void AddBeforeLogoutListener(HSPBeforeLogoutListener listener) {
		HSPEventListener.sReceiveBeforeLogoutListenerSet.Add (listener);
	}

	public void AddBeforeResetAccountListener(HSPBeforeResetAccountListener listener) {
		HSPEventListener.sReceiveBeforeResetAccountListenerSet.Add (listener);
	}

	public void AddBeforeMappingToAccountListener(HSPBeforeMappingToAccountListener listener) {
		HSPEventListener.sReceiveBeforeMappingToAccountListenerSet.Add (listener);
	}

	public void RemoveAfterLoginListener(HSPAfterLoginListener listener) {
		// The Contains check runs before Remove. For a list, Remove drops only the first match, so
		// a listener added twice still has one entry left.
		if (HSPEventListener.afterLoginListenerList.Contains (listener)) {
			HSPEventListener.afterLoginListenerList.Remove (listener);
		}
	}

	public void RemoveAfterLogoutListener(HSPAfterLogoutListener listener) {
		if (HSPEventListener.afterLogoutListenerList.Contains (listener)) {
			HSPEventListener.afterLogoutListenerList.Remove (listener);
		}
	}

	public void RemoveAfterResetAccountListener(HSPAfterResetAccountListener listener) {
		if (HSPEventListener.afterResetAccountListenerList.Contains (listener)) {
			HSPEventListener.afterResetAccountListenerList.Remove (listener);
		}
	}

	public void RemoveAfterMappingToAccountListener(HSPAfterMappingToAccountListener listener) {
		if (HSPEventListener.afterMappingToAccountListenerList.Contains (listener)) {
			HSPEventListener.afterMappingToAccountListenerList.Remove (listener);
		}
	}

	public void RemoveBeforeLoginListener(HSPBeforeLoginListener listener) {
		if (HSPEventListener.sReceiveBeforeLoginListenerSet.Contains (listener)) {
			HSPEventListener.sReceiveBeforeLoginListenerSet.Remove (listener);
		}
	}

	public void RemoveBeforeLogoutListener(HSPBeforeLogoutListener listener) {
		if (HSPEventListener.sReceiveBeforeLogoutListenerSet.Contains (listener)) {
			HSPEventListener.sReceiveBeforeLogoutListenerSet.Remove (listener);
		}
	}

	public void RemoveBeforeResetAccountListener(HSPBeforeResetAccountListener listener) {
		if(HSPEventListener.sReceiveBeforeResetAccountListenerSet.Contains(listener)) {
			HSPEventListener.sReceiveBeforeResetAccountListenerSet.Remove(listener);
		}
	}

	public void RemoveBeforeMappingToAccountListener(HSPBeforeMappingToAccountListener listener) {
		if(HSPEventListener.sReceiveBeforeMappingToAccountListenerSet.Contains(listener)) {
			HSPEventListener.sReceiveBeforeMappingToAccountListenerSet.Remove(listener);
		}
	}

	/// <summary>
	/// Login callback.
	/// </summary>
	public interface HSPLoginCB {
		void OnLogin(HSPResult result, bool isPlayable);
	}

	/// <summary>
	/// Login with authentication type
	/// </summary>
	/// <param name="providerType">Provider type.</param>
	/// <param name="callback">Callback.- HSPLoginCB.OnLogin method</param>
	public void Login(HSPOAuthProviderType providerType, HSPLoginCB callback) {
		// Every case here except _91 and WEIBO breaks through to the same native call. Those two
		// return without ever calling the callback.
		switch (providerType) {
			case HSPOAuthProviderType.BAIDU:
			case HSPOAuthProviderType._360:
			case HSPOAuthProviderType.XIAOMI:
			case HSPOAuthProviderType.UC:
			case HSPOAuthProviderType.BILIBILI:
			case HSPOAuthProviderType.FLYME:
			case HSPOAuthProviderType._37:
			case HSPOAuthProviderType.HUAWEI:
			case HSPOAuthProviderType.OPPO:
			case HSPOAuthProviderType.WANDOU:
			case HSPOAuthProviderType.ANZHI:
			case HSPOAuthProviderType.OTAKU:
			case HSPOAuthProviderType.OTAKUCHANNEL:
			case HSPOAuthProviderType.HANGAME_JP_EMAIL:
			case HSPOAuthProviderType.HANGAME_JP:
			{
				break;
			}

			case HSPOAuthProviderType._91:
			case HSPOAuthProviderType.WEIBO:
			{
				// The callback is not called on this path, so callers waiting for OnLogin will
				// never hear back.
				HSPLog.Warn("Only supports iOS");
				return;
			}

			case HSPOAuthProviderType.GOOGLE:
			case HSPOAuthProviderType.HANGAME_EX:
			{
				break;
			}

			default:
			{
				break;
			}
		}

		HspNativeBridge.CoreCall(1, 
									new ResultDelegate(delegate(HSPResult result) {
										if (callback != null) {
											callback.OnLogin(result, result.IsSuccess());
										}
									}), 
							    	(int)providerType);
	}

		/// <summary>
	/// Logout the specified callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Logout(HSPLogoutCB callback) {
		HspCoreImpl.Instance.Logout(
						delegate (HSPResult result) {
							if (callback != null) {
								callback.OnLogout(result);
							}
						});
	}

	/// <summary>
	/// Logout method CallBack
	///  HSPLogoutCB() Interface
	/// </summary>
	public interface HSPLogoutCB {
		void OnLogout(HSPResult result);
	};

	/// <summary>
	/// Request mapping to account.
	/// </summary>
	/// <param name="mappingType">Mapping type.</param>
	/// <param name="overwrite">If set to <c>true</c> overwrite.</param>
	/// <param name="callback">Callback.</param>
	public void RequestMappingToAccount(HSPMappingType mappingType, bool overwrite, HSPReMappingAndMemberNoCB callback) {
		// overwrite decides what happens when the identity is already mapped. prevMemberNo in the
		// callback is the member number the mapping replaced.
		HspCoreImpl.Instance.AccountMapping (mappingType, overwrite, callback);
	}

	/// <summary>
	/// Requests the mapping to account.
	/// </summary>
	/// <param name="mappingType">Mapping type.</param>
	/// <param name="overwrite">If set to <c>true</c> overwrite.</param>
	/// <param name="datas">Datas.</param>
	/// <param name="callback">Callback.</param>
	public void RequestMappingToAccount(string mappingType, bool overwrite, IDictionary<string, string> datas, HSPReMappingAndMemberNoCB callback) {
		HspCoreImpl.Instance.AccountMapping (mappingType, overwrite, datas, callback);
	}

	/// <summary>
	/// Loads the short term ticket.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void LoadShortTermTicket(DataDelegate callback) {
		HspCoreImpl.Instance.LoadShortTermTicket (callback);
	}

	/// <summary>
	/// Loads the transfer key.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void LoadTransferKey(DataDelegate callback) {
		HspCoreImpl.Instance.LoadTransferKey (callback);
	}

	/// <summary>
	/// Transfers the account.
	/// </summary>
	/// <param name="transferKey">Transfer key.</param>
	/// <param name="callback">Callback.</param>
	public void TransferAccount(string transferKey, ResultDelegate callback) {
		// The transferKey is obtained with LoadTransferKey on the source device and is then
		// entered here.
		HspCoreImpl.Instance.TransferAccount (transferKey, callback);
	}

	public void WithdrawAccount(HSPWithdrawAccountCB callback) {
		HspCoreImpl.Instance.WithdrawAccount (callback);
	}

	/// <summary>
	/// inactive.
	/// HSP Phase message
	/// Whenever app move to background, Suspend is called automatically.
	/// </summary>
	/// <param name="callback">Callback.</param>
	[Obsolete("Whenever app move to background, Suspend is called automatically.")]
	public void Suspend(HSPSuspendCB callback) { }

	public interface HSPAfterLoginListener {
		void OnAfterLogin();
	}

	public interface HSPAfterLogoutListener {
		void OnAfterLogout();
	}

	public interface HSPAfterMappingToAccountListener {
		void OnAfterMappingToAccount();
	}

	public interface HSPAfterResetAccountListener {
		void OnAfterResetAccount();
	}

	public interface HSPBeforeLoginListener {
		void OnBeforeLogin();
	}

	public interface HSPBeforeLogoutListener {
		void OnBeforeLogout();
	}

	public interface HSPBeforeMappingToAccountListener {
		void OnBeforeMappingToAccount();
	}

	public interface HSPBeforeResetAccountListener {
		void OnBeforeResetAccount();
	}

	public interface HSPReMappingAndMemberNoCB {
		void OnIdpIDMap(HSPResult result, long prevMemberNo);
	}

	public delegate void VoidDelegate();

	/// <summary>
	/// HSP Phase Message
	/// </summary>
	public interface HSPRequestChangeGuestMemberNoCB {
		void OnChangeGuestMemberNo(HSPResult result);
	};

    //Deprecated
    /// <summary>
    /// HSP Phase Message
    /// Method for use private
    /// </summary>
    public interface HSPRequestMappingToAccountCB {
		void OnIdpIDMap(HSPResult result);
	};

	//Deprecated
	/// <summary>
	/// HSP Phase Message
	/// Method for use private
	/// Server UTC receipt method
	///  Mannual Call Interface
	/// </summary>
	public interface HSPRequestServerUTCCB {
		void OnServerUTCReceive(DateTime serverTime, HSPResult result);
	};

	/// <summary>
	/// HSP Phase Message
	/// Method for use private
	/// Reset account and Issue new accaunt callback
	/// </summary>
	public interface HSPResetAccountCB {
		void OnAccountReset(HSPResult result);
	}

	public interface HSPWithdrawAccountCB {
		void OnAccountWithdraw(HSPResult result);
	}

	public delegate void ResultDelegate(HSPResult result);
};
