// Stand-in for the HSP platform SDK's native Android side (the Java classes com.evlerel.hsp.unity.* that the game's HspNativeBridge calls
// through AndroidJavaClass): init succeeds; login succeeds as a guest and replies with MemberNo and Ticket; the service properties give the
// login server as "host:port" from LoginServer; mapping the member to Google or Facebook succeeds and keeps its member number, unless
// the provider's identity is already another member's (MappedMemberNo); terms, push and permission requests succeed with empty results;
// a screen (web view, ...) launched is printed as "[hsp screen]" with its action and parameters.
// Replies go, one frame later, by SendMessage to the game object that init named, in the packed "value$" form HSPCallbackManager reads.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class HspNative
{
	private const string CorePrefix = "com.evlerel.hsp.unity.";

	/// <summary>The login server the service properties name, "host:port". Starts from the environment variable
	/// GAME_LOGIN_SERVER, or "127.0.0.1:10100"; the host may set it.</summary>
	public static string LoginServer { get; set; } = Environment.GetEnvironmentVariable("GAME_LOGIN_SERVER") ?? "127.0.0.1:10100";

	/// <summary>Member number the guest login gives.</summary>
	public static long MemberNo { get; set; } = 1;

	/// <summary>Login ticket the guest login gives.</summary>
	public static string Ticket { get; set; } = "guest";

	/// <summary>The member the provider identities (Google, Facebook) are mapped to; 0 none. Starts from the environment
	/// variable GAME_HSP_MAPPED_MEMBER; a mapping that succeeds maps them to MemberNo.</summary>
	public static long MappedMemberNo { get; set; } = long.TryParse(Environment.GetEnvironmentVariable("GAME_HSP_MAPPED_MEMBER"), out long mapped) ? mapped : 0;

	/// <summary>HSPLoginType the login gives: GUEST 1 until a mapping succeeds (GOOGLE 8, FACEBOOK 3).</summary>
	private static int loginType = 1;

	/// <summary>Name of the game object that receives the replies; the native init call passes it.</summary>
	private static string objectName;
	private static bool isLoggedIn;

	private static bool adPushAgreed;
	private static bool nightPushAgreed;

	private static readonly Queue<KeyValuePair<string, string>> replies = new Queue<KeyValuePair<string, string>>();
	private static Pump pump;

	/// <summary>
	/// Answers a static call on one of the SDK's Java classes. The "...Get" methods (funcKey, packed parameters) return
	/// the answer as text, or null where the native side has nothing (the bridge reads null as false, 0 or null);
	/// the "...Call" methods (funcKey, callback number, packed parameters) queue their reply and return null.
	/// Shaped as Func&lt;string, string, object[], object&gt; so the engine stand-in's AndroidJavaClass can hand static calls on to it.
	/// </summary>
	public static object CallStatic(string className, string methodName, params object[] args)
	{
		if (className == null || !className.StartsWith(CorePrefix, StringComparison.Ordinal))
			return null;
		if (methodName == "getInstance") // the Java-side callback manager, whose callWaitingCallbacks has nothing waiting here
			return new AndroidJavaObject(className);
		if (args == null || args.Length == 0 || !(args[0] is int))
			return null;
		int funcKey = (int)args[0];
		switch (methodName)
		{
			case "hspCoreGet":
				return CoreGet(funcKey, args.Length > 1 ? args[1] as string : null);
			case "hspCoreCall":
				CoreCall(funcKey, (int)args[1], args.Length > 2 ? args[2] as string : null);
				return null;
			case "hspUtilCall":
				UtilCall(funcKey, (int)args[1], args.Length > 2 ? args[2] as string : null);
				return null;
			case "hspUiGet":
				return UiGet(funcKey, args.Length > 1 ? args[1] as string : null);
			case "hspUiCall":
				if (funcKey == 1) // set a parameter of a screen URI: index, key, value
				{
					string message = args.Length > 2 ? args[2] as string : null;
					int index = ReadInt(ref message);
					string key = ReadString(ref message);
					if (index >= 0 && index < uiUris.Count && key != null)
						uiUris[index][key] = ReadString(ref message);
				}
				return null;
			default:
				return null;
		}
	}

	private static string CoreGet(int funcKey, string message)
	{
		switch (funcKey)
		{
			case 0: // init (gameNo, gameId, gameVersion, objectName); the packing drops null strings, so the object name is the last one
				ReadInt(ref message);
				string name;
				while ((name = ReadString(ref message)) != null)
					objectName = name;
				return "true";
			case 1: // state: HSP_STATE_ONLINE 1 once logged in, else HSP_STATE_OFFLINE 2
				return isLoggedIn ? "1" : "2";
			case 4: // server address by HSPServerName: HSP_SERVERNAME_LOGIN 9 and HSP_SERVERNAME_GAMESVR 10 are the login server
				int serverName = ReadInt(ref message);
				return serverName == 9 || serverName == 10 ? LoginServer : null;
			case 5: // launching state: HSP_LAUNCHINGSTATE_OK
				return "0";
			default:
				return null;
		}
	}

	private static void CoreCall(int funcKey, int number, string message)
	{
		switch (funcKey)
		{
			case 0: // login (manual or automatic)
			case 1: // login with a provider
			case 15: // login with an access token
				isLoggedIn = true;
				Reply("onLogin", new Packer().Int(number).Bool(true).Int(loginType).Long(MemberNo).Str(Ticket).Success());
				Reply("onAfterLogin", string.Empty);
				break;
			case 2: // logout
				isLoggedIn = false;
				Reply("onLogout", new Packer().Int(number).Success());
				Reply("onAfterLogout", string.Empty);
				break;
			case 4: // reset account
				Reply("onAccountReset", new Packer().Int(number).Success());
				break;
			case 5: // withdraw account
				isLoggedIn = false;
				Reply("onAccountWithdraw", new Packer().Int(number).Success());
				break;
			case 6: // mapping to an account: there is no other account to map to
			case 7:
				Reply("onAccountMapping", new Packer().Int(number).Int(1).Long(MemberNo).Str(Ticket).Canceled());
				break;
			case 8: // mapping the member to a provider (HSPMappingType, overwrite)
			case 16: // (provider name, overwrite, access token)
				bool facebook = funcKey == 8 ? ReadInt(ref message) == 2 /* HSPMappingType.FACEBOOK */ : (ReadString(ref message) ?? string.Empty).ToUpperInvariant().Contains("FACEBOOK");
				bool overwrite = ReadBool(ref message);
				if (MappedMemberNo != 0 && MappedMemberNo != MemberNo && !overwrite)
				{
					// the identity is another member's: the game asks its server about that member (prevMemberNo)
					Reply("onAccountRemapping", new Packer().Int(number).Long(MappedMemberNo).Int(loginType).Long(MemberNo).Str(Ticket)
						.Result((int)HSPResult.HSPResultCode.HSP_RESULT_CODE_ALREADY_MAPPED_ACCOUNT_TO_SNO));
					break;
				}
				MappedMemberNo = MemberNo;
				loginType = facebook ? 3 : 8;
				Reply("onAccountRemapping", new Packer().Int(number).Long(MemberNo).Int(loginType).Long(MemberNo).Str(Ticket).Success());
				break;
			case 9: // server UTC
				Reply("onServerUtcReceive", new Packer().Int(number).Success().Str(DateTime.UtcNow.ToString("yyyyMMddHHmmss")));
				break;
			case 10: // change guest member number
				Reply("onGuestMemberNoChange", new Packer().Int(number).Long(MemberNo).Str(Ticket).Success());
				break;
			case 11: // short-term ticket
				Reply("onShortTermTicketLoad", new Packer().Int(number).Str(Ticket).Success());
				break;
			case 12: // transfer key: none is issued
				Reply("onTransferKey", new Packer().Int(number).Str(string.Empty).Canceled());
				break;
			case 13: // transfer account: there is no account to transfer from
				Reply("onCompleted", new Packer().Int(number).Canceled());
				break;
			case 14: // load service properties
				Reply("onServicePropertiesLoad", new Packer().Int(number).Success());
				break;
		}
	}

	/// <summary>The screen URIs made (hspUiGet 6), by index: their action and parameters.</summary>
	private static readonly List<Dictionary<string, string>> uiUris = new List<Dictionary<string, string>>();

	private static string UiGet(int funcKey, string message)
	{
		switch (funcKey)
		{
			case 6: // a URI for an action
				uiUris.Add(new Dictionary<string, string> { { "action", ReadString(ref message) } });
				return (uiUris.Count - 1).ToString();
			case 0: // launch the URI's screen: there is no screen here, it is printed
				int index = ReadInt(ref message);
				if (index < 0 || index >= uiUris.Count)
					return "false";
				List<string> parameters = new List<string>();
				foreach (KeyValuePair<string, string> parameter in uiUris[index])
					parameters.Add(parameter.Key + "=" + parameter.Value);
				Debug.Log("[hsp screen] " + string.Join(" ", parameters));
				return "true";
			default:
				return null;
		}
	}

	private static void UtilCall(int funcKey, int number, string message)
	{
		switch (funcKey)
		{
			case 2: // age requirement alert
				Reply("onAgeRequirementCheck", new Packer().Int(number).Int(0));
				break;
			case 4: // terms alert: agreed
				Reply("onToastTermsCheck", new Packer().Int(number).Bool(true));
				break;
			case 5: // address book: empty
				Reply("onAddressBookInfosLoad", new Packer().Int(number).Int(0).Success());
				break;
			case 6:
				Reply("onHangameUserAuthValid", new Packer().Int(number).Str(string.Empty).Bool(false).Success());
				break;
			case 7:
				Reply("onToastUserAuthValid", new Packer().Int(number).Str(string.Empty).Bool(false).Success());
				break;
			case 8:
				Reply("onPushNotificationSend", new Packer().Int(number).Success());
				break;
			case 9:
				Reply("onPushNotificationSet", new Packer().Int(number).Success());
				break;
			case 21:
				Reply("onGameMetaInfoReport", new Packer().Int(number).Success());
				break;
			case 22:
				Reply("onInflowStepReport", new Packer().Int(number).Success());
				break;
			case 23:
				Reply("onConnectedInfoReport", new Packer().Int(number).Success());
				break;
			case 27: // set the ad push agreement (agreedAd, agreedNight, useResultUI), then answer as 28 does
				adPushAgreed = ReadBool(ref message);
				nightPushAgreed = ReadBool(ref message);
				goto case 28;
			case 26: // ad push agreement as last set (none at first)
			case 28:
				Reply("onAdPushAgreement", new Packer().Int(number).Bool(adPushAgreed).Bool(nightPushAgreed).Success());
				break;
			case 29: // permissions
				Reply("onCompleted", new Packer().Int(number).Success());
				break;
			case 30: // terms view: closed with the terms agreed; the game waits for true ("terms agree complete")
				Reply("onShowTermsView", new Packer().Int(number).Bool(true));
				break;
		}
	}

	private static void Reply(string method, Packer message)
	{
		Reply(method, message.ToString());
	}

	private static void Reply(string method, string message)
	{
		lock (replies)
			replies.Enqueue(new KeyValuePair<string, string>(method, message));
		if (pump == null)
		{
			GameObject go = new GameObject("HspNative");
			UnityEngine.Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<Pump>();
		}
	}

	/// <summary>Delivers the queued replies on the frame after the calls, as the native side's messages arrive.</summary>
	private class Pump : MonoBehaviour
	{
		void Update()
		{
			while (true)
			{
				KeyValuePair<string, string> reply;
				lock (replies)
				{
					if (replies.Count == 0)
						return;
					reply = replies.Dequeue();
				}
				GameObject target = string.IsNullOrEmpty(objectName) ? null : GameObject.Find(objectName);
				if (target == null)
					Debug.LogWarning(string.Format("HSP stand-in: no game object \"{0}\" for {1}", objectName, reply.Key));
				else
					target.SendMessage(reply.Key, reply.Value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private static int ReadInt(ref string message)
	{
		if (string.IsNullOrEmpty(message))
			return -1;
		int end = message.IndexOf('$');
		if (end < 0)
			return -1;
		int value;
		int.TryParse(message.Substring(0, end), out value);
		message = message.Substring(end + 1);
		return value;
	}

	private static bool ReadBool(ref string message)
	{
		if (string.IsNullOrEmpty(message))
			return false;
		int end = message.IndexOf('$');
		if (end < 0)
			return false;
		bool value = message.Substring(0, end) == "true";
		message = message.Substring(end + 1);
		return value;
	}

	private static string ReadString(ref string message)
	{
		int length = ReadInt(ref message);
		if (length < 0 || message.Length < length)
			return null;
		string value = message.Substring(0, length);
		message = message.Length > length ? message.Substring(length + 1) : string.Empty;
		return value;
	}

	/// <summary>Packs reply fields as the game's NativePluginUtil.StringBuilder reads them: "value$", strings as "length$text$".</summary>
	private class Packer
	{
		private readonly StringBuilder text = new StringBuilder();

		public Packer Int(int value) { text.Append(value).Append('$'); return this; }
		public Packer Long(long value) { text.Append(value).Append('$'); return this; }
		public Packer Bool(bool value) { text.Append(value ? "true" : "false").Append('$'); return this; }
		public Packer Str(string value) { text.Append(value.Length).Append('$').Append(value).Append('$'); return this; }

		/// <summary>The trailing result: error text, code, sub-code, sub-reason.</summary>
		public Packer Success() { return Str(string.Empty).Int(0).Int(0).Str(string.Empty); }
		public Packer Canceled() { return Str("Not available in the stand-in").Int((int)HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED).Int(0).Str(string.Empty); }
		public Packer Result(int code) { return Str(string.Empty).Int(code).Int(0).Str(string.Empty); }

		public override string ToString() { return text.ToString(); }
	}
}
