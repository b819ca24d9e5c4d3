namespace Server
{
	/// <summary>
	/// Quest action ids.
	/// </summary>
	public enum ActionType
	{
		에테르석사용수,
	}
}
