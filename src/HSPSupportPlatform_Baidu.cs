/*
 * Baidu-specific calls that forward a PLATFORM_METHOD value, cast to int, to SupportPlatformCall.
 * Only the event and popup methods pass a callback.
 */
using NE.Hsp;
public partial class HSPSupportPlatform
{
	public class Baidu
	{
		public static void SetChangeAccountEvent( HSPCore.ResultDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.BAIDU_SET_CHANGE_ACCOUNT_EVENT, callback );
		}

		/// <summary>
		/// Fire-and-forget: the callback is null, so the caller learns nothing about the outcome.
		/// </summary>
		public static void CloseFloatView()
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.BAIDU_CLOSE_FLOAT_VIEW, null );
		}

		public static void ReleaseMemory()
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.BAIDU_RELEASE_MEMORY, null );
		}
		
		public static void ShowQuitPopup( HSPCore.VoidDelegate callback )
		{
			HspNativeBridge.SupportPlatformCall( (int) PLATFORM_METHOD.BAIDU_SHOW_QUIT_POPUP, callback );
		}
	}
}
