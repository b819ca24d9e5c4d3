/// <summary>
/// Monster kill counters of the current stage.
/// </summary>
public static class GameInfo
{
	public static int killedBossMonster;
	public static int killedEliteMonster;
	public static int killedNormalMonster;

	/// <summary>
	/// All monsters killed in the stage; setting it (0 when a stage starts) sets every counter.
	/// </summary>
	public static int KilledMonster
	{
		get { return killedBossMonster + killedEliteMonster + killedNormalMonster; }
		set
		{
			killedBossMonster = value;
			killedEliteMonster = value;
			killedNormalMonster = value;
		}
	}
}
