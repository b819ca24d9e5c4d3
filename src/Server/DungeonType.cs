namespace Server
{
	/// <summary>
	/// Stage or dungeon kind with its difficulty. NULL (0) is also what an unset saved choice reads
	/// as.
	/// </summary>
	public enum DungeonType
	{
		NULL = 0,
		StageNormal,
		StageHard,
		StageElite,
		StageHell,
		PremiumNormal,
		PremiumHard,
		Event,
		SecondContinentNormal,
		SecondContinentHard,
		SecondContinentElite,
	}
}
