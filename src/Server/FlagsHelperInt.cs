namespace Server
{
	/// <summary>
	/// Bit flags packed in an int value from the server.
	/// </summary>
	public static class FlagsHelperInt
	{
		/// <summary>True when a bit of flag is set in value.</summary>
		public static bool IsSet(int value, int flag)
		{
			return (value & flag) != 0;
		}
	}
}
