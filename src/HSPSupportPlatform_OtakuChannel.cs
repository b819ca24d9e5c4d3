/*
 * Calls specific to this channel, forwarded to SupportPlatformCall. ShowQuitPopup adapts the
 * bridge's result-based callback to a plain bool for the caller. The other two methods either pass
 * no callback or hand over the caller's delegate unchanged.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class OtakuChannel
	{
		public static void SendRoleInfo(string roleId, string roleName, string serverId, string serverName, string roleLevel,
			string roleVip, string roleBalance, int saveState)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.OTAKU_CHANNEL_SEND_ROLE_INFO, null,
				roleId, roleName, serverId, serverName, roleLevel, roleVip, roleBalance, saveState);
		}

		public static void ShowQuitPopup(System.Action<bool> callback)
		{
			// Wraps the caller's Action<bool> in a ResultDelegate, so the bridge sees its usual
			// callback type. The caller receives only result.IsSuccess(), and the rest of the
			// HSPResult is dropped.
			HSPCore.ResultDelegate resultHandler = ( HSPResult result ) => {
				callback( result.IsSuccess() );
			};
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.OTAKU_CHANNEL_SHOW_QUIT_POPUP, resultHandler );
		}

		public static void SetFloatViewLogoutEvent(HSPCore.VoidDelegate callback)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.OTAKU_CHANNEL_SET_FLOATVIEW_LOGOUT_EVENT, callback);
		}
	}
}
