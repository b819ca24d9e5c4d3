namespace Server
{
	/// <summary>
	/// Money kinds, numbered from 0, as GetMoneyStringByType names them.
	/// </summary>
	public enum RewardType
	{
		Gold,
		Crystal,
		Gem,
		MedalPoint,
	}
}
