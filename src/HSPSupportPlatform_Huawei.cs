/*
 * Huawei-specific calls, each forwarding a PLATFORM_METHOD value cast to int to
 * SupportPlatformCall. Only SetChangeAccountEvent supplies a callback; the others are
 * fire-and-forget.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class Huawei
	{
		public static void ActivateFloatView(bool activate)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.HUAWEI_ACTIVATE_FLOAT_VIEW, null, activate);
		}

		public static void ReleaseMemory()
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.HUAWEI_RELEASE_MEMORY, null);
		}

		public static void SetChangeAccountEvent(HSPCore.ResultDelegate callback)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.HUAWEI_SET_CHANGE_ACCOUNT_EVENT, callback);
		}

		/// <summary>
		/// The four strings reach the bridge in parameter order with no checks, so swapping
		/// arguments goes undetected.
		/// </summary>
		public static void SendRoleInfo(string roleName, string gameRank, string gameArea, string gameSociaty)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.HUAWEI_SEND_ROLE_INFO, null,
				roleName, gameRank, gameArea, gameSociaty);
		}
	}
}
