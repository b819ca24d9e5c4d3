namespace Server
{
	/// <summary>
	/// How the account logs in.
	/// </summary>
	public enum LoginType
	{
		UID,
	}
}
