namespace Server
{
	/// <summary>
	/// Inventory that an extension request enlarges.
	/// </summary>
	public enum InventoryType
	{
		GuardianInventory,
		ItemInventory,
		GemInventory,
		RuneInventory,
	}
}
