using Client;
using GameServer;
using Xunit;

namespace Game.Tests
{
	// The gem jobs run from the main menu: Inventory, Gem inventory, then the gem boxes, the info panel and
	// the confirm window.
	public class GemJobTests
	{
		const string Inventory = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GemInventory";
		const string Boxes = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GemListInventory";
		const string Confirm = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton";

		static void OpenGemInventory(GameSession game)
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnInventory");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/ItemMenu/BtnGemInventory");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "/GemItemBox/UI/Icon"), 300), "the gem inventory did not fill:\n" + game.Screen());
			game.Wait(5);
		}

		static GemItemBox[] GemBoxes()
		{
			return UnityEngine.GameObject.Find("MenuMainItemListUI2").transform.Find("AnchorCenter/Panel/GemListInventory").GetComponentsInChildren<GemItemBox>();
		}

		// The gem inventory: Sort, Grade (low); a gem of the weapon tab shows its price, Sell and OK: the server
		// pays the table's sellPrice (100) and drops it. Fuse, five grade-1 gems (a touch on each box), Upgrade
		// and OK: the server takes Gem/UpgradeGold[1] (200 gold) and the five gems and makes a grade-2 gem, which
		// the client adds and shows. Extend and OK: 5 more slots for the extension's 20 crystals.
		[Fact]
		public void GemInventory() => GameSession.Run(game =>
		{
			OpenGemInventory(game);
			// The armour tab lists its one gem (508) in one box.
			Touch(game, Inventory + "/Inventory/ItemTpyeTap/Armor");
			game.Wait(15);
			Assert.Single(GemBoxes());
			Touch(game, Inventory + "/Inventory/ItemTpyeTap/Weapon");
			game.Wait(15);
			int gold = game.Server.Account.gold;
			int crystals = game.Server.Account.crystal;
			game.Click(Inventory + "/Inventory/BtnAlign");
			game.Wait(5);
			Assert.Contains("GemSortPopup/BtnGradeLow/Label  \"Grade (low)\"", game.Screen());
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GemSortPopup/BtnGradeLow");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Inventory + "/Inventory/BtnAlign/AlignText  \"Grade (low)\""), 30), game.Screen());
			game.Wait(10);

			game.Click(Boxes + "/GemItemBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains("GemInfoBox/BtnSell/lblPrice  \"100\""), 60), "no price shown:\n" + game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/GemInfoBox/BtnSell");
			game.Wait(10);
			game.Click(Confirm);
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == gold + 100, 300), "the sale did not pay:\n" + game.Screen());
			Assert.Equal(gold + 100, game.Server.Account.gold);
			Assert.Equal(7, game.Server.Account.gems.Count);
			Assert.Equal(7, GHGlobal.inventoryGemUIDMap.Count);
			// 7 gems, one of them in item 101's socket.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Inventory + "/Inventory/InventorySpace/lblInventoryCnt  \"Space (6 / 100)\""), 60), game.Screen());

			Touch(game, Inventory + "/BtnSumGem");
			game.Wait(15);
			GemItemBox[] boxes = GemBoxes();
			Assert.Equal(5, boxes.Length);
			foreach (GemItemBox box in boxes)
			{
				Assert.True(game.Touch(box.gameObject));
				game.Wait(2);
			}
			Assert.Contains(Inventory + "/ComposeMode/Slot/lblGoldMount  \"200\"", game.Screen());
			game.Click(Inventory + "/ComposeMode/Slot/BtnGroup/BtnUpgradeGem");
			game.Wait(10);
			game.Click(Confirm);
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == gold + 100 - 200, 300), "the fusion did not happen:\n" + game.Screen());
			Assert.Equal(gold + 100 - 200, game.Server.Account.gold);
			Assert.Equal(3, game.Server.Account.gems.Count);
			Assert.Equal(850102, game.Server.Account.gems[^1].cid);
			Assert.Equal(3, GHGlobal.inventoryGemUIDMap.Count);
			Assert.True(GHGlobal.inventoryGemUIDMap.ContainsKey(game.Server.Account.gems[^1].eid));
			Assert.True(game.RunUntil(() => game.Screen().Contains("OpenItemBox/GemInfo/GemName  \"Great fire gem ("), 60), game.Screen());
			Touch(game, "MenuContentsUI2/Camera/Panel/MiddleAnchor/OpenItemBox/ButtonConfirm");

			Touch(game, Inventory + "/Inventory/BtnExtend");
			game.Wait(10);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemTradingConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => GHGlobal.instance.userInfo.maxHaveGemCount == 105, 300), "the gem inventory was not extended:\n" + game.Screen());
			Assert.Equal(105, game.Server.Account.maxGemCount);
			Assert.Equal(crystals - 20, game.Server.Account.crystal);
		});

		const string Craft = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GemCraftUI/";

		// Inventory, Items, the warrior's weapon (item 101: sockets A and B, gem 507 in B) and Craft open its
		// sockets beside the gem list. Detach (B) and OK: the server takes Gem/DetachGold[2] (200 gold) and
		// frees the socket. Gem 504 (shape B), Mount and OK: the server puts it in B. The empty third socket
		// and OK: a socket hammer opens it with a shape. Between, the mounted gem's option is changed.
		[Fact]
		public void CraftGems() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnInventory");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/ItemMenu/BtnItemInventory");
			UnityEngine.GameObject weapon = null;
			Assert.True(game.RunUntil(() => (weapon = ItemBox(111001)) != null, 300), "no box for the weapon:\n" + game.Screen());
			Assert.True(game.Touch(weapon));
			game.Wait(15);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/NewItemInfoBox/3stButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Craft + "GemSlot2/Exist/RemoveBtn"), 300), "no gem sockets:\n" + game.Screen());
			Item item = game.Server.Account.items.Find(i => i.eid == 101);
			int gold = game.Server.Account.gold;

			game.Click(Craft + "GemSlot2/Exist/RemoveBtn");
			game.Wait(10);
			game.Click(Confirm);
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == gold - 200, 300), "the gem was not detached:\n" + game.Screen());
			Assert.Equal(0, item.gemMid);
			Assert.Equal(gold - 200, game.Server.Account.gold);

			// The list is rebuilt after the reply; the box of gem 504 takes a touch once it is up.
			Assert.True(game.RunUntil(() => System.Array.Exists(GemBoxes(), b => b.item != null && b.item.itemUID == 504 && game.Touch(b.gameObject)), 90), game.Screen());
			game.Wait(10);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/GemInfoBox/ChangeOptionButton");
			game.Wait(10);
			game.Click(Confirm);
			Assert.True(game.RunUntil(() => item.gemMid == 504 && GHGlobal.inventoryItemUIDMap[101].eidGemMidStyle == 504, 300), "the gem was not mounted:\n" + game.Screen());
			// Gem 507 (shape B) fits no free socket now (B holds 504, A is another shape): no Mount button.
			Assert.True(game.RunUntil(() => System.Array.Exists(GemBoxes(), b => b.item != null && b.item.itemUID == 507 && game.Touch(b.gameObject)), 90), game.Screen());
			game.Wait(5);
			Assert.Contains("GemInfoBox/TextGemName  \"Great fire gem (round)\"", game.Screen());
			Assert.DoesNotContain("GemInfoBox/ChangeOptionButton", game.Screen());

			// Its option button (special options only) and Change, OK: Gem/Option2Change[1] (4) enchant stones
			// for a new option, shown as the newest (B1) beside the current one (A1).
			Touch(game, Craft + "GemSlot2/Exist/SwapBtn");
			string option = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ChangeGemOptionWindow/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(option + "TabInfo/ConfirmButton/lbl_needCostCount  \"4\""), 60), game.Screen());
			game.Click(option + "TabInfo/ConfirmButton");
			game.Wait(10);
			game.Click(Confirm);
			Assert.True(game.RunUntil(() => game.Server.Account.items.Find(i => i.cid == 500005).count == 6 && GHGlobal.instance.UserEnchantStone.Count == 6, 300), "no option change:\n" + game.Screen());
			GameServer.Gem changed = game.Server.Account.gems.Find(g => g.eid == 504);
			Assert.Equal(changed.optionType, GHGlobal.inventoryGemUIDMap[504].iOptionType1);
			Assert.Equal(changed.optionLev, GHGlobal.inventoryGemUIDMap[504].iOptionLev1);
			// The option's text at its level (the gem's hunter type 1: SkillType_Warrior_<type>).
			float value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(GlobalData.instance.gemSkillAttributesMap[changed.optionType], changed.optionLev);
			string newest = string.Format(GetLoc.Get("SkillType_Warrior_" + changed.optionType), value);
			Assert.StartsWith(changed.optionType == 1 ? "Skill damage +" : "Critical damage +", newest);
			Assert.True(game.RunUntil(() => game.Screen().Contains(option + "Text_CurrentOptionB1  \"" + newest + "\""), 90), newest + "\n" + game.Screen());
			Touch(game, option + "BtnClose");

			// Touches wait while the mount's reply closes the wait screen.
			Touch(game, Craft + "GemSlot3/Empty");
			game.Wait(10);
			game.Click(Confirm);
			Assert.True(game.RunUntil(() => item.optionLev != 0 && GHGlobal.inventoryItemUIDMap[101].rightStyle == item.optionLev, 300), "no socket was opened:\n" + game.Screen());
			Assert.Equal(1, game.Server.Account.items.Find(i => i.cid == 500078).count);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Craft + "GemSlot3/Exist"), 30), game.Screen());
		});

		const string Runes = "MenuContentsUI2/Camera/Panel/MiddleAnchor/RuneInventory/";

		// Guardians, Inventory, the second box (the Slime 301, fire) and Runes: its rune inventory.
		static void OpenRunes(GameSession game)
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianMenu/BtnInventory");
			string list = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(list + "GuardianItem2"), 300), "the guardian list did not fill:\n" + game.Screen());
			game.Wait(10);
			game.Click(list + "GuardianItem2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MyGuardianList/ItemInfo/GuardianName  \"Slime\""), 300), "no guardian info:\n" + game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/MyGuardianList/BtnRune");
			Assert.True(game.RunUntil(() => RuneBox(602) != null, 300), "no rune boxes:\n" + game.Screen());
		}

		// The Slime's rune inventory (OpenRunes). Rune 602
		// (fire, attack), Equip and OK: the server puts it in the first slot. The slot, Take off and OK: a
		// rune hammer takes it off again and it goes back to the inventory. Then a rune is sold.
		[Fact]
		public void EquipAndExtractRune() => GameSession.Run(game =>
		{
			OpenRunes(game);
			long guardianEid = RuneInventory.instance.GetType().GetField("guardianInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(RuneInventory.instance) is GuardianInfo info ? info.itemUID : 0;
			Guardian guardian = game.Server.Account.guardians.Find(g => g.eid == guardianEid);
			Assert.NotNull(guardian);

			// The boxes find their parts in their first frame (OnBecameVisible). A water rune on the fire
			// Slime is refused with a notice, and nothing is sent.
			game.Wait(10);
			Assert.True(game.Touch(RuneBox(603)), game.Screen());
			game.Wait(5);
			game.Click(Runes + "RuneInfo/BtnEquip");
			Assert.True(game.RunUntil(() => game.Screen().Contains("OnlyConfirmUI/LabelDescription  \"This guardian takes [ff5757]fire[-] runes only.\""), 30), game.Screen());
			Assert.Equal(new long[] { 601, 0, 0, 0 }, guardian.runes);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Touch(RuneBox(602)), 90), game.Screen());
			game.Wait(5);
			Touch(game, Runes + "RuneInfo/BtnEquip");
			game.Wait(10);
			Touch(game, Confirm);
			Assert.True(game.RunUntil(() => guardian.runes[0] == 602, 300), "the rune was not equipped:\n" + game.Screen());
			Assert.Equal(602, GHGlobal.instance.guardianInfoMap.GetByUID(guardianEid).runeEid1);

			int hammers = game.Server.Account.items.Find(i => i.cid == 500075).count;
			Touch(game, Runes + "State/Slot/Rune1");
			game.Wait(5);
			Touch(game, Runes + "RuneInfo/BtnEquipOut");
			game.Wait(10);
			Touch(game, Confirm);
			Assert.True(game.RunUntil(() => guardian.runes[0] == 0, 300), "the rune was not taken off:\n" + game.Screen());
			Assert.Equal(hammers - 1, game.Server.Account.items.Find(i => i.cid == 500075).count);
			Assert.Contains(game.Server.Account.runes, r => r.eid == 602);
			Assert.True(game.RunUntil(() => RuneBox(602) != null, 300), "the rune is not back in the list:\n" + game.Screen());
			Touch(game, "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/OnlyConfirmUI/ConfirmButton");

			// Rune 603 (water, level 1), Sell and OK: the server pays the low table's runeSell (50) and drops it.
			int gold = game.Server.Account.gold;
			game.Wait(10);
			Assert.True(game.RunUntil(() => game.Touch(RuneBox(603)), 90), game.Screen());
			game.Wait(5);
			Touch(game, Runes + "RuneInfo/BtnSell");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ItemSellWindow/TextSellMoneyValue  \"50\""), 60), game.Screen());
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemSellWindow/ConfirmButton");
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == gold + 50, 300), "the rune was not sold:\n" + game.Screen());
			Assert.Equal(gold + 50, game.Server.Account.gold);
			Assert.DoesNotContain(game.Server.Account.runes, r => r.eid == 603);
			Assert.False(GHGlobal.inventoryRuneUIDMap.ContainsKey(603));
		});

		// Runes of the Slime, Sort, Level; rune 605 (fire, level 2, 50 exp), Enchant: three materials give 190 exp (602 fire
		// 40 x 1.5, 603 water 40, 604 grade-2 fire 60 x 1.5). OK: the server feeds them to 605, which reaches
		// level 3 with 40 exp over, and drops them; the result shows Lv 2 to Lv 3.
		[Fact]
		public void EnchantRune() => GameSession.Run(game =>
		{
			OpenRunes(game);
			game.Click(Runes + "Inventory/BtnAlign");
			game.Wait(5);
			Assert.Contains("RuneSortPopup/BtnName/Label  \"Name\"", game.Screen());
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/RuneSortPopup/BtnLevel");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Runes + "Inventory/BtnAlign/AlignText  \"Level\""), 30), game.Screen());
			game.Wait(10);
			Assert.True(game.RunUntil(() => game.Touch(RuneBox(605)), 90), game.Screen());
			game.Wait(5);
			game.Click(Runes + "RuneInfo/BtnEnchant");
			string enchant = "MenuContentsUI2/Camera/Panel/MiddleAnchor/RuneEnchantInventory/";
			Assert.True(game.RunUntil(() => RuneBox(604, "RuneEnchantItemList") != null, 300), "no material boxes:\n" + game.Screen());
			game.Wait(10);
			foreach (long eid in new long[] { 602, 603, 604 })
			{
				Assert.True(game.Touch(RuneBox(eid, "RuneEnchantItemList")), game.Screen());
				game.Wait(2);
			}
			Assert.Contains(enchant + "InfoGroup/MaterialGroup/SumExp  \"Experience : 190\"", game.Screen());
			game.Click(enchant + "BtnConfirm");

			Rune rune = game.Server.Account.runes.Find(r => r.eid == 605);
			Assert.True(game.RunUntil(() => GHGlobal.inventoryRuneUIDMap[605].iLevel == 3, 300), "the rune was not enchanted:\n" + game.Screen());
			Assert.Equal(3, rune.level);
			Assert.Equal(40, rune.exp);
			Assert.Equal(40, GHGlobal.inventoryRuneUIDMap[605].iExp);
			Assert.DoesNotContain(game.Server.Account.runes, r => r.eid == 602 || r.eid == 603 || r.eid == 604);
			Assert.False(GHGlobal.inventoryRuneUIDMap.ContainsKey(604));
			string screen = game.Screen();
			Assert.Contains("RuneEnchantResult/StatGroup/BeforeLevel  \"Lv 2\"", screen);
			Assert.Contains("RuneEnchantResult/StatGroup/AfterLevel  \"Lv 3\"", screen);
			// Level 3 is below the cap of 10 (RuneInventory's runeLevelMax): the low table's next level is 300 exp away.
			Assert.Contains("RuneEnchantResult/StatGroup/ExpGroup/Exp  \"40 / 300\"", screen);
			// The rebuilt material list holds no consumed rune.
			game.Wait(30);
			Assert.Null(RuneBox(602, "RuneEnchantItemList"));
		});

		static UnityEngine.GameObject RuneBox(long eid, string listName = "RuneItemList")
		{
			UnityEngine.GameObject list = UnityEngine.GameObject.Find("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/" + listName);
			RuneItem[] boxes = list == null ? new RuneItem[0] : list.GetComponentsInChildren<RuneItem>();
			RuneItem box = System.Array.Find(boxes, b => b.item != null && b.item.eid == eid);
			return box == null ? null : box.gameObject;
		}

		// A touch once the object takes touches (the wait screen of a reply blocks them for a moment).
		static void Touch(GameSession game, string path)
		{
			Assert.True(game.RunUntil(() => game.Touch(path), 90), path + " took no touch:\n" + game.Screen());
		}

		static UnityEngine.GameObject ItemBox(int cid)
		{
			UnityEngine.GameObject list = UnityEngine.GameObject.Find("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/ItemListInventory");
			for (int i = 0; list != null && i < list.transform.childCount; i++)
			{
				ShopItemBox box = list.transform.GetChild(i).GetComponent<ShopItemBox>();
				if (box != null && box.gameObject.activeInHierarchy && box.itemAttribute != null && box.itemAttribute.id == cid)
					return box.gameObject;
			}
			return null;
		}
	}
}
