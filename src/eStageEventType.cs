/// <summary>
/// Dungeon event bonus: gold (coin) or drop rate times 1.5 to 3.0.
/// </summary>
public enum eStageEventType
{
	eSE_COIN_1point5,
	eSE_COIN_2point0,
	eSE_COIN_2point5,
	eSE_COIN_3point0,
	eSE_Drop_1point5,
	eSE_Drop_2point0,
	eSE_Drop_2point5,
	eSE_Drop_3point0,
}
