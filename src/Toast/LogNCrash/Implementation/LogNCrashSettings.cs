/*
 * Keeps the log service's app key, endpoint URI, version and performance URL in a ScriptableObject
 * that is loaded lazily from Resources. Each static getter and setter reads or writes the one
 * shared object through Instance, so the first access of any of them triggers the load.
 */
using UnityEngine;

namespace Toast.LogNCrash.Implementation
{    
	public class LogNCrashSettings : ScriptableObject  	
	{
		const string LogNCrash_ROOT = "Toast";
		const string LogNCrash_PROJECT = "LogNCrash";
		const string LogNCrash_SETTING = "Setting";
		const string LogNCrash_TARGET = "Resources";

		/// <summary>
		/// Resources.Load looks this name up inside Resources folders, so the asset has to be saved
		/// there under this name.
		/// </summary>
		const string LogNCrashSettingsAssetName = "LogNCrashSettings";
		const string LogNCrashSettingsAssetExtension = ".asset";

		[SerializeField]
		string appkey = "your app key";

		[SerializeField]
		string uri = "http://api-logncrash.cloud.toast.com";

		[SerializeField]
		string version = "1.0.0";

		[SerializeField]
		string performanceUrl = "your performance server";
		
		/// <summary>
		/// Cached after the first lookup; Unity's null check also treats a destroyed object as
		/// null, which triggers a fresh load.
		/// </summary>
		static LogNCrashSettings instance;

		public static LogNCrashSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = Resources.Load(LogNCrashSettingsAssetName) as LogNCrashSettings;
				
					// With no asset found, a new in-memory object is created, so callers get the
					// field defaults instead of null and setter changes live only on that object.
					if (instance == null)
					{
						instance = ScriptableObject.CreateInstance<LogNCrashSettings>();
					}
				}
				return instance;
			}
		}

		public static string GetterPerformance
		{
			get
			{
				return Instance.performanceUrl;
			}
		}

		public static string SetterPerformance
		{
			set
			{
				Instance.performanceUrl = value;
			}
		}

		public static string GetterAppKey
		{
			get
			{
				return Instance.appkey;
			}
		}

		public static string SetterAppKey
		{
			set
			{
				Instance.appkey = value;
			}
		}
		
		public static string GetterUri
		{
			get
			{
				return Instance.uri;
			}
		}

		public static string SetterUri
		{
			set
			{
				Instance.uri = value;
			}
		}

		public static string GetterVersion
		{
			get
			{
				return Instance.version;
			}
		}

		public static string SetterVersion
		{
			set
			{
				Instance.version = value;
			}
		}

		public static void DirtyEditor()
		{

		}
	}
}
