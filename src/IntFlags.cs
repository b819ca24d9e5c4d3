/// <summary>
/// Bit flags packed in an int (e.g. the push alert options sent to the server).
/// </summary>
public static class IntFlags
{
	/// <summary>Sets the bits of flag in value.</summary>
	public static void Set(ref int value, int flag)
	{
		value |= flag;
	}
}
