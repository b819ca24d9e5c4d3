/*
 * Flyme-specific calls forwarded to SupportPlatformCall. Both pass a null callback, so neither
 * reports a result.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class Flyme
	{
		public static void ReleaseMemory()
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.FLYME_RELEASE_MEMORY, null);
		}

		public static void ActivateFloatView(bool activate)
		{
			HspNativeBridge.SupportPlatformCall((int)PLATFORM_METHOD.FLYME_ACTIVATE_FLOAT_VIEW, null, activate);
		}
	}
}
