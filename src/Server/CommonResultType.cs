namespace Server
{
	/// <summary>
	/// Result of a purchase or compose request; any other value is an ERROR_REASON.
	/// </summary>
	public enum CommonResultType
	{
		SUCCEED = 1,
	}
}
