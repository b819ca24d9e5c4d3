namespace Server
{
	/// <summary>
	/// Result of a reward request.
	/// </summary>
	public enum RewardResultResType
	{
		SUCCESS = 1,
	}
}
