/*
 * Static device-identity helpers: getDeviceId returns Unity's SystemInfo.deviceUniqueIdentifier
 * unchanged, and getAppUniqueId reads the Android activity's package name.
 */
using UnityEngine;
using Server;

public class ZENRILIAAuthUtil : MonoBehaviour {
    #region renewal device uid
    public static string getDeviceId()
    {
        string nativeDeviceId = getNativeDeviceId();

        return nativeDeviceId;
    }
	
	private static string getNativeDeviceId()
	{
        return SystemInfo.deviceUniqueIdentifier;
	}
	
	/// <summary>
	/// Goes through UnityPlayer.currentActivity, so it needs an Android runtime.
	/// </summary>
	private static string getAppUniqueId()
	{	
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		
		return currentActivity.Call<string>("getPackageName", new object[] {});
	}
    #endregion renewal device uid
}
