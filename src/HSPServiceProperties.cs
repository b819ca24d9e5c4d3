using NE.Hsp;

/// <summary>
/// HSP service properties.
/// </summary>
public class HSPServiceProperties {

	/// <summary>
	/// Launching states
	/// </summary>
    public enum HSPLaunchingState {
		HSP_LAUNCHINGSTATE_OK = 0,
		HSP_LAUNCHINGSTATE_GAME_INFO_FAIL = 1,
		HSP_LAUNCHINGSTATE_CLIENT_VERSION_FAIL = 2,
		HSP_LAUNCHINGSTATE_CLIENT_LATESET_VERSION_EXIST = 3,
		HSP_LAUNCHINGSTATE_HANGAME_INSPECTION = 4,
		HSP_LAUNCHINGSTATE_GAME_INSPECTION = 8,
		HSP_LAUNCHINGSTATE_PLATFORM_INSPECTION = 10,
		HSP_LAUNCHINGSTATE_RESOURCE_UPDATE_FAIL = 20,
		HSP_LAUNCHINGSTATE_BLOCKED_DEVICE = 91,
		HSP_LAUNCHINGSTATE_NOT_USABLE_DEVICE = 92,
		HSP_LAUNCHINGSTATE_SERVICE_CLOSED = 98,
		HSP_LAUNCHINGSTATE_INTERNAL_ERROR = 99,
		HSP_LAUNCHINGSTATE_ACCESS_DENIED = 255
    };

	/// <summary>
	/// Defines the HSPServerProperties
	/// </summary>
	public enum HSPServerName {
		HSP_SERVERNAME_NOTICE = 0,
		HSP_SERVERNAME_GAME_INDICATOR_BIP = 1,
		HSP_SERVERNAME_MFS = 2,
		HSP_SERVERNAME_CS = 3,
		HSP_SERVERNAME_IMAGE = 4,
		HSP_SERVERNAME_IMAGE_RESIZE = 5,
		HSP_SERVERNAME_GAME_PLUS = 6,
		HSP_SERVERNAME_STABILITY_BIP = 7,
		HSP_SERVERNAME_SILOS = 8,
		HSP_SERVERNAME_LOGIN = 9,
		HSP_SERVERNAME_GAMESVR = 10,
		HSP_SERVERNAME_NOMAD = 11,
		HSP_SERVERNAME_RTA_BIP = 12,
		HSP_SERVERNAME_PHOTO = 13,
		HSP_SERVERNAME_LCS = 14
    };

	/// <summary>
	/// Defines the HSPWebProperties
	/// </summary>
	public enum HSPWebName {
		HSP_WEBNAME_PRIVACY_URL = 0,
		HSP_WEBNAME_TERMS_URL = 1,
		HSP_WEBNAME_SMART_TERMS_URL = 2,
		HSP_WEBNAME_DOWNLOAD_URL = 3,
		HSP_WEBNAME_SMS_CERT_HELP_URL = 4,
		HSP_WEBNAME_FAQ_URL = 5,
		HSP_WEBNAME_PUNISH_INFO_URL = 6,
		HSP_WEBNAME_MINI_BANNER_URL = 7,
		HSP_WEBNAME_WEB_CS_URL = 8,
		HSP_WEBNAME_GAME_REDIRECTION = 9,
		HSP_WEBNAME_WEBUIBASE = 10,
		HSP_WEBNAME_TOAST_EVENT_URL = 11,
		HSP_WEBNAME_PERSONAL_INFO_COLLECTION_URL = 12
    };

	/// <summary>
	/// Load service properties.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void LoadServiceProperties(HSPLoadServicePropertiesCB callback) {
		HspCoreImpl.Instance.LoadServiceProperties (callback);
	}

	/// <summary>
	/// Gets the used Web URL
	///  Method for use private
	/// </summary>
	/// <returns>The web URL.</returns>
	/// <param name="webName">Web name.</param>
	public string GetWebURL(HSPWebName webName) {
		// This reads native slot 3 directly, keyed by the integer value of the enum. The enum
		// numbers must not be renumbered.
		return HspNativeBridge.CoreGet<string> (3, (int)webName);
	}

	/// <summary>
	/// Gets the used Server URL
	///  Method for use private
	/// </summary>
	/// <returns>The server address.</returns>
	/// <param name="serverName">Server name.</param>
	public string GetServerAddress(HSPServerName serverName) {
		// The address is only meaningful once LoadServiceProperties has completed.
		return HspCoreImpl.Instance.GetServerAddress (serverName);
	}

	/// <summary>
	/// Gets the launching state.
	/// </summary>
	/// <returns>The launching state.</returns>
	public HSPLaunchingState GetLaunchingState() {
		// Values are not contiguous, for example 8, 10, 20 and 91. A raw value that is not in the
		// enum still converts, so a switch over the result needs a default.
		return HspCoreImpl.Instance.GetLaunchingState ();
	}

	/// <summary>
	/// Gets the max rank size.
	/// </summary>
	/// <returns>The max rank size.</returns>
	public int GetMaxRankingSize() {
		// This reads native slot 6 as an int, with no range check on this side.
		return HspNativeBridge.CoreGet<int> (6);
	}

	/// <summary>
	/// HSP Phase Message
	/// Method for use private
	/// Service Properties receipt method
	/// ServicePropertise Load Priority second (plist)
	///  Preferential treatment first
	/// Mannual Call Interface
	/// </summary>
	public interface HSPLoadServicePropertiesCB {
		void OnServicePropertiesLoad(HSPResult result);
	};
}
