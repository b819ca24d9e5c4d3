/*
 * Turns an action name into a UI URI handle through the bridge. When the bridge answers with the
 * index -1, it logs an error and returns null.
 */
using NE.Hsp;

public class HSPUgalleLix
{
	public static HSPUiUri GetUiUri(string action)
	{
		int index = HspNativeBridge.UiGet<int>( 6, action );
		if ( index == -1 ) {
			HSPLog.Error("Login or LoadServiceProperties must be called.", null, null);
			return null;
		}
		return new HSPUiUri( index );
	}
}
