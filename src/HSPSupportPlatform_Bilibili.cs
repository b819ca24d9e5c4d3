/*
 * Bilibili-specific calls forwarded to SupportPlatformCall. NotifyZone passes no callback;
 * SetInvalidAccountEvent hands over the caller's delegate.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class Bilibili
	{
		public static void NotifyZone(string roleId, string roleName)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.BILIBILI_NOTIFY_ZONE, null, roleId, roleName);
		}

		public static void SetInvalidAccountEvent(HSPCore.VoidDelegate callback)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.BILIBILI_SET_INVALID_ACCOUNT_EVENT, callback);
		}
	}
}
