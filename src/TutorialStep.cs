/// <summary>
/// Tutorial step to continue from; tutorials start their steps at multiples of 10000.
/// </summary>
public enum TutorialStep
{
	BossRaidDiscover_Tutorial = 40000,
}
