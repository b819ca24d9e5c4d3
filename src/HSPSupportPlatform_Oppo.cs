/*
 * Oppo-specific calls forwarded to SupportPlatformCall. Only ShowQuitPopup passes a callback.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class Oppo
	{		
		public static void ActivateFloatView( bool activate )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.OPPO_ACTIVATE_FLOAT_VIEW, null, activate );
		}

		/// <summary>
		/// Note the order here: serverId comes first, unlike the other platforms' SendRoleInfo. The
		/// values are forwarded in this order.
		/// </summary>
		public static void SendRoleInfo(string serverId, string roleName, string grade)
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.OPPO_SEND_ROLE_INFO, null, serverId, roleName, grade );
		}

		public static void ShowQuitPopup( HSPCore.VoidDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.OPPO_SHOW_QUIT_POPUP, callback );
		}
	}
}
