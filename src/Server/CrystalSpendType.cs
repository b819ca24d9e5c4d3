namespace Server
{
	/// <summary>
	/// What crystals are spent on.
	/// </summary>
	public enum CrystalSpendType
	{
		None,
		CharacterRevive,
		GuardianRevive,
		HpPotion,
		MpPotion,
	}
}
