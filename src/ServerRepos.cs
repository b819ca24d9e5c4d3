using System.Collections.Generic;

/// <summary>
/// Data the server keeps for the user. Nothing fills UserGoldTreasure in this client, so it stays
/// null and the late bundle download waits its full delay.
/// </summary>
public static class ServerRepos
{
	public static GoldTreasure UserGoldTreasure;

	/// <summary>
	/// The user's gold and the gold steps (_type) of its table.
	/// </summary>
	public class GoldTreasure
	{
		public long _gold;
		public List<GoldTreasureStep> _sotableData = new List<GoldTreasureStep>();
	}

	public class GoldTreasureStep
	{
		public int _type;
	}
}
