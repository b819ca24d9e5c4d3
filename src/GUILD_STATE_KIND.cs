/// <summary>
/// Guild membership state (UserGuildInfo.nState) as the guild list reads it: 0 none, 2 join
/// requested.
/// </summary>
public enum GUILD_STATE_KIND
{
	None = 0,
	ApplyJoin = 2,
}
