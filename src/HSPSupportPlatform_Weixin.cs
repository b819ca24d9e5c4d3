/*
 * Answers synchronously through SupportPlatformGet<bool>, with no callback.
 */
using NE.Hsp;

public partial class HSPSupportPlatform
{
	public class Weixin
	{
		public static bool IsInstalled()
		{
			return HspNativeBridge.SupportPlatformGet<bool>( (int) PLATFORM_METHOD.WEIXIN_ISA_INSTALLED );
		}
	}
}
