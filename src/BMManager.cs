
/// <summary>
/// Looks up the user's state in the BM (package purchase) events, from the last event info the
/// server sent.
/// </summary>
public class BMManager
{
	public static readonly BMManager instance = new BMManager();

	/// <summary>
	/// The user's entry for an event table; null when the server has sent none for it.
	/// </summary>
	public BM_INFO_CLIENT GetBMInfo(int attendTable)
	{
		if (BMEvent.serverDataInfo == null)
			return null;

		foreach (BM_INFO_CLIENT info in BMEvent.serverDataInfo.BM_Myinfos)
		{
			if (info.nAttendTable == attendTable)
				return info;
		}
		return null;
	}
}
