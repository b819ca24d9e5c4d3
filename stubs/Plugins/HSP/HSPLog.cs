// Stand-in for the HSP platform SDK (HSPLog, LogLevelType, HSPLogLevelType, HSPLaunchingZoneType, PLATFORM_METHOD): the SDK's log goes to the
// console, filtered by LogLevel; the enums are the settings and native method numbers the game passes.
using UnityEngine;

/// <summary>Unity-side log level of the SDK; a message is written when its level is at or below LogLevel.</summary>
public enum LogLevelType
{
	NONE,
	ERROR,
	WARN,
	INFO,
	DEBUG,
}

/// <summary>Native-side log level of the SDK.</summary>
public enum HSPLogLevelType
{
	NONE,
	LOW,
	MIDDLE,
	HIGH,
}

public enum HSPLaunchingZoneType
{
	ALPHA_KR,
	ALPHA_JP,
	KAKAOGAME,
	REAL_KR,
	REAL_JP,
	REAL_US,
	REAL_TOAST,
	REAL_TOAST_CN,
}

/// <summary>Methods of the native support-platform plug-ins (Chinese markets), passed by number.</summary>
public enum PLATFORM_METHOD
{
	ANZHI_ACTIVATE_FLOAT_VIEW,
	ANZHI_SET_CHANGE_ACCOUNT_EVENT,
	ANZHI_SEND_ROLE_INFO,
	ANZHI_SHOW_QUIT_POPUP,
	BAIDU_SET_CHANGE_ACCOUNT_EVENT,
	BAIDU_CLOSE_FLOAT_VIEW,
	BAIDU_RELEASE_MEMORY,
	BAIDU_SHOW_QUIT_POPUP,
	BILIBILI_NOTIFY_ZONE,
	BILIBILI_SET_INVALID_ACCOUNT_EVENT,
	C360_CLOSE_FLOAT_VIEW,
	C360_SHOW_QUIT_POPUP,
	C37_SET_CHANGE_ACCOUNT_EVENT,
	C37_SHOW_QUIT_POPUP,
	FLYME_ACTIVATE_FLOAT_VIEW,
	FLYME_RELEASE_MEMORY,
	HUAWEI_ACTIVATE_FLOAT_VIEW,
	HUAWEI_RELEASE_MEMORY,
	HUAWEI_SET_CHANGE_ACCOUNT_EVENT,
	HUAWEI_SEND_ROLE_INFO,
	OPPO_ACTIVATE_FLOAT_VIEW,
	OPPO_SEND_ROLE_INFO,
	OPPO_SHOW_QUIT_POPUP,
	OTAKU_CHANNEL_SEND_ROLE_INFO,
	OTAKU_CHANNEL_SHOW_QUIT_POPUP,
	OTAKU_CHANNEL_SET_FLOATVIEW_LOGOUT_EVENT,
	UC_SHOW_QUIT_POPUP,
	WANDOU_ACTIVATE_FLOAT_VIEW,
	WANDOU_SET_FLOATVIEW_LOGOUT_EVENT,
	WEIXIN_ISA_INSTALLED,
}

public static class HSPLog
{
	public static LogLevelType LogLevel = LogLevelType.DEBUG;
	public static string ComponentName = "HSP";

	public static void Debug(string message) { Write(LogLevelType.DEBUG, message); }
	public static void Info(string message) { Write(LogLevelType.INFO, message); }
	public static void Warn(string message) { Write(LogLevelType.WARN, message); }

	public static void Error(string message, object detail = null, object context = null)
	{
		Write(LogLevelType.ERROR, detail == null ? message : message + " " + detail);
	}

	private static void Write(LogLevelType level, string message)
	{
		if (level > LogLevel || LogLevel == LogLevelType.NONE)
			return;
		string line = string.Format("[{0}] {1}", ComponentName, message);
		if (level == LogLevelType.ERROR)
			UnityEngine.Debug.LogError(line);
		else if (level == LogLevelType.WARN)
			UnityEngine.Debug.LogWarning(line);
		else
			UnityEngine.Debug.Log(line);
	}
}
