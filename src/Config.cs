/// <summary>
/// Shared settings.
/// </summary>
public static class Config
{
	/// <summary>
	/// Chat type of a sent message: 1 is a system notice, shown without the sender name.
	/// </summary>
	public enum eChatType
	{
		System = 1,
	}
}
