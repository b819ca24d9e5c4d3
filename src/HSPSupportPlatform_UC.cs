/*
 * UC-specific quit popup, forwarded to SupportPlatformCall with the caller's delegate.
 */
using NE.Hsp;
public partial class HSPSupportPlatform
{
	public class UC
	{
		public static void ShowQuitPopup( HSPCore.VoidDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.UC_SHOW_QUIT_POPUP, callback );
		}
	}
}
