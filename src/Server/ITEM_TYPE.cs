namespace Server
{
	/// <summary>
	/// Item category (item table, equip slots).
	/// </summary>
	public enum ITEM_TYPE
	{
		NONE,
		WEAPON,
		ARMOR,
		EARRING,
		NECKLACE,
		RING,
		POTION1,
		POTION2,
		Skin,
		SOUL_STONE,
		ATTRIBUTE_STONE,
		USEABLE_ITEM,
		CONVENIENCE,
		DROPITEM,
		TICKET_GUARDIAN_GACHA,
		TICKET_CRYSTAL_ITEM_GACHA,
		TICKET_GOLD_ITEM_GACHA,
		RUNE_TICKET,
		PREMINU_KEY,
		GUILD_WAR_KEY,
	}
}
