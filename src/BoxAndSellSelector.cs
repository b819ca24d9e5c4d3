/// <summary>
/// Box list and sell list selection.
/// </summary>
public static class BoxAndSellSelector
{
	/// <summary>
	/// Sort order of the guardian sell list.
	/// </summary>
	public enum SortType
	{
		Skill,
	}
}
