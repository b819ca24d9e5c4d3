/// <summary>
/// Chat type of a sent message: 1 is a notice, sent to both the guild and the normal channel.
/// </summary>
public enum eCHATTING_TYPE
{
	eCHATTING_TYPE_BIG = 1,
}
