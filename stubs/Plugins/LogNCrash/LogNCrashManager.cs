// Stand-in for the Toast Log&Crash SDK's missing parts (Toast.LogNCrash.Implementation: LogNCrashManager, LogNCrashQueue, Result): nothing is
// uploaded; log lines go to the console with the custom fields kept in memory.
using System;
using System.Collections.Generic;

namespace Toast.LogNCrash.Implementation
{
	public class Result
	{
		public Result(bool isSuccess, int code, string message)
		{
			IsSuccess = isSuccess;
			Code = code;
			Message = message;
		}

		public bool IsSuccess { get; private set; }
		public int Code { get; private set; }
		public string Message { get; private set; }
	}

	public class LogNCrashManager
	{
		private static readonly LogNCrashManager instance = new LogNCrashManager();
		private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public static LogNCrashManager Instance { get { return instance; } }

		public bool Init()
		{
			return true;
		}

		public void Debug(string message, Exception e = null) { Send("DEBUG", message, e); }
		public void Info(string message, Exception e = null) { Send("INFO", message, e); }
		public void Warn(string message, Exception e = null) { Send("WARN", message, e); }
		public void Error(string message, Exception e = null) { Send("ERROR", message, e); }
		public void Fatal(string message, Exception e = null) { Send("FATAL", message, e); }

		private void Send(string level, string message, Exception e)
		{
			UnityEngine.Debug.Log(string.Format("[LogNCrash {0}] {1}{2}", level, message, e == null ? string.Empty : "\n" + e));
		}

		public void AddCustomField(string key, string value)
		{
			fields[key] = value;
		}

		public void RemoveCustomField(string key)
		{
			fields.Remove(key);
		}

		public void RemoveAllCustomFields()
		{
			fields.Clear();
		}

		public string GetFieldValue(string key)
		{
			string value;
			return fields.TryGetValue(key, out value) ? value : null;
		}
	}

	/// <summary>Holds logs sent before initialisation; the stand-in sends at once, so nothing waits here.</summary>
	public class LogNCrashQueue
	{
		private static readonly LogNCrashQueue instance = new LogNCrashQueue();

		public static LogNCrashQueue Instance { get { return instance; } }

		public void Dequeue()
		{
		}
	}
}
