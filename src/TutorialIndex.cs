/// <summary>
/// Tutorial step index.
/// </summary>
public enum TutorialIndex
{
	BossRaid_PointShop,
}
