/// <summary>
/// Bit flags packed in a byte (e.g. the clear state of a stage: 1, 2 and 4 per quest or
/// difficulty).
/// </summary>
public static class ByteFlags
{
	/// <summary>True when a bit of flag is set in value.</summary>
	public static bool IsSet(byte value, byte flag)
	{
		return (value & flag) != 0;
	}
}
