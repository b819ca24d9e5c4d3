namespace Server
{
	/// <summary>
	/// Boss raid kind (sBossRaidType): 0 is the user's own boss raid, any other value the guild
	/// boss raid.
	/// </summary>
	public enum BossRaidType
	{
		BossRaid = 0,
		GUILD_BOSSRAID = 1,
	}
}
