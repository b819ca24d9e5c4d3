/*
 * 37-specific calls forwarded to SupportPlatformCall. Each passes the caller's delegate to the
 * bridge as the callback.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class C37
	{
		public static void ShowQuitPopup( HSPCore.VoidDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.C37_SHOW_QUIT_POPUP, callback );
		}

		public static void SetChangeAccountEvent( HSPCore.ResultDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.C37_SET_CHANGE_ACCOUNT_EVENT, callback );
		}
	}
}
