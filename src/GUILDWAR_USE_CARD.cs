/// <summary>
/// Guild war cards used, one bit each.
/// </summary>
[System.Flags]
public enum GUILDWAR_USE_CARD
{
	GUILDWAR_USE_CARD1 = 0x01,
	GUILDWAR_USE_CARD2 = 0x02,
	GUILDWAR_USE_CARD3 = 0x04,
}
