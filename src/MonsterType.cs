/// <summary>
/// Guardian role from the monster table ("Assassin" reads as None), or a material monster
/// (Evolution, Enchant).
/// </summary>
public enum MonsterType
{
	None,
	Fighter,
	Mage,
	Support,
	Tank,
	Marksman,
	Evolution,
	Enchant,
}
