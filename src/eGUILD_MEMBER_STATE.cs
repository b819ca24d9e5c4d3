/// <summary>
/// Guild membership states as UserGuildInfo.nState holds them (an int): 1 is a member of a guild.
/// </summary>
public static class eGUILD_MEMBER_STATE
{
	public const int eGUILD_MEMBER_NORMAL = 1;
}
