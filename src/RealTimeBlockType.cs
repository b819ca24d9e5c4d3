/// <summary>
/// How the relay server filters repeats of a real-time command.
/// </summary>
public enum RealTimeBlockType
{
	/// <summary>Every command is delivered.</summary>
	NoBlock,
	/// <summary>A command number is delivered once.</summary>
	UniqueConmmandNumber,
	/// <summary>Only the first command to arrive is carried out.</summary>
	OnlyFirstArriveExcute,
}
