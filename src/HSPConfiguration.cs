/*
 * Reads and writes SDK settings through HspNativeBridge, where each setting has a numeric slot: 0
 * is the launching zone, 1 the log level, 2 the market code, 3 and 4 the timeouts, 6 to 9 boolean
 * flags, and 10 a keyed string store. Zone and log level are turned into fixed strings before they
 * are written and parsed back on read, and any string that is not recognised reads back as a
 * default. StoreId is just one key in the slot 10 store. The only mutable managed state is a
 * zone-name map that is built lazily.
 */
using System.Collections.Generic;
using NE.Hsp;

/// <summary>
/// HSP configuration.
/// </summary>
public class HSPConfiguration {

	private const string LOG_LEVEL_NONE = "NONE";
	private const string LOG_LEVEL_LOW = "LOW";
	private const string LOG_LEVEL_MIDDLE = "MIDDLE";
	private const string LOG_LEVEL_HIGH = "HIGH";

	private const string LAUNCHINGZONE_ALPHA_KR = "ALPHA-KR";
	private const string LAUNCHINGZONE_ALPHA_JP = "ALPHA-JP";
	/// <summary>
	/// The setter never writes this string, since KAKAOGAME is redirected to REAL-TOAST, but the
	/// getter still maps it back to KAKAOGAME if the bridge returns it.
	/// </summary>
	private const string LAUNCHINGZONE_KAKAOGAME = "KAKAOGAME";
	private const string LAUNCHINGZONE_REAL_KR = "REAL-KR";
	private const string LAUNCHINGZONE_REAL_JP = "REAL-JP";
	private const string LAUNCHINGZONE_REAL_US = "REAL-US";
	private const string LAUNCHINGZONE_REAL_TOAST = "REAL-TOAST";
	private const string LAUNCHINGZONE_REAL_TOAST_CN = "REAL-TOAST-CN";

	/// <summary>
	///  for load/save StoreId
	/// </summary>
	private const string KEY_STORE_ID = "HSP_PAYMENT_STORE_ID";

	/// <summary>
	/// Maps each zone string to an index from 0 to 7 for the getter's switch; it stays null until
	/// the first read that gets a non-null zone.
	/// </summary>
	private static Dictionary<string, int> launchingZoneMap;

	/// <summary>
	/// Two-character market codes meant for MarketCode, for example Markets.GOOGLE, which is "KG".
	/// </summary>
	public class Markets {
		/// <summary>
		///  INFO : market code is 2 bytes
		/// </summary>
		public const string APPLE = "KA";
		public const string GOOGLE = "KG";
		public const string TSTORE = "KS";
		public const string _360 = "C3";
		public const string BAIDU = "CB";
		public const string _91 = "C9";
		public const string XIAOMI = "CX";
		public const string UC = "CU";
		public const string BILIBILI = "CI";
		public const string FLYME = "CF";
		public const string _37 = "CA";
		public const string RAKUTEN = "JR";
		public const string HUAWEI = "CH";
		public const string OPPO = "CP";
		public const string WANDOU = "CN";
		public const string ANZHI = "CZ";
		public const string OTAKU = "CK";
		public const string OTAKUCHANNEL = "CC";
	};

	/// <summary>
	/// Two-character store codes; several stores share a name with a Markets entry but have a
	/// different code, for example Google is "KG" here in Markets and "GG" in AndroidStores.
	/// </summary>
	public class AndroidStores {
		/// <summary>
		///  INFO : store code is 2 bytes
		/// </summary>
		public const string GOOGLE = "GG";
		public const string TSTORE = "TS";
		public const string _360 = "A1";
		public const string BAIDU = "A3";
		public const string XIAOMI = "A4";
		public const string UC = "A2";
		public const string BILIBILI = "A7";
		public const string FLYME = "A8";
		public const string _37 = "A9";
		public const string RAKUTEN = "RK";
		public const string HUAWEI = "AA";
		public const string OPPO = "AB";
		public const string WANDOU = "AC";
		public const string ANZHI = "AG";
		public const string OTAKU = "AH";
		public const string OTAKUCHANNEL = "AI";
	};

	/// <summary>
	/// HSP launching zone
	/// </summary>
	public static HSPLaunchingZoneType LaunchingZone {
		set {
			string zone = null;
			// A KAKAOGAME request is written as REAL-TOAST with a warning, and any enum value not
			// listed falls back to ALPHA-KR, so the bridge always receives one of the known zone
			// strings.
			switch (value) {
			case HSPLaunchingZoneType.ALPHA_KR:
				zone = LAUNCHINGZONE_ALPHA_KR;
				break;
			case HSPLaunchingZoneType.ALPHA_JP:
				zone = LAUNCHINGZONE_ALPHA_JP;
				break;
			case HSPLaunchingZoneType.KAKAOGAME:
				HSPLog.Warn("Use REAL_TOAST zone instead of KAKAOGAME zone.");
				zone = LAUNCHINGZONE_REAL_TOAST;
				break;
			case HSPLaunchingZoneType.REAL_KR:
				zone = LAUNCHINGZONE_REAL_KR;
				break;
			case HSPLaunchingZoneType.REAL_JP:
				zone = LAUNCHINGZONE_REAL_JP;
				break;
			case HSPLaunchingZoneType.REAL_US:
				zone = LAUNCHINGZONE_REAL_US;
				break;
			case HSPLaunchingZoneType.REAL_TOAST:
				zone = LAUNCHINGZONE_REAL_TOAST;
				break;
			case HSPLaunchingZoneType.REAL_TOAST_CN:
				zone = LAUNCHINGZONE_REAL_TOAST_CN;
				break;
			default:
				zone = LAUNCHINGZONE_ALPHA_KR;
				break;
			}

			HspNativeBridge.ConfigCall(0, zone);
		}

		get {
			// The read goes through the lazy map and then a switch. For example, "REAL-JP" gives
			// index 4, which returns REAL_JP. A null string, or one not in the map, skips both and
			// ends at the ALPHA_KR default below.
			string value = HspNativeBridge.ConfigGet<string>(0);
			string zone = value;
			if (zone != null) {
				// The map has to contain exactly the eight strings written above, with indexes
				// that match the switch cases. Adding a zone means updating the constants, this
				// map and both switches together.
				if (launchingZoneMap == null) {
					Dictionary<string, int> map = new Dictionary<string, int>(8);
					map.Add(LAUNCHINGZONE_ALPHA_KR, 0);
					map.Add(LAUNCHINGZONE_ALPHA_JP, 1);
					map.Add(LAUNCHINGZONE_KAKAOGAME, 2);
					map.Add(LAUNCHINGZONE_REAL_KR, 3);
					map.Add(LAUNCHINGZONE_REAL_JP, 4);
					map.Add(LAUNCHINGZONE_REAL_US, 5);
					map.Add(LAUNCHINGZONE_REAL_TOAST, 6);
					map.Add(LAUNCHINGZONE_REAL_TOAST_CN, 7);
					launchingZoneMap = map;
				}
				int index;
				if (launchingZoneMap.TryGetValue(zone, out index)) {
					switch (index) {
					case 0:
						return HSPLaunchingZoneType.ALPHA_KR;
					case 1:
						return HSPLaunchingZoneType.ALPHA_JP;
					case 2:
						return HSPLaunchingZoneType.KAKAOGAME;
					case 3:
						return HSPLaunchingZoneType.REAL_KR;
					case 4:
						return HSPLaunchingZoneType.REAL_JP;
					case 5:
						return HSPLaunchingZoneType.REAL_US;
					case 6:
						return HSPLaunchingZoneType.REAL_TOAST;
					case 7:
						return HSPLaunchingZoneType.REAL_TOAST_CN;
					}
				}
			}
			// This is also the setter's default, so null, unknown and unset zones all read as
			// ALPHA_KR.
			return HSPLaunchingZoneType.ALPHA_KR;
		}
	}

	/// <summary>
	/// HSP log level
	/// </summary>
	public static HSPLogLevelType LogLevel {
		set {
			// NONE and any value not listed both write "NONE".
			switch (value) {
			case HSPLogLevelType.LOW:
				HspNativeBridge.ConfigCall(1, LOG_LEVEL_LOW);
				break;
			case HSPLogLevelType.MIDDLE:
				HspNativeBridge.ConfigCall(1, LOG_LEVEL_MIDDLE);
				break;
			case HSPLogLevelType.HIGH:
				HspNativeBridge.ConfigCall(1, LOG_LEVEL_HIGH);
				break;
			default:
				HspNativeBridge.ConfigCall(1, LOG_LEVEL_NONE);
				break;
			}
		}

		get {
			// The comparison is exact and case-sensitive, so "high", null or any other string
			// reads as NONE.
			string logLevel = HspNativeBridge.ConfigGet<string>(1);
			if (logLevel == LOG_LEVEL_HIGH) {
				return HSPLogLevelType.HIGH;
			} 
			else if (logLevel == LOG_LEVEL_MIDDLE) {
				return HSPLogLevelType.MIDDLE;
			}
			else if (logLevel == LOG_LEVEL_LOW) {
				return HSPLogLevelType.LOW;
			}
			return HSPLogLevelType.NONE;
		}
	}

	/// <summary>
	/// 	The market code
	///  USE a Markets constant;
	/// </summary>
	public static string MarketCode {
		get {
			// The string goes to and from slot 2 unchecked; nothing here enforces the
			// two-character Markets format.
			return HspNativeBridge.ConfigGet<string>(2);
		}

		set {
			HspNativeBridge.ConfigCall(2, value);
		}
	}

	/// <summary>
	/// 	The TCP timeout in msec
	/// </summary>
	public static long TimeoutTCP {
		get {
			// The value is in milliseconds and is passed to slot 3 as is; this code does no range
			// check, so zero or negative values reach the bridge.
			return HspNativeBridge.ConfigGet<long>(3);
		}

		set {
			HspNativeBridge.ConfigCall(3, value);
		}
	}

	/// <summary>
	/// 	The HTTP timeout in msec
	/// </summary>
	public static long TimeoutHTTP {
		get {
			// This works the same way as TimeoutTCP, but on slot 4.
			return HspNativeBridge.ConfigGet<long>(4);
		}

		set {
			HspNativeBridge.ConfigCall(4, value);
		}
	}

	/// <summary>
	/// 	Whether the default version check pop-up is used
	/// </summary>
	public static bool UseUiForVersionCheck {
		set {
			// The four boolean flags map one to one onto slots 6 to 9, with the same slot used for
			// the get and the set.
			HspNativeBridge.ConfigCall(6, value);
		}

		get {
			return HspNativeBridge.ConfigGet<bool>(6);
		}
	}

	/// <summary>
	///  Whether the default maintenance pop-up is used
	/// </summary>
	public static bool UseUiForMaintenance {
		set {
			HspNativeBridge.ConfigCall(7, value);
		}

		get {
			return HspNativeBridge.ConfigGet<bool>(7);
		}
	}

	/// <summary>
	/// Whether push is used
	/// </summary>
	public static bool UsePush {
		set {
			HspNativeBridge.ConfigCall(8, value);
		}

		get {
			return HspNativeBridge.ConfigGet<bool>(8);
		}
	}

	/// <summary>
	///  Use WebViewHardwareAcceleration
	/// </summary>
	/// <value><c>true</c> if use webview hardware acceleration; otherwise, <c>false</c>.</value>
	public static bool UseWebviewHardwareAcceleration {
		set {
			HspNativeBridge.ConfigCall(9, value);

		}
		get {
			return HspNativeBridge.ConfigGet<bool>(9);
		}
	}

	/// <summary>
	///  The StoreId is stored in KEY_STORE_ID
	/// </summary>
	public static string StoreId {
		set {
			// This is stored through the generic keyed store, so
			// SetConfigurationInfo("HSP_PAYMENT_STORE_ID", x) has the same effect.
			SetConfigurationInfo(KEY_STORE_ID, value);
		}
		get {
			return GetConfigurationInfo(KEY_STORE_ID);
		}
	}

	/// <summary>
	/// Get configuration info.
	/// </summary>
	/// <returns>The configuration info.</returns>
	/// <param name="key">Key.</param>
	public static string GetConfigurationInfo (string key) {
		// Unlike the other settings, slot 10 takes a key as well, so one slot holds any number of
		// named string values.
		return HspNativeBridge.ConfigGet<string> (10, key);
	}

	/// <summary>
	/// Sets the configuration info.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public static void SetConfigurationInfo (string key, string val) {
		// The key and value are passed together to slot 10, and the same key reads the value back
		// through GetConfigurationInfo.
		HspNativeBridge.ConfigCall (10, key, val);
	}
};
