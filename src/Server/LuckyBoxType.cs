namespace Server
{
	/// <summary>
	/// Gacha box kind (lucky box table index).
	/// </summary>
	public enum LuckyBoxType
	{
		CharacterItemNormal,
		// Index 1: the crystal guardian box (LuckyBoxItem's Index == 1 checks, the ratio window).
		GuardianCash,
		WeaponCash,
		ArmorCash,
		AccessoryCash,
		TicketGuardian,
		Event,
		GuardianMedal1,
		GuardianMedal2,
		GuardianMedal3,
		GuardianMedal4,
	}
}
