/// <summary>
/// Outcome of the last guild war.
/// </summary>
public enum GUILDWAR_WINDRAWLOSE
{
}
