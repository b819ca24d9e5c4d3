// Stand-in for the HSP platform SDK (HSPCallbackHandler, HSPEventListener): the table of callbacks waiting for a native reply, keyed by the
// number sent with the call, and the registered event listeners. The listeners are the game's HSPCore/HSPMessage/HSPUiLauncher interfaces,
// held as objects since those types live in the game.
using System.Collections.Generic;

public static class HSPCallbackHandler
{
	private static readonly Dictionary<int, object> callbacks = new Dictionary<int, object>();
	private static int lastNumber;

	/// <summary>Registers callback (null too) and returns the number a reply names it by.</summary>
	public static int RegisterCallback(object callback)
	{
		lock (callbacks)
		{
			int number = ++lastNumber;
			callbacks[number] = callback;
			return number;
		}
	}

	/// <summary>The callback registered under number, or null.</summary>
	public static object GetCallback(int number)
	{
		lock (callbacks)
		{
			object callback;
			return callbacks.TryGetValue(number, out callback) ? callback : null;
		}
	}

	public static void UnregisterCallback(int number)
	{
		lock (callbacks)
			callbacks.Remove(number);
	}
}

public static class HSPEventListener
{
	public static readonly List<object> afterLoginListenerList = new List<object>();
	public static readonly List<object> afterLogoutListenerList = new List<object>();
	public static readonly List<object> afterResetAccountListenerList = new List<object>();
	public static readonly List<object> afterMappingToAccountListenerList = new List<object>();
	public static readonly HashSet<object> sReceiveBeforeLoginListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sReceiveBeforeLogoutListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sReceiveBeforeResetAccountListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sReceiveBeforeMappingToAccountListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sChangeMyProfileListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sUiEventListnerSet = new HashSet<object>();
	public static readonly HashSet<object> sReceiveMessageListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sReceivePacketListenerSet = new HashSet<object>();
	public static readonly HashSet<object> sReceivePushNotificationListenerSet = new HashSet<object>();
}
