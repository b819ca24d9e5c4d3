namespace Server
{
	/// <summary>
	/// Gacha box kind (lucky box table index).
	/// </summary>
	public enum LuckyBoxType
	{
		CharacterItemNormal,
		WeaponCash,
		ArmorCash,
		AccessoryCash,
		GuardianCash,
		TicketGuardian,
		Event,
		GuardianMedal1,
		GuardianMedal2,
		GuardianMedal3,
		GuardianMedal4,
	}
}
