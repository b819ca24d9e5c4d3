/*
 * Wraps one native message object and groups the static push-notification, ad-push consent and
 * message calls. An instance holds a bridge index plus a Java-side object built from that index.
 * Its getters call into that Java object each time, so nothing is cached in C#. Most static calls
 * go through the bridge's UtilCall or MsgCall with the caller's callback. SendPacket instead
 * registers its callback itself and calls Java directly. Receive listeners are only added to
 * shared sets in HSPEventListener. Dispose has to release both the bridge slot and the Java
 * object.
 */
using NE.Hsp;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HSPMessage : IDisposable {
    public interface HSPLoadMessagesCB
    {

        void OnMessagesLoad(List<HSPMessage> messages, HSPResult result);

    }

    public interface HSPQueryNewMessageCountCB
    {

        void OnNewMessageCountReceive(int messageCount, HSPResult result);

    }

    public interface HSPQueryNewNoticeCountCB
    {

        void OnNewNoticeCountReceive(int noticeCount, HSPResult result);

    }

    public enum HSPMessageContentType
    {

        HSP_MESSAGECONTENTTYPE_TEXT,

        HSP_MESSAGECONTENTTYPE_IMAGE

    }

    public interface HSPSendTextMessageCB
    {

        void OnMessageSend(HSPMessage message, HSPResult result);

    }

    public interface HSPSendPushNotificationCB
    {

        void OnPushNotificationSend(HSPResult result);

    }



    public interface HSPSendPacketCB
    {

        void OnPacketSend(HSPResult result);

    }

    public interface HSPSetPushNotificationCB
    {

        void OnPushNotificationSet(HSPResult result);

    }

    public interface HSPReceiveMessageListener
    {

        void OnMessageReceive(HSPMessage message);

    }

    public interface HSPReceivePushNotificationListener
    {

        void OnPushNotificationReceive(Dictionary<string, string> pushData);

    }

    public interface HSPReceivePacketListener
    {

        void OnPacketReceive(int gameNo, int type, long senderMemberNo, byte[] data);

    }

	/// <summary>
	/// Bridge-side handle for this message. The same value is given to the Java constructor and
	/// released again in Dispose.
	/// </summary>
	int _index;

    AndroidJavaObject jo;

    /// <summary>
    /// The Java peer is created at once from the index, and every getter below reads through it.
    /// </summary>
    public HSPMessage( int index )
	{
		_index = index;
		jo = new AndroidJavaObject("com.evlerel.hsp.deprecated.HspMessage", _index);
	}

	public static void AddPushNotificationReceiveListener( HSPReceivePushNotificationListener listener )
	{
		HSPEventListener.sReceivePushNotificationListenerSet.Add( listener );
	}

	public static void SendPushNotification( long memberNo, String message,
			Dictionary<String, String> data, HSPSendPushNotificationCB callback )
	{
		// Invalid input is answered synchronously. A member number below 1, or a null or empty
		// message, sends a failure result straight to the callback and returns without reaching
		// the bridge. For example, memberNo 0 with message "hi" still gets a failure callback.
		if ( memberNo < 1 || string.IsNullOrEmpty( message ) ) {
			callback.OnPushNotificationSend( new HSPResult(
					"HSPSERVICE", 4099, 0,
					"Failed to send push notification. Invalid parameter." ) );
			return;
		}

		HspNativeBridge.UtilCall( 8, callback, memberNo, message, data );
	}

	public static void SetPushNotification (bool enable, HSPSetPushNotificationCB callback)
	{
		HspNativeBridge.UtilCall( 9, callback, enable );
	}

	/// <summary>
	/// A synchronous read from the bridge, unlike SetPushNotification, which reports through a
	/// callback.
	/// </summary>
	public static bool IsEnablePushNotification()
	{
		return HspNativeBridge.UtilGet<bool>( 8 );
	}

	[Obsolete("AlertAdPushAgreement() is deprecated.", false)]
	public static void AlertAdPushAgreement(System.Action<bool, bool, HSPResult> callback)
	{
		HspNativeBridge.UtilCall( 26, callback );
	}
	
	/// <summary>
	/// Sends the two consent flags and the UI choice to the bridge in parameter order.
	/// GetAdPushAgreement and the obsolete AlertAdPushAgreement use the same callback shape: two
	/// booleans and a result.
	/// </summary>
	public static void SetAdPushAgreement (bool agreedAd, bool agreedNight, bool useResultUI, System.Action<bool, bool, HSPResult> callback)
	{
		HspNativeBridge.UtilCall( 27, callback, agreedAd, agreedNight, useResultUI );
	}

	public static void GetAdPushAgreement (System.Action<bool, bool, HSPResult> callback)
	{
		HspNativeBridge.UtilCall( 28, callback );
	}

	/// <summary>
	/// Releases the bridge slot first, then the Java reference. The getters all go through jo, so
	/// the instance is not meant for further use after this.
	/// </summary>
	public void Dispose()
	{
		HspNativeBridge.ReleaseObject(_index);
		jo.Dispose();
	}

	[Obsolete("GetMessageNo is deprecated.", false)]
	public long GetMessageNo()
	{
		return jo.Call<long>("getMessageNo");
	}

	[Obsolete("GetSenderMemberNo is deprecated.", false)]
	public long GetSenderMemberNo()
	{
		return jo.Call<long>("getSenderMemberNo");
	}

	[Obsolete("GetReceiverMemberNo is deprecated.", false)]
	public long GetReceiverMemberNo()
	{
		return jo.Call<long>("getReceiverMemberNo");
	}

	[Obsolete("GetContentType is deprecated.", false)]
	public HSPMessageContentType GetContentType()
	{
		// The Java int is cast straight onto the enum, so 0 gives TEXT and 1 gives IMAGE. Any
		// other number becomes an unnamed enum value rather than an error.
		return (HSPMessageContentType)jo.Call<int>("getContentType");
	}

	[Obsolete("GetContent is deprecated.", false)]
	public string GetContent()
    {
        return jo.Call<string>("getContent");
    }

    [Obsolete("GetSendedDate is deprecated.", false)]
    public DateTime GetSendedDate()
    {
		String sendedDateString = null;
        sendedDateString = jo.Call<string>("getSentDate");

		// A null or empty string gives DateTime.MinValue. Otherwise the text must be exactly
		// fourteen digits, from year down to seconds, or ParseExact throws FormatException. The
		// null provider means the current culture is used.
		return !String.IsNullOrEmpty(sendedDateString) ? DateTime.ParseExact(sendedDateString, "yyyyMMddHHmmss", null) : DateTime.MinValue;
    }

	[Obsolete("IsSenderAdmin is deprecated.", false)]
	public bool IsSenderAdmin()
	{
		return jo.Call<bool>("isSenderAdmin");
	}

	[Obsolete("IsReceiverAdmin is deprecated.", false)]
	public bool IsReceiverAdmin()
	{
		return jo.Call<bool>("isReceiverAdmin");
	}

	[Obsolete("LoadMessagesFromMessageNo is deprecated.", false)]
	public static void LoadMessagesFromMessageNo(long messageNo, int count, HSPLoadMessagesCB callback)
	{
		// MsgCall uses its own codes, 0 to 3 in this class, separate from UtilCall. messageNo and
		// count are forwarded with no range check.
		HspNativeBridge.MsgCall( 0, callback, messageNo, count );
	}

	[Obsolete("QueryNewMessageCount is deprecated.", false)]
	public static void QueryNewMessageCount(HSPQueryNewMessageCountCB callback)
	{
		HspNativeBridge.MsgCall( 1, callback );
	}

	[Obsolete("QueryNewNoticeCount is deprecated.", false)]
	public static void QueryNewNoticeCount(HSPQueryNewNoticeCountCB callback)
	{
		HspNativeBridge.MsgCall( 2, callback );
	}
	
	[Obsolete("SendTextMessage is deprecated.", false)]
	public static void SendTextMessage(long memberNo, string text, HSPSendTextMessageCB callback)
	{
		HspNativeBridge.MsgCall( 3, callback, memberNo, text );
	}

    [Obsolete("SendPacket is deprecated.", false)]
    public static void SendPacket(long memberNo, int type, byte[] data, HSPSendPacketCB callback)
    {
		// Unlike the other calls, this one registers the callback with HSPCallbackHandler to get
		// an integer id. It hands that id, not the callback object, to the static Java method. The
		// using block disposes the AndroidJavaClass right after the call.
		int cbId = HSPCallbackHandler.RegisterCallback( callback );
		using(AndroidJavaClass msg = new AndroidJavaClass("com.evlerel.hsp.deprecated.HspMessage")) {
			msg.CallStatic( "hspSendPacket", memberNo, type, data, cbId );
		}
    }
	
	[Obsolete("AddMessageReceiveListener is deprecated.", false)]
	public static void AddMessageReceiveListener(HSPReceiveMessageListener listener)
	{
		// Listeners are only ever added here; this class offers no matching way to remove them.
		HSPEventListener.sReceiveMessageListenerSet.Add(listener);
	}

    [Obsolete("AddPacketReceiveListener is deprecated.", false)]
    public static void AddPacketReceiveListener(HSPReceivePacketListener listener)
    {
        HSPEventListener.sReceivePacketListenerSet.Add(listener);
    }
}
