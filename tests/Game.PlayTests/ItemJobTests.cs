using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The item jobs from the main menu, each in a fresh game with the account of account.json.
	public class ItemJobTests
	{
		const string BtnInventory = "MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnInventory";
		const string ItemMenu = "MenuContentsUI/Camera/Panel/MiddleAnchor/ItemMenu/";

		// Sale: Inventory, Sell ("Sellable items: 6"); the HP potions (item 104, 5 held) open the count
		// window, Plus twice makes 3; the warrior weapon (item 101: held, its tip; let go, chosen); Sell, OK. The server pays the table's
		// sell prices and drops the weapon and 3 potions; the client too. Left by the bottom bar
		// (Inventory, Items), the sale's boxes are gone from the list: no enchant stone box in the Items tab.
		[Fact]
		public void SellItem() => GameSession.Run(game =>
		{
			const string Count = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemSellWindow/";
			game.ReachMainMenu();
			int goldBefore = game.Server.Account.gold;

			game.Click(BtnInventory);
			game.Wait(60);
			game.Click(ItemMenu + "BtnItemSell");
			Assert.True(game.RunUntil(() => Box(100101) != null, 300), "the sale shows no HP potion:\n" + game.Screen());
			Assert.Contains("ItemSellUI/ItemList/lblBgaSpace  \"Sellable items: 6\"", game.Screen());
			// Held, the potion's tip names its option (HP recovery); let go, it opens the count window.
			Assert.True(game.Press(Box(100101)));
			Assert.True(game.RunUntil(() => game.Screen().Contains("ItemInfo/TextAttributeName1  \"<color=#b0995c>HP recovery</color>"), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			game.Wait(30);
			Assert.Contains(Count + "Title  \"Choose the count\"", game.Screen());
			game.Click(Count + "PlusButton");
			game.Click(Count + "PlusButton");
			Assert.Contains(Count + "sliderCount  \"3\"", game.Screen());
			game.Click(Count + "ConfirmButton");
			game.Wait(30);
			// Held half a second, the weapon's box shows its tip; let go, the tip goes and (NGUI's click
			// on release) the weapon is chosen.
			const string tip = "MenuUI/MenuInfoUI/Camera/Panel/MiddleAnchor/ItemInfo/ItemName  \"Warrior weapon\"";
			Assert.True(game.Press(Box(111001)));
			game.Wait(10);
			Assert.DoesNotContain(tip, game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());
			game.Wait(60);
			Assert.Contains("SellItemList/SellCntLabels/lblSellCnt  \"2 / 20\"", game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ItemSellUI/SellItemList/SellBtn/ImageBtn");
			game.Wait(60);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => game.Server.Account.gold > goldBefore && GHGlobal.instance.UserGold == game.Server.Account.gold, 300), "the sale did not pay:\n" + game.Screen());
			Assert.Equal(2, game.Server.Account.items.Find(i => i.eid == 104).count);
			Assert.Equal(2, GHGlobal.inventoryItemUIDMap[104].count);
			Assert.DoesNotContain(game.Server.Account.items, i => i.eid == 101);
			Assert.Equal(GHGlobal.inventoryItemUIDMap.Count, game.Server.Account.items.Count);
			Assert.Contains("SellResultConfirm/MainInfo/GoodsInfo/lblResultGoods  \"" + (game.Server.Account.gold - goldBefore) + "\"", game.Screen());

			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/SellResultConfirm/BtnConfirm");
			game.Wait(10);
			game.Click(BtnInventory);
			game.Wait(60);
			game.Click(ItemMenu + "BtnItemInventory");
			Assert.True(game.RunUntil(() => Box(112001) != null, 300), "the inventory shows no item box:\n" + game.Screen());
			Assert.Null(Box(500005));
		});

		// Sale of a whole stack the archer has in its HP potion slot (all 5 of item 104): the archer's
		// slot is emptied, not the warrior's.
		[Fact]
		public void SellItem_EquippedByAnotherClass() => GameSession.Run(game =>
		{
			const string Count = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemSellWindow/";
			game.Server.Account.FindCharacter((int)ClassType.PC_Archer).hpPotion = 104;
			game.ReachMainMenu();
			Assert.Equal(104, GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[ITEM_TYPE.POTION1]?.itemUID);

			game.Click(BtnInventory);
			game.Wait(60);
			game.Click(ItemMenu + "BtnItemSell");
			Assert.True(game.RunUntil(() => Box(100101) != null, 300), "the sale shows no HP potion:\n" + game.Screen());
			Assert.True(game.Touch(Box(100101)));
			game.Wait(30);
			game.Input(Count + "Slider", "1");
			Assert.Contains(Count + "sliderCount  \"5\"", game.Screen());
			game.Click(Count + "ConfirmButton");
			game.Wait(30);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ItemSellUI/SellItemList/SellBtn/ImageBtn");
			game.Wait(60);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => !GHGlobal.inventoryItemUIDMap.ContainsKey(104), 300), "the sale did not go through:\n" + game.Screen());
			Assert.Null(GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[ITEM_TYPE.POTION1]);
		});

		const string InventoryList = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/ItemListInventory";
		const string InfoBox = "MenuContentsUI2/Camera/Panel/MiddleAnchor/NewItemInfoBox/";

		// Opens Inventory > Items and waits for the item boxes.
		static void OpenInventory(GameSession game)
		{
			game.Click(BtnInventory);
			game.Wait(60);
			game.Click(ItemMenu + "BtnItemInventory");
			Assert.True(game.RunUntil(() => Box(0) != null, 300), "the inventory shows no item box:\n" + game.Screen());
		}

		// The box of item cid (any box for 0) in a list of MenuMainItemListUI2.
		static GameObject Box(int cid, string listPath = InventoryList)
		{
			Transform list = GameObject.Find(listPath) == null ? null : GameObject.Find(listPath).transform;
			for (int i = 0; list != null && i < list.childCount; i++)
			{
				ShopItemBox box = list.GetChild(i).GetComponent<ShopItemBox>();
				if (box != null && box.gameObject.activeInHierarchy && box.itemAttribute != null && (cid == 0 || box.itemAttribute.id == cid))
					return box.gameObject;
			}
			return null;
		}

		// Equip: the warrior's weapon (item 101, cid 111001) from its box, then the info box's equip
		// button. The server puts it in the warrior's slot; the client's slot and button follow.
		[Fact]
		public void EquipItem() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			OpenInventory(game);
			const string Attack = "MenuContentsUI2/Camera/Panel/MiddleAnchor/State/Stat/BaseInfo/Attack  ";
			Assert.Contains(Attack + "\"600\"", game.Screen());
			Assert.True(game.Touch(Box(111001)), "no box for the warrior weapon:\n" + game.Screen());
			game.Wait(30);
			Assert.Contains(InfoBox + "1stButton/Text  \"Equip\"", game.Screen());
			// Its main stat heads the rows; no explanation is written over it (NewItemInfoBox.cs:1725).
			Assert.Contains(InfoBox + "DetailItemInfo/Attributes/TextAttributeName1  \"[b0995c]Attack[-]\"", game.Screen());

			game.Click(InfoBox + "1stButton");

			Assert.True(game.RunUntil(() => GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[ITEM_TYPE.WEAPON]?.itemUID == 101, 300), "the weapon was not equipped:\n" + game.Screen());
			Assert.Equal(101, game.Server.Account.characters.Find(c => c.classType == (int)ClassType.PC_Warrior).weapon);
			Assert.Null(Box(111001));
			Assert.Contains(InfoBox + "1stButton/Text  \"Unequip\"", game.Screen());
			// The hero's attack takes the weapon's 10 (Player.InitUpgradeValue).
			Assert.True(game.RunUntil(() => game.Screen().Contains(Attack + "\"610\""), 60), game.Screen());
		});

		// Extension: the space counter's button, then OK on the price (item 500029: 20 crystals). The
		// server adds 5 slots and takes the crystals; the client shows the new size.
		[Fact]
		public void ExtendInventory() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			OpenInventory(game);
			int size = game.Server.Account.maxItemCount, crystal = game.Server.Account.crystal;

			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/NewInventory/Inventory/InventorySpace/BtnExtend");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemTradingConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => GHGlobal.instance.userInfo.maxHaveItemCount == size + 5, 300), "the inventory was not extended:\n" + game.Screen());
			Assert.Equal(size + 5, game.Server.Account.maxItemCount);
			Assert.Equal(crystal - 20, game.Server.Account.crystal);
			Assert.Equal(game.Server.Account.crystal, GHGlobal.instance.UserCrystal);
			string screen = game.Screen();
			Assert.Contains("/ " + (size + 5) + ")\"", screen);
			Assert.Contains("OnlyConfirmUI/TextTitle  \"Extended\"", screen);
		});

		// An EXP boost (item 106, cid 500050, 2 held) from the consumables tab: Use, then OK. The
		// server takes one and echoes the end time (now + the item's 2 hours); the client starts the boost.
		[Fact]
		public void UseExpItem() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			OpenInventory(game);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/NewInventory/Inventory/ItemTpyeTap/Consumable");
			Assert.True(game.RunUntil(() => Box(500050) != null, 300), "no box for the EXP boost:\n" + game.Screen());
			// Row 0 reads each item's effect, not its name: the potion's option, the stone's and the boost's
			// explanation (NewItemInfoBox.cs:1725).
			const string Row0 = InfoBox + "DetailItemInfo/Attributes/TextAttributeName1  ";
			Assert.True(game.Touch(Box(100101)));
			game.Wait(30);
			Assert.Contains(Row0 + "\"[b0995c]HP recovery[-]\"", game.Screen());
			Assert.True(game.Touch(Box(500005)));
			game.Wait(30);
			Assert.Contains(Row0 + "\"[dfd8bd]Enchants weapons and armour, and changes gem options.[-]\"", game.Screen());
			game.Touch(Box(500050));
			game.Wait(30);
			Assert.Contains(Row0 + "\"[dfd8bd]For 2 hours, hunts give x2 EXP.[-]\"", game.Screen());
			game.Click(InfoBox + "1stButton");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => EXPItemUseInfo.IsEXPBoostNow, 300), "the boost did not start:\n" + game.Screen());
			Assert.Equal(1, game.Server.Account.items.Find(i => i.eid == 106).count);
			Assert.Equal(1, GHGlobal.inventoryItemUIDMap[106].count);
			Assert.Equal(500050, GHGlobal.instance.userInfo.isActiveExpItem);
			Assert.InRange((GHGlobal.instance.userInfo.isActiveExpItemTime - GHGlobal.GetCurrentRealDateTime()).TotalMinutes, 118, 120);
		});

		// Enchant with stones: the warrior weapon (item 101) from its box, Enchant, then the stone
		// button. The server takes the table's 1 stone (item 500005) and rolls the next level's 90%;
		// the client takes the same stone and shows the server's outcome.
		[Fact]
		public void EnchantItem() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			OpenInventory(game);
			game.Touch(Box(111001));
			game.Wait(30);
			game.Click(InfoBox + "2stButton");
			game.Wait(30);
			Assert.Contains("ItemEnchantWindow/ConfirmButton/needStoneCount  \"1\"", game.Screen());

			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemEnchantWindow/ConfirmButton");

			Assert.True(game.RunUntil(() => GHSingleton<ItemEnchantResultWindow, ItemEnchantResultWindowAttribute>.IsActive, 300), "no enchant result:\n" + game.Screen());
			Assert.Equal(9, game.Server.Account.items.Find(i => i.cid == 500005).count);
			Assert.Equal(9, GHGlobal.instance.UserEnchantStone.Count);
			int grade = game.Server.Account.items.Find(i => i.eid == 101).grade;
			Assert.Equal(grade, GHGlobal.inventoryItemUIDMap[101].enchantIndex);
			Assert.Contains("ItemEnchantResultWindow/ResultMessage  \"" + (grade == 1 ? "Enchanted" : "The enchant failed") + "\"", game.Screen());

			// An item of neither kind shows its options a row each: the EXP boost's two.
			ItemEnchantWindow.instance.ShowItem(GHGlobal.inventoryItemUIDMap[106]);
			game.Wait(5);
			Assert.Contains("ItemEnchantWindow/TextAttributeValue1  \"2\"", game.Screen());
		});

		// Item shop: Summon, the consumables tab (ShopUI), the SP potion (cid 100201, not held), Buy,
		// Plus twice (3), OK. The server makes a new stack of 3 and takes the table's 3 × 100 gold; the
		// client adds the stack.
		[Fact]
		public void BuyNewItem() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			int gold = game.Server.Account.gold, items = game.Server.Account.items.Count;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnLuckyBox");
			game.Wait(60);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBox/TabConsumeBox");
			const string shopList = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/ItemListShop";
			Assert.True(game.RunUntil(() => Box(100201, shopList) != null, 300), "the shop shows no SP potion:\n" + game.Screen());
			game.Touch(Box(100201, shopList));
			game.Wait(30);
			Assert.Contains("ItemInfoBox/TextPriteMoneyValue  \"100\"", game.Screen());
			// Its first row reads its option, not its name (ItemInfoBox.cs:699).
			Assert.Contains("ItemInfoBox/TextAttributeName1  \"<color=#b0995c>SP recovery</color>", game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ItemInfoBox/3stButton");
			game.Wait(30);
			const string Trade = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemTradingConfirmUI/";
			game.Click(Trade + "PlusButton");
			game.Click(Trade + "PlusButton");
			Assert.Contains(Trade + "sliderCount  \"3\"", game.Screen());
			Assert.Contains(Trade + "TextSellMoneyValue  \"300\"", game.Screen());
			game.Click(Trade + "ConfirmButton");

			Assert.True(game.RunUntil(() => GHGlobal.instance.IshaveItem(100201), 300), "the potion was not bought:\n" + game.Screen());
			Assert.Equal(items + 1, game.Server.Account.items.Count);
			Assert.Equal(3, game.Server.Account.items.Find(i => i.cid == 100201).count);
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.Equal(game.Server.Account.gold, GHGlobal.instance.UserGold);
			Assert.Contains("OnlyConfirmUI/LabelDescription  \"SP potion: bought.\"", game.Screen());
		});
	}
}
