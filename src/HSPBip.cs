/*
 * Static reporting entry points that pass log and game data to the native bridge through UtilCall,
 * each under its own fixed numeric code. ReportGameLogData and ReportLog pass a null callback, so
 * the caller gets no reply. The obsolete report methods take one of the nested callback
 * interfaces, which receives an HSPResult later. Callers are expected to pick the level string for
 * ReportLog from LogLevel.
 */
using NE.Hsp;
using System;
using System.Collections.Generic;

public class HSPBip
{
	/// <summary>
	/// Plain string levels for the logLevel argument of ReportLog; the string is passed to the
	/// bridge exactly as given.
	/// </summary>
	public class LogLevel
	{
		public const string DEBUG = "DEBUG";
		public const string INFO = "INFO";
		public const string WARN = "WARN";
		public const string ERROR = "ERROR";
		public const string FATAL = "FATAL";
	}

	public interface HSPReportConnectedInfoCB
	{
		void OnConnectedInfoReport(HSPResult result);
	}

	public interface HSPReportGameMetaInfoCB
	{
		void OnGameMetaInfoReport(HSPResult result);
	}
	
	public interface HSPReportInflowStepCB
	{
		void OnInflowStepReport(HSPResult result);
	}

	public enum HSPNeloLogLevel {
		HSP_NELOLOGLEVEL_DEBUG,
		HSP_NELOLOGLEVEL_INFO,
		HSP_NELOLOGLEVEL_WARN,
		HSP_NELOLOGLEVEL_ERROR,
		HSP_NELOLOGLEVEL_FATAL,
	}

	public static void ReportGameLogData(string logType, Dictionary<string, string> data)
	{
		HspNativeBridge.UtilCall( 10, null, logType, data );
	}

	/// <summary>
	/// Both arguments must be non-empty. If either is null or empty, the call is silently dropped:
	/// ReportLog(LogLevel.INFO, "") never reaches the bridge and reports no error.
	/// </summary>
	public static void ReportLog(string logLevel, string message)
	{
		if(!string.IsNullOrEmpty(logLevel) && !string.IsNullOrEmpty(message))
		{
			HspNativeBridge.UtilCall( 11, null, logLevel, message );
		}
	}

	[Obsolete("ReportGameMetaInfo is deprecated.", false)]
	public static void ReportGameMetaInfo(string type, Dictionary<string, string> dataDic, HSPReportGameMetaInfoCB callback)
	{
		HspNativeBridge.UtilCall( 21, callback, type, dataDic );
	}

	[Obsolete("ReportInflowStep is deprecated.", false)]
	public static void ReportInflowStep(int step, HSPReportInflowStepCB callback)
	{
		HspNativeBridge.UtilCall( 22, callback, step );
	}
	
	[Obsolete("ReportConnectedInfo is deprecated.", false)]
	public static void ReportConnectedInfo(HSPReportConnectedInfoCB callback)
	{
		HspNativeBridge.UtilCall( 23, callback );
	}

	/// <summary>
	/// Obsolete with error set to true, so any call to either ReportNeloLog overload or to
	/// ReportNeloStabilityIndex fails to compile. ReportLog is the named replacement.
	/// </summary>
	[Obsolete("ReportNeloLog is deprecated, use ReportLog.", true)]
	public static void ReportNeloLog(HSPNeloLogLevel level, string message)
	{
	}
	
	[Obsolete("ReportNeloLog is deprecated, use ReportLog.", true)]
	public static void ReportNeloLog(HSPNeloLogLevel level, string stabilityCode, string message, string code, string location)
	{
		HspNativeBridge.UtilCall( 24, (int) level, stabilityCode, message, code, location );
	}

	[Obsolete("ReportNeloStabilityIndex is deprecated, use ReportLog.", true)]
	public static void ReportNeloStabilityIndex(HSPNeloLogLevel level, string stabilityCode, string code)
	{
		HspNativeBridge.UtilCall( 25, null, (int) level, stabilityCode, code );
	}
}
