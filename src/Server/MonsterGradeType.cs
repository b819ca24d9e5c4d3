namespace Server
{
	/// <summary>
	/// Monster grade from the monster table.
	/// </summary>
	public enum MonsterGradeType
	{
		Normal,
		Elite,
		MiddleBoss,
		Boss,
	}
}
