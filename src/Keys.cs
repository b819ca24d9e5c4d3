/// <summary>
/// PlayerPrefs key names.
/// </summary>
public static class Keys
{
	public const string UserDeviceUID = "UserDeviceUID";
	public const string DisableReviewAnswer = "DisableReviewAnswer";
	/// <summary>Prefix of the developer option flags, stored as "DevOption_{index}".</summary>
	public const string DevOption = "DevOption";
	public const string Key_BundleVersionCode = "Key_BundleVersionCode";
	public const string ShowDevLog = "ShowDevLog";
	public const string ShwoDownLoadBundleLog = "ShwoDownLoadBundleLog";
	public const string ShowServerLog = "ShowServerLog";
	public const string AllowNightPush = "AllowNightPush";
	public const string AllowPush = "AllowPush";
	/// <summary>The same key BundleManager keeps the device's bundle version under.</summary>
	public const string BundleVersion = "BundleVersion";
	public const string PreviousChatChannel = "PreviousChatChannel";
}
