/// <summary>
/// Guild rank of the user (UserGuildInfo.nClass): REQUEST 0 is an applicant (set with a join
/// request), MASTER 10 is the founder (set when a guild is created); numbered as
/// GUILD_MEMBER_CLASS.
/// </summary>
public enum GUILD_CLASS
{
	REQUEST = 0,
	MEMBER = 1,
	/// <summary>The sub-master.</summary>
	OPERATE = 5,
	MASTER = 10,
}
