namespace Server
{
	/// <summary>
	/// Hero class. The three heroes are 0 to 2 (callers loop while the value is below 3);
	/// LastClassIndex counts them and also stands for "no class". PC_Public marks items every class
	/// can use; the numbering follows CHARACTER_CLASS_TYPE.
	/// </summary>
	public enum ClassType
	{
		PC_Public = -1,
		PC_Warrior = 0,
		PC_Archer = 1,
		PC_Magician = 2,
		LastClassIndex = 3,
		ERROR = 4,
		/// <summary>Older name of PC_Warrior.</summary>
		SwordMan = PC_Warrior,
	}
}
