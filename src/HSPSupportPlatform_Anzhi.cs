/*
 * Anzhi-specific calls on the shared HSPSupportPlatform partial class. Each one forwards a
 * PLATFORM_METHOD value, cast to int, to SupportPlatformCall. ShowQuitPopup and
 * SetChangeAccountEvent hand their delegate to the bridge, while the other two pass null and get
 * no reply.
 */
using NE.Hsp;
public partial class HSPSupportPlatform {
	public class Anzhi
	{
		public static void ShowQuitPopup( HSPCore.VoidDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.ANZHI_SHOW_QUIT_POPUP, callback );
		}
		public static void ActivateFloatView (bool activate)
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.ANZHI_ACTIVATE_FLOAT_VIEW, null, activate );
		}
		public static void SetChangeAccountEvent (HSPCore.ResultDelegate callback)
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.ANZHI_SET_CHANGE_ACCOUNT_EVENT, callback );
		}
		/// <summary>
		/// The three strings go to the bridge in parameter order, unchecked.
		/// </summary>
		public static void SendRoleInfo (string roleName, string roleLevel, string serverId)
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.ANZHI_SEND_ROLE_INFO, null, roleName, roleLevel, serverId );
		}
	}
}
