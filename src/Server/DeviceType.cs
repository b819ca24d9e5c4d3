namespace Server
{
	/// <summary>
	/// Device platform sent to the server.
	/// </summary>
	public enum DeviceType
	{
		Android,
		IOS,
	}
}
