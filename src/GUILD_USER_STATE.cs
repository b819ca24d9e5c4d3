/// <summary>
/// Guild membership state of the user (UserGuildInfo.nState): 0 no guild, 1 in a guild, 2 join
/// requested.
/// </summary>
public enum GUILD_USER_STATE
{
	GUILD_USER_STATE_NOGUILD = 0,
	GUILD_USER_STATE_GUILD = 1,
	GUILD_USER_STATE_REQUEST = 2,
}
