/*
 * Wandou-specific calls forwarded to SupportPlatformCall. ActivateFloatView passes no callback;
 * the logout event passes the caller's delegate.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class Wandou
	{
		public static void ActivateFloatView( bool activate )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.WANDOU_ACTIVATE_FLOAT_VIEW, null, activate );
		}

		public static void SetFloatViewLogoutEvent(HSPCore.VoidDelegate callback)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.WANDOU_SET_FLOATVIEW_LOGOUT_EVENT, callback);
		}
	}
}
