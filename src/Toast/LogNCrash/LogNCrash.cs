/*
 * Static front end to the crash-log service. Initialize starts LogNCrashManager and, only on
 * success, sets the initialized flag and calls Dequeue on LogNCrashQueue. The Send methods forward
 * a message, with an optional exception, to the manager method of the same level. The field
 * methods keep values such as the user ID as named custom fields. The flag is only reported by
 * IsInitialized; the Send methods forward whether or not it is set.
 */
using Toast.LogNCrash.Implementation;

namespace Toast.LogNCrash
{
	public class LogNCrash
	{		
		/// <summary>
		/// Codes placed in the Result that Initialize returns.
		/// </summary>
		private enum LogNCrashErrorType 
		{
			INIT_SUCCESS				= 0,
			INITIALIZATION_FAIL			= 101,
		}

		private static bool bInitialized = false;

		public LogNCrash()
		{
		}
		
		public static Implementation.Result Initialize()
		{
			// Dequeue is called only after Init succeeds; on failure the queue is left alone and a
			// result with code 101 and a message is returned.
			bool bInitResult = LogNCrashManager.Instance.Init();

			if (bInitResult == true)
			{
				bInitialized = true;

				LogNCrashQueue.Instance.Dequeue();

				return new Implementation.Result(true, (int)LogNCrashErrorType.INIT_SUCCESS, null);
			}

			return new Implementation.Result(false, (int)LogNCrashErrorType.INITIALIZATION_FAIL, "Initialization failed");
		}

		public static void Destroy()
		{
			// Only clears the flag; no call reaches the manager or the queue.
			bInitialized = false;
		}

		public static bool IsInitialized()
		{
			return bInitialized;
		}

		public static void SendInfo(string strMsg)
		{
			LogNCrashManager.Instance.Info(strMsg);
		}

		public static void SendInfo(string strMsg, System.Exception e)
		{
			LogNCrashManager.Instance.Info(strMsg, e);
		}

		public static void SendDebug(string strMsg)
		{
			LogNCrashManager.Instance.Debug(strMsg);
		}

		public static void SendDebug(string strMsg, System.Exception e)
		{
			LogNCrashManager.Instance.Debug(strMsg, e);
		}

		public static void SendWarn(string strMsg)
		{
			LogNCrashManager.Instance.Warn(strMsg);
		}

		public static void SendWarn(string strMsg, System.Exception e)
		{
			LogNCrashManager.Instance.Warn(strMsg, e);
		}

		public static void SendFatal(string strMsg)
		{
			LogNCrashManager.Instance.Fatal(strMsg);
		}

		public static void SendFatal(string strMsg, System.Exception e)
		{
			LogNCrashManager.Instance.Fatal(strMsg, e);
		}

		public static void SendError(string strMsg)
		{
			LogNCrashManager.Instance.Error(strMsg);
		}

		public static void SendError(string strMsg, System.Exception e)
		{
			LogNCrashManager.Instance.Error(strMsg, e);
		}

		public static void AddCustomField(string key, string value)
		{
			LogNCrashManager.Instance.AddCustomField(key, value);
		}

		public static void RemoveCustomField(string key)
		{
			LogNCrashManager.Instance.RemoveCustomField(key);
		}

		public static void RemoveAllCustomField()
		{
			LogNCrashManager.Instance.RemoveAllCustomFields();
		}

		public static void SetUserID(string userID)
		{
			// Stored as an ordinary custom field under the key "UserID", which GetUserID reads
			// back by the same key.
			LogNCrashManager.Instance.AddCustomField("UserID", userID);
		}

		public static string GetUserID()
		{
			return LogNCrashManager.Instance.GetFieldValue("UserID");
		}

		public static void SetLogSource(string value)
		{
			// logSource here and logType below follow the same pattern, each with its own fixed
			// key.
			LogNCrashManager.Instance.AddCustomField("logSource", value);
		}

		public static string GetLogSource()
		{
			return LogNCrashManager.Instance.GetFieldValue("logSource");
		}

		public static void SetLogType(string value)
		{
			LogNCrashManager.Instance.AddCustomField("logType", value);
		}

		public static string GetLogType()
		{
			return LogNCrashManager.Instance.GetFieldValue("logType");
		}
	}
}
