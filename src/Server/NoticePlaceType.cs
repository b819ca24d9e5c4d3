namespace Server
{
	/// <summary>
	/// Where a notice popup is shown.
	/// </summary>
	public enum NoticePlaceType
	{
		MainGame,
		SelectMap,
		BossRaid,
		LuckyBox,
		Match,
		InfiniteWar,
		Arena,
		MoneyShop,
	}
}
