/*
 * Holds the process-wide static settings for the SDK: the game object name, game identity, service
 * zone, log level, target markets and UI flags. HspCoreImpl.Init reads these values, so they must
 * be set before Init is called.
 */
using UnityEngine;

namespace NE.Hsp
{
	public enum HSPAndroidMarkets
	{
		GOOGLE,
		ONE,
		COSTORE,
		SK,
		LGU,
		QOOK,
		KTH,
		TSTORE,
		PLAYY,
		GETJAR,
		_360,
		BAIDU,
		XIAOMI,
		UC,
		BILIBILI,
		FLYME,
		_37,
		RAKUTEN,
		HUAWEI,
		OPPO,
		WANDOU,
		ANZHI,
		OTAKU,
		OTAKUCHANNEL
	}
	
	public enum HSPIOSMarkets
	{
		APP_STORE
	}
	
	public class HSPUnityPlugin
	{
		/// <summary>
		/// HspCoreImpl.Init returns false without configuring anything when this is null or empty.
		/// </summary>
		public static string ObjectName { set; get; } // The game object for HSP Unity SDK.
		/// <summary>
		/// Returns a fixed literal; it has no setter.
		/// </summary>
		public static string Version { get{ return "2.53.0"; } }
		public static int GameNo { set; get; }
		public static string GameId { set; get; }
		public static string GameVersion { set; get; }
		
		public static HSPLaunchingZoneType ServiceZone { set; get; }
		public static LogLevelType LogLevel { set; get; }
		
		public static HSPAndroidMarkets AndroidMarket { set; get; }
		public static HSPIOSMarkets     IOSMarket { set; get; }
		
		public static bool UseUiForVersionCheck { set; get; }
		public static bool UseUiForWelcomeMessage { set; get; }
		public static bool UseUiForMaintenance { set; get; }
	}
}
