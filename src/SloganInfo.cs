/// <summary>
/// Loading screen slogans: the loading animation bundles are "LoadingAnimation_0" to
/// "LoadingAnimation_{SloganCount - 1}", one picked at random.
/// </summary>
public static class SloganInfo
{
	public static int SloganCount = 1;
}
