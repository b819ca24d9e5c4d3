/// <summary>
/// Consumable used in a stage.
/// </summary>
public enum UseItemtype
{
	HpPotion,
	MpPotion,
}
