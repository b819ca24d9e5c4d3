/*
 * Forwards C# requests to static Java methods on Android through Unity's AndroidJavaClass. Each
 * Get method packs its arguments into one delimited string with
 * NativePluginUtil.StringBuilder.MakeMessage, calls a Java method that returns a string, and turns
 * that string into T through ConvertValue. Each Call method first registers its callback object
 * with HSPCallbackHandler. It then passes the function key, the number it got back and the packed
 * string to a Java method that returns nothing. Every method opens and disposes its own class
 * reference, so nothing is kept between calls.
 */
using UnityEngine;

namespace NE.Hsp
{
	public class HspNativeBridge
	{
		/// <summary>
		/// Fully qualified Java class names handed to AndroidJavaClass. The same Java method name
		/// can exist in two of these classes, as hspSocialCall does, so the class chosen is what
		/// decides where a call lands.
		/// </summary>
		private const string HSP_CORE_CLASS = "com.evlerel.hsp.unity.HspCore";
		private const string HSP_PURCHASE_CLASS = "com.evlerel.hsp.unity.HspPurchase";
		private const string HSP_RANKING_CLASS = "com.evlerel.hsp.unity.HspRanking";
		private const string HSP_SOCIAL_CLASS = "com.evlerel.hsp.unity.HspSocial";
		private const string HSP_CONFIG_CLASS = "com.evlerel.hsp.unity.HspConfiguration";
		private const string HSP_UTIL_CLASS = "com.evlerel.hsp.unity.HspUtil";
		private const string HSP_UI_CLASS = "com.evlerel.hsp.unity.HspUi";
		private const string HSP_SUPPORT_PLATFORM_CLASS = "com.evlerel.hsp.unity.HspSupportPlatform";

		/// <summary>
		/// Classes in the deprecated package. Except for the Facebook one, each is reached here
		/// only through a Call method with no Get counterpart.
		/// </summary>
		private const string DEPRECATED_TWITTER_CLASS = "com.evlerel.hsp.deprecated.HspTwitter";
		private const string DEPRECATED_FB_CLASS = "com.evlerel.hsp.deprecated.HspFacebook";
		private const string DEPRECATED_AMIGO_CLASS = "com.evlerel.hsp.deprecated.HspAmigo";
		private const string DEPRECATED_SOCIAL_CLASS = "com.evlerel.hsp.deprecated.HspSocial";
		private const string DEPRECATED_GAMEMAIL_CLASS = "com.evlerel.hsp.deprecated.HspGameMail";
		private const string DEPRECATED_MSG_CLASS = "com.evlerel.hsp.deprecated.HspMessage";

		/// <summary>
		/// Named core call keys. Keys 0 to 16 are passed as numbers by HSPCore and HspCoreImpl;
		/// 3 is the one no other call uses.
		/// </summary>
		public enum API_ID
		{
			HspCore_UpdateLoginState = 3,
		}
		
		/// <summary>
		/// Asks the Java ObjectManager to remove whatever it holds under handle. removeObject is
		/// called without a result, so C# gets no report of whether anything was removed.
		/// </summary>
		public static void ReleaseObject(int handle)
		{
			using (AndroidJavaClass jniObjectManager = new AndroidJavaClass("com.evlerel.hsp.unity.ObjectManager"))
			{
				jniObjectManager.CallStatic("removeObject", handle);
			}
		}
		
		/// <summary>
		/// Turns the Java string result into T. The cast through object boxes the converted value
		/// so it can be unboxed as T, because the compiler cannot convert bool or int to an open T
		/// directly. Convert.ToBoolean accepts "true" or "false" in any letter case, and the number
		/// conversions throw FormatException on text that is not a number. A null string gives
		/// false or 0. Any T outside the five listed types yields default(T), for example 0 for
		/// float.
		/// </summary>
		private static T ConvertValue<T>(string value)
		{
			System.Type type = typeof(T);
			
			if (type == typeof(bool))
			{
				return (T)(object)System.Convert.ToBoolean(value);
			}
			else if (type == typeof(int))
			{
				return (T)(object)System.Convert.ToInt32(value);
			}
			else if (type == typeof(double))
			{
				return (T)(object)System.Convert.ToDouble(value);
			}
			else if (type == typeof(long))
			{
				return (T)(object)System.Convert.ToInt64(value);
			}
			else if (type == typeof(string))
			{
				return (T)(object)value;
			}
			
			return default(T);		
		}
		
		/// <summary>
		/// Trace: CoreGet&lt;int&gt;(key, "a", 2) packs "1$a$2$", calls hspCoreGet(key, "1$a$2$")
		/// and parses the returned text as an int.
		/// </summary>
		public static T CoreGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_CORE_CLASS))
			{
				// The using block disposes the AndroidJavaClass when the call returns, so each
				// call resolves the Java class again.
				return ConvertValue<T> (jni.CallStatic<string>("hspCoreGet", funcKey, paraMsg));
			}
		}

		/// <summary>
		/// cb itself is never sent to Java. Only the number that RegisterCallback returns goes
		/// across, placed after the key and before the packed parameters.
		/// </summary>
		public static void CoreCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_CORE_CLASS))
			{
				jni.CallStatic("hspCoreCall", funcKey, number, paraMsg);
			}
		}

		public static T PurchaseGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_PURCHASE_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspPurchaseGet", funcKey, paraMsg));
			}
		}
		
		public static void PurchaseCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_PURCHASE_CLASS))
			{
				jni.CallStatic("hspPurchaseCall", funcKey, number, paraMsg);
			}
		}

		/// <summary>
		/// Unlike the other Get methods, this takes an already packed string and sends it as is. A
		/// null paramMsg is passed to Java unchanged.
		/// </summary>
		public static T ConfigGet<T>(int funcKey, string paramMsg = null)
		{
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_CONFIG_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspConfigGet", funcKey, paramMsg));
			}
		}
		
		/// <summary>
		/// No callback is registered here, so Java receives only the key and the packed parameters.
		/// </summary>
		public static void ConfigCall(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_CONFIG_CLASS))
			{
				jni.CallStatic("hspConfigCall", funcKey, paraMsg);
			}
		}

		public static T UtilGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_UTIL_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspUtilGet", funcKey, paraMsg));
			}
		}
		
		public static void UtilCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_UTIL_CLASS))
			{
				jni.CallStatic("hspUtilCall", funcKey, number, paraMsg);
			}
		}

		public static T SocialGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_SOCIAL_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspSocialGet", funcKey, paraMsg));
			}
		}
		
		public static void SocialCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_SOCIAL_CLASS))
			{
				jni.CallStatic("hspSocialCall", funcKey, number, paraMsg);
			}
		}

		public static T RankingGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_RANKING_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspRankingGet", funcKey, paraMsg));
			}
		}

		/// <summary>
		/// Uses the same ranking class as RankingGet but a separate Java method,
		/// hspRankingScoreGet.
		/// </summary>
		public static T RankingScoreGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_RANKING_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspRankingScoreGet", funcKey, paraMsg));
			}
		}
		
		public static void RankingCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_RANKING_CLASS))
			{
				jni.CallStatic("hspRankingCall", funcKey, number, paraMsg);
			}
		}
		
		public static T UiGet<T> (int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_UI_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspUiGet", funcKey, paraMsg));
			}
		}
		
		public static void UiCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_UI_CLASS))
			{
				jni.CallStatic("hspUiCall", funcKey, number, paraMsg);
			}
		}

		public static T SupportPlatformGet<T>(int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_SUPPORT_PLATFORM_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspSupportPlatformGet", funcKey, paraMsg));
			}
		}
		
		/// <summary>
		/// The SupportPlatform pair mirrors the Purchase, Util, Social, Ranking and Ui pairs; only
		/// the class and method names differ.
		/// </summary>
		public static void SupportPlatformCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(HSP_SUPPORT_PLATFORM_CLASS))
			{
				jni.CallStatic("hspSupportPlatformCall", funcKey, number, paraMsg);
			}
		}
		/// <summary>
		/// Calls into the deprecated package follow the same order as the current ones: register
		/// the callback, pack the parameters, then call Java.
		/// </summary>
		public static void TwitterCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_TWITTER_CLASS))
			{
				jni.CallStatic("hspTwitterCall", funcKey, number, paraMsg);
			}
		}
		
		/// <summary>
		/// The only deprecated class here that also has a Get method.
		/// </summary>
		public static T FBGet<T> (int funcKey, params object[] paramArray)
		{
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_FB_CLASS))
			{
				return ConvertValue<T> (jni.CallStatic<string>("hspFBGet", funcKey, paraMsg));
			}
		}
		
		public static void FBCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_FB_CLASS))
			{
				jni.CallStatic("hspFBCall", funcKey, number, paraMsg);
			}
		}
		
		public static void AmigoCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_AMIGO_CLASS))
			{
				jni.CallStatic("hspAmigoCall", funcKey, number, paraMsg);
			}
		}
		
		/// <summary>
		/// The leading underscore keeps this apart from SocialCall. Both call a Java method named
		/// hspSocialCall, but this one goes to the deprecated social class.
		/// </summary>
		public static void _SocialCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_SOCIAL_CLASS))
			{
				jni.CallStatic("hspSocialCall", funcKey, number, paraMsg);
			}
		}
		
		public static void MailCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_GAMEMAIL_CLASS))
			{
				jni.CallStatic("hspMailCall", funcKey, number, paraMsg);
			}
		}
		
		public static void MsgCall(int funcKey, object cb, params object[] paramArray)
		{
			int number = HSPCallbackHandler.RegisterCallback(cb);
			string paraMsg = NativePluginUtil.StringBuilder.MakeMessage(paramArray);
			using (AndroidJavaClass jni = new AndroidJavaClass(DEPRECATED_MSG_CLASS))
			{
				jni.CallStatic("hspMsgCall", funcKey, number, paraMsg);
			}
		}
	}
}
