/*
 * Wraps each Twitter action in a static method that forwards to HspNativeBridge.TwitterCall with a
 * fixed operation number from 0 to 11, the caller's callback object and the arguments packed into
 * an object array. Results come back only through the nested callback interfaces. Each receives an
 * HSPResult, and the request interfaces also receive a name, friend ids, or parallel lists of ids,
 * names and image URLs. The two screenshot feeds request a screen capture before forwarding.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Obsolete("HSPTwitter is deprecated")]
public class HSPTwitter
{
	public interface HSPTwitterLoginCB
	{
		void OnLogin(HSPResult result);
	}

	public interface HSPTwitterLogoutCB
	{
		void OnLogout(HSPResult result);
	}

	public interface HSPTwitterVerifyAuthenticationCB
	{
		void OnAuthenticationVerify(HSPResult result);
	}

    public interface HSPTwitterFeedCB
	{
		void OnFeed(HSPResult result);
	}

	public interface HSPTwitterFeedScreenShotCB
	{
		void OnFeed(HSPResult result);
	}

	public interface HSPTwitterFeedImageCB
	{
		void OnFeed(HSPResult result);
	}

	public interface HSPTwitterFeedByUICB
	{
		void OnFeed(HSPResult result);
	}

	public interface HSPTwitterFeedScreenShotByUICB
	{
		void OnFeed(HSPResult result);
	}

	public interface HSPTwitterFeedImageByUICB
	{
		void OnFeed(HSPResult result);
	}

	public interface HSPTwitterRequestUserNameCB
	{
		void OnUserNameReceive(string name, HSPResult result);
	}

	public interface HSPTwitterRequestFriendListCB
	{
		void OnFriendListReceive(List<long> friendIds, HSPResult result);
	}

	public interface HSPTwitterRequestFriendInfosCB
	{
		void OnFriendInfosReceive(List<long> idArray, List<string> nameArray, List<string> imageUrlArray, HSPResult result);
	}

	/// <summary>
	/// Operation 0, with force passed through as the only argument.
	/// </summary>
	public static void Login(bool force, HSPTwitterLoginCB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(0, callback, new object[] { force });
	}
	
	public static void Logout(HSPTwitterLogoutCB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(1, callback);
	}

	public static void VerifyAuthentication(HSPTwitterVerifyAuthenticationCB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(2, callback);
	}

	/// <summary>
	/// Every feed call packs doAuthentication first and message second, and the image variants add
	/// imagePath third, so the bridge sees the same argument order across operations 3 to 8.
	/// </summary>
	public static void Feed(bool doAuthentication, string message, HSPTwitterFeedCB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(3, callback, new object[] { doAuthentication, message});
	}

	public static void FeedScreenShot(bool doAuthentication, string message, HSPTwitterFeedScreenShotCB callback)
	{
		// The capture is requested under a fixed file name, and FeedScreenShotByUI uses the same
		// name, so both methods write to one file.
		Application.CaptureScreenshot("twitterScreenShot.png");
        NE.Hsp.HspNativeBridge.TwitterCall(4, callback, new object[] { doAuthentication, message});
	}

	public static void FeedImage(bool doAuthentication, string message, string imagePath, HSPTwitterFeedScreenShotCB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(5, callback, new object[] { doAuthentication, message, imagePath});
	}

	public static void FeedByUI(bool doAuthentication, string message, HSPTwitterFeedByUICB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(6, callback, new object[] { doAuthentication, message});
	}

	public static void FeedScreenShotByUI(bool doAuthentication, string message, HSPTwitterFeedScreenShotByUICB callback)
	{
		Application.CaptureScreenshot("twitterScreenShot.png");
        NE.Hsp.HspNativeBridge.TwitterCall(7, callback, new object[] { doAuthentication, message});
	}

	public static void FeedImageByUI(bool doAuthentication, string message, string imagePath, HSPTwitterFeedScreenShotByUICB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(8, callback, new object[] { doAuthentication, message, imagePath});
	}

	public static void RequestUserName(string idCode, HSPTwitterRequestUserNameCB callback)
	{
        // Operations 9 and 10 both send the idCode string as their only argument.
        NE.Hsp.HspNativeBridge.TwitterCall(9, callback, new object[] { idCode});
	}

	public static void RequestFriendList(string idCode, HSPTwitterRequestFriendListCB callback)
	{
        NE.Hsp.HspNativeBridge.TwitterCall(10, callback, new object[] { idCode});
	}

	public static void RequestFriendInfos(List<long> idCodes, HSPTwitterRequestFriendInfosCB callback)
	{
        // The list is wrapped as a single array element rather than spread out, so the bridge
        // receives one List<long> argument.
        NE.Hsp.HspNativeBridge.TwitterCall(11, callback, new object[] { idCodes });
	}
}
