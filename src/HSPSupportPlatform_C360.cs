/*
 * 360-specific calls forwarded to SupportPlatformCall. Only ShowQuitPopup passes a callback, and
 * CloseFloatView passes null.
 */
using NE.Hsp;
public partial class HSPSupportPlatform
{
	public class C360
	{
		public static void CloseFloatView()
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.C360_CLOSE_FLOAT_VIEW, null );
		}

		public static void ShowQuitPopup( HSPCore.VoidDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.C360_SHOW_QUIT_POPUP, callback );
		}
	}
}
