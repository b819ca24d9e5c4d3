/// <summary>
/// Shop and lobby item tab.
/// </summary>
public enum SEL_ITEM_TYPE
{
	WEAPON,
	ARMOR,
	ACCESSORY,
	SKIN,
	CONVENIENCE,
}
