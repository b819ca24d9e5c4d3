/// <summary>
/// Hero training stat. Its grade is read at index value + 15; FixedDamageIncrease shares the
/// defence grade at index 16.
/// </summary>
public enum UpgradeType
{
	Attack,
	Defence,
	Critical,
	HpIncrease,
	SpIncrease,
	FixedDamageIncrease,
}
