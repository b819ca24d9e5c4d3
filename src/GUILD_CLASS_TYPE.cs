/// <summary>
/// Guild rank (nGuildMemberClass) as the guild window checks officers.
/// </summary>
public enum GUILD_CLASS_TYPE
{
	GUILD_CLASS_SUBMASTER = 5,
	GUILD_CLASS_MASTER = 10,
}
