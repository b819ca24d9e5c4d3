using UnityEngine;
using System.Collections.Generic;
using Client;

/// <summary>
/// 포션 사용 관리자: uses potions from the inventory on the player, and holds the shop helpers
/// for item prices and option texts. A price is the item's PriceBuy per unit, paid in its
/// CashType.
/// </summary>
public class ItemUseMgr : MonoBehaviour
{
	/// <summary>
	/// The option's name is its localisation key.
	/// </summary>
	public static string GetOptionTypeToString(GlobalData.SkillOption optionType)
	{
		return optionType.ToString();
	}

	/// <summary>
	/// Plus and Multiply show "+" only for non-negative values (a negative value carries its own
	/// sign); Minus shows "-".
	/// </summary>
	public static string GetOperatorTypeToString(GlobalData.OptionOperator optionOperator, float value)
	{
		switch (optionOperator)
		{
			case GlobalData.OptionOperator.Plus:
			case GlobalData.OptionOperator.Multiply:
				return (value >= 0) ? "+" : string.Empty;
			case GlobalData.OptionOperator.Minus:
				return "-";
		}
		return string.Empty;
	}

	/// <summary>
	/// The shop tab of an item's store tab: ETC and POTION items are sold under CONVENIENCE. Other
	/// values map to no tab.
	/// </summary>
	public static SEL_ITEM_TYPE GetShopType(GlobalData.ItemLobbyUiTabType storeTapType)
	{
		switch (storeTapType)
		{
			case GlobalData.ItemLobbyUiTabType.WEAPON:		return SEL_ITEM_TYPE.WEAPON;
			case GlobalData.ItemLobbyUiTabType.ARMOR:		return SEL_ITEM_TYPE.ARMOR;
			case GlobalData.ItemLobbyUiTabType.ACCESSORY:	return SEL_ITEM_TYPE.ACCESSORY;
			case GlobalData.ItemLobbyUiTabType.ETC:
			case GlobalData.ItemLobbyUiTabType.POTION:		return SEL_ITEM_TYPE.CONVENIENCE;
			case GlobalData.ItemLobbyUiTabType.SKIN:		return SEL_ITEM_TYPE.SKIN;
		}
		return (SEL_ITEM_TYPE)(-1);
	}

	public static bool IsEnoughCash(GlobalData.NormalItemAttribute attribute, int buyCount = 1)
	{
		return GHGlobal.instance.EnoughPrice(attribute.CashType, attribute.PriceBuy * buyCount);
	}

	/// <summary>
	/// Sends the purchase; GHGlobal deducts the price once the request is sent.
	/// </summary>
	public static void BuyItem(GlobalData.NormalItemAttribute attribute, int buyCount = 1)
	{
		GHGlobal.instance.SendBuyItemEvent(attribute.Id, buyCount);
	}

	public static void BuyItemUseMoney(GlobalData.NormalItemAttribute attribute, int buyCount)
	{
		GHGlobal.instance.SpendMoney(attribute.CashType, attribute.PriceBuy * buyCount);
	}

	/// <summary>
	/// Uses one of these items from the inventory (the server is told) and applies its recovery
	/// options to the player: HPRecovery heals (a Multiply value is a fraction of the maximum),
	/// SPRecovery restores SP. Nothing happens without such an item in the inventory.
	/// </summary>
	public void UseItem(Player player, GlobalData.NormalItemAttribute attribute)
	{
		if (player == null || attribute == null)
			return;

		InventorySlotData slot = null;
		foreach (InventorySlotData item in GHGlobal.inventoryItemUIDMap.Values)
		{
			if (item != null && item.attribute != null && item.attribute.Id == attribute.Id && item.count > 0)
			{
				slot = item;
				break;
			}
		}
		if (slot == null)
			return;

		slot.count -= 1;
		ServerMessage.instance.SendUseItemEvent(slot.itemUID);
		if (slot.count <= 0)
			GHGlobal.inventoryItemUIDMap.Remove(slot.itemUID);

		foreach (GlobalData.OptionType option in attribute.itemOption)
		{
			switch (option.optionType)
			{
				case GlobalData.SkillOption.HPRecovery:
					if (option.optionOperator == GlobalData.OptionOperator.Multiply)
						player.OnHealPercent(option.optionValue);
					else
						player.AddHP(option.optionValue);
					break;
				case GlobalData.SkillOption.SPRecovery:
					player.AddSP(option.optionValue, true);
					break;
			}
		}
	}
}
