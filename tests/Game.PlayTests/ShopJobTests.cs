using Server;
using UnityEngine;
using Xunit;
using static Server.MsgStruct;

namespace Game.Tests
{
	// The shop jobs from the main menu: the boss-raid random shop and point shop, the
	// package offers and the cash shop.
	public class ShopJobTests
	{
		const string Confirm = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";

		// Summon, Random shop: the server's offer is shown, each goods by its name in the tables; the
		// goods sold for hunter points is bought (the server takes the points and gives the fire
		// stones) and then takes no touches; the rune sold for crystals goes into the rune inventory;
		// the offer is refreshed for the crystals of the code table's first refresh.
		[Fact]
		public void RandomShop_BuyGoodsThenRefreshTheOffer() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			int points = account.hunterPoint, crystals = account.crystal + account.crystalFree, runes = account.runes.Count;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnLuckyBox");
			game.Wait(90);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBox/TabRandomShop");
			const string Shop = "MenuContentsUI/Camera/Panel/MiddleAnchor/RandomShop/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Shop + "RandomShopItemBox2/Goods/Price"), 300), "no offer:\n" + game.Screen());
			int box = RandomShop.instance.gShopItemInfo.FindIndex(g => g.nCashType == (int)REWARD_TYPE.eREWARD_HUNTER_POINT);
			Assert.Contains(Shop + "RandomShopItemBox" + box + "/Goods/Price  \"100\"", game.Screen());
			Assert.Contains(Shop + "RandomShopItemBox" + box + "/Title  \"Fire stone\"", game.Screen());
			Assert.DoesNotContain("eREWARD_", game.Screen());

			game.Click(Shop + "RandomShopItemBox" + box);
			game.Wait(30);
			game.Click(Confirm + "ItemTradingConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/TextTitle  \"Purchased\""), 300), "no purchase:\n" + game.Screen());
			Assert.Equal(points - 100, account.hunterPoint);
			Assert.Equal(13, account.items.Find(i => i.cid == 510001).count);
			Assert.Equal(points - 100, GHGlobal.instance.UserHunterPoint);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			// A bought goods takes no more touches: no second purchase is offered.
			game.Click(Shop + "RandomShopItemBox" + box);
			game.Wait(30);
			Assert.DoesNotContain(Confirm + "ItemTradingConfirmUI/ConfirmButton", game.Screen());
			Assert.Equal(points - 100, account.hunterPoint);
			// The goods sold for 5 crystals: the client takes off what the server took (paid crystals too).
			int crystalBox = RandomShop.instance.gShopItemInfo.FindIndex(g => g.nCashType == (int)REWARD_TYPE.eREWARD_CRYSTAL);
			game.Click(Shop + "RandomShopItemBox" + crystalBox);
			game.Wait(30);
			game.Click(Confirm + "ItemTradingConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/TextTitle  \"Purchased\""), 300), "no purchase:\n" + game.Screen());
			Assert.Equal(crystals - 5, account.crystal + account.crystalFree);
			Assert.Equal(crystals - 5, GHGlobal.instance.UserCrystal);
			Assert.Equal(920101, account.runes[runes].cid);
			Assert.True(GHGlobal.inventoryRuneUIDMap.ContainsKey(account.runes[runes].eid));
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");

			game.Click(Shop + "BtnRefresh");
			game.Wait(30);
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => account.shop.randomShop.refreshCount == 1 && GHGlobal.instance.UserCrystal == crystals - 15, 300), "no refresh:\n" + game.Screen());
			Assert.Equal(crystals - 15, account.crystal + account.crystalFree);
			Assert.Equal(1, RandomShop.instance.gRefreshCount);
			Assert.True(game.RunUntil(() => game.Screen().Contains("Money/Crystal/Label  \"" + (crystals - 15) + "\""), 60), game.Screen());
		});

		// Hunt, Boss raid, Point shop: the items the table registers for it (register 2) are listed;
		// the fire stone is chosen, priced in hunter points, and bought (BUY_EXIST_ITEM onto the
		// account's stack): the server takes the points and the stack grows on both sides.
		[Fact]
		public void BossRaidPointShop_BuyAStoneForHunterPoints() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 15;
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			int points = account.hunterPoint;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster");
			game.Wait(30);
			if (game.Screen().Contains(Confirm + "ConfirmUI/ConfirmButton\n"))
				game.Click(Confirm + "ConfirmUI/ConfirmButton");
			const string Hunt = "MenuContentsUI/Camera/Panel/MiddleAnchor/AttackMonsterMenu/EnterBossRaid";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Hunt), 300), "no hunt menu:\n" + game.Screen());
			game.Click(Hunt);
			const string Raid = "MenuContentsUI2/Camera/Panel/MiddleAnchor/BossRaidInfo/BtnPointShop";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Raid), 300), "no boss raid screen:\n" + game.Screen());
			game.Wait(30);
			game.Click(Raid);
			const string Box = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/RaidPointShopItemList/RaidPointShopItem1";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Box), 300), "no point shop:\n" + game.Screen());
			Assert.DoesNotContain(Box.Replace("Item1", "Item2"), game.Screen());

			game.Click(Box);
			const string Shop = "MenuContentsUI2/Camera/Panel/MiddleAnchor/BossRaidPointShop/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Shop + "ItemInfo/BtnBuyByPoint/ItemPrice  \"50\""), 60), game.Screen());
			Assert.Contains(Shop + "ItemInfo/ItemName  \"Fire stone\"", game.Screen());
			Assert.DoesNotContain(Shop + "ItemInfo/BtnBuyByCrystal", game.Screen());
			game.Click(Shop + "ItemInfo/BtnBuyByPoint");
			game.Wait(30);
			game.Click(Confirm + "ItemTradingConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"Fire stone: bought.\""), 300), "no purchase:\n" + game.Screen());
			Assert.Equal(points - 50, account.hunterPoint);
			Assert.Equal(11, account.items.Find(i => i.cid == 510001).count);
			Assert.Equal(points - 50, GHGlobal.instance.UserHunterPoint);
			Assert.Equal(11, GHGlobal.inventoryItemUIDMap[203].count);
			// A stone is no equipment: no equip prompt follows the purchase.
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			game.Wait(30);
			Assert.DoesNotContain(Confirm + "ConfirmUI/ConfirmButton\n", game.Screen());
		});

		// The successive package (UPDATE_BM_INFO): its icon shows the days taken of all; taken after
		// the 20-hour wait, the server counts the day and mails its crystals and the icon counts down
		// to the next. A second touch before then is held back by the client's wait: nothing is sent.
		[Fact]
		public void SuccesivePackage_TakesTheDayThenWaitsTwentyHours() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			GameServer.BmRecord record = account.shop.bm.Find(b => b.attendTable == 10001);
			const string Icon = "MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnSuccesiveIAP";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Icon + "/Text  \"1 / 28\""), 300), "no package icon:\n" + game.Screen());

			game.Click(Icon);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/TextTitle  \"Received\""), 300), "nothing received:\n" + game.Screen());
			Assert.Equal(2, record.continueCount);
			Assert.Equal(26, record.isUsed);
			Assert.Contains(account.mails, m => m.text == "Package day 2" && m.rewardType == (int)REWARD_TYPE.eREWARD_CRYSTAL && m.rewardInfo == 20);
			Assert.Equal(2, BMEvent.serverDataInfo.BM_Myinfos.Find(b => b.nAttendTable == 10001).nContinueCount);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Icon + "/Text  \"19 : 59\""), 90), "no countdown:\n" + game.Screen());
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");

			game.Click(Icon);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"The next item comes 20 hours after the last one.\""), 60), game.Screen());
			game.Wait(30);
			Assert.Equal(2, record.continueCount);
			Assert.Single(account.mails, m => m.text.StartsWith("Package day"));
		});


		// The package menu shows the single package 20001; its icon opens the offer, whose buy button
		// asks the server (CHECK_BM_INFO). While the account still holds the package in use the
		// server refuses and no purchase starts; once it is used up the server allows it and the
		// billing stand-in answers "not paid": the package is the one being bought, but no buy is
		// counted and nothing is given.
		[Fact]
		public void SinglePackage_CheckedThenNotPaid() => GameSession.Run(game =>
		{
			GameServer.Account account = game.Server.Account;
			GameServer.BmRecord record = new GameServer.BmRecord { attendTable = 20001, buyCount = 1, isUsed = 1, expired = System.DateTime.Now.AddDays(1) };
			account.shop.bm.Add(record);
			game.ReachMainMenu();
			int crystals = account.crystal + account.crystalFree;
			const string Icon = "MenuContentsUI/Camera/Panel/MiddleAnchor/MainMenuHideIAP/BtnDailyBM/BM_1/BMEventIcon";
			const string Popup = Confirm + "BMEvent/";
			void OpenOffer()
			{
				game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnIAP");
				Assert.True(game.RunUntil(() => game.Screen().Contains(Icon + "\n") && GameObject.Find("BM_1").GetComponentInChildren<UISprite>().spriteName == "iconStarterBM", 300), "no package icon:\n" + game.Screen());
				// One bought (the server's count), of two.
				Assert.Contains("BM_1/BMEventText  \"1 / 2\"", game.Screen());
				game.Click(Icon);
				Assert.True(game.RunUntil(() => game.Screen().Contains(Popup + "BtnEvent/Text"), 300), "no package offer:\n" + game.Screen());
				Assert.Equal(20001, BMEvent_Popup.instance.bmInfomation.nAttendTableClient[0]);
				// The store lists the package at its table price (itemTable.price).
				Assert.Contains(Popup + "BtnEvent/Text  \"3300\"", game.Screen());
				game.Click(Popup + "BtnEvent");
			}

			OpenOffer();
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"The server refused the request.\""), 300), "no refusal:\n" + game.Screen());
			Assert.Equal(0, BMEvent.currentBuyBMnAttendTable);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");

			record.isUsed = 0;
			OpenOffer();
			Assert.True(game.RunUntil(() => BMEvent.currentBuyBMnAttendTable == 20001, 300), "no purchase:\n" + game.Screen());
			game.Wait(15);
			Assert.Equal(20001, PlayerPrefs.GetInt("LastBmPurcaseTableID"));
			Assert.Equal(1, BMEvent.bmNumberNBuyCount[20001]);
			Assert.False(ServerMessage.InfiniteShowWaitingUI);
			Assert.DoesNotContain(Popup, game.Screen());
			Assert.Equal(1, record.buyCount);
			Assert.Equal(crystals, account.crystal + account.crystalFree);
			Assert.Equal(crystals, GHGlobal.instance.UserCrystal);
		});

		// The gold button opens the cash shop on the gold and stamina bundles (titled in the table);
		// the gold bundle is bought with crystals (BUY_CASH): the server and the client count the same.
		[Fact]
		public void CashShop_BuyGoldForCrystals() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			int crystals = account.crystal + account.crystalFree, gold = account.gold;
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Money/Gold");
			const string Items = "CashBuyWindow/itemParent/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Items + "Item1/BuyAmonut  \"1,000 Gold\""), 300), "no gold bundle:\n" + game.Screen());
			Assert.Contains(Items + "Item2/BuyAmonut  \"5 Stamina\"", game.Screen());
			game.Click(Items + "Item1/buyButton");
			game.Wait(30);
			game.Click("CashBuyWindow/Background/CameraDepth12/AnchorCenter/Panel/popupBuy/ConfirmButton");
			Assert.True(game.RunUntil(() => account.gold == gold + 1000 && GHGlobal.instance.UserGold == gold + 1000, 300), "no gold bought:\n" + game.Screen());
			Assert.Equal(crystals - 10, account.crystal + account.crystalFree);
			Assert.Equal(crystals - 10, GHGlobal.instance.UserCrystal);
		});

		// The crystal button opens the cash shop, which lists the store's crystal bundles; buying one
		// asks the billing stand-in, which answers "not paid": the game's not-purchased path closes
		// the popup and lifts the wait, and no crystals are given on either side.
		[Fact]
		public void CashShop_BuyCrystalsIsNotPaid() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;

			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Money/Crystal");
			// The gold and stamina bundles of the same table row come first.
			const string Box = "CashBuyWindow/itemParent/Item3/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Box + "buyButton/PriceText"), 300), "no products:\n" + game.Screen());
			Assert.Contains(Box + "BuyAmonut  \"100 Crystals\"", game.Screen());
			game.Click(Box + "buyButton");
			game.Wait(30);
			const string Popup = "CashBuyWindow/Background/CameraDepth12/AnchorCenter/Panel/popupBuy";
			Assert.True(CashBuyWindow.instance.buyUICash.gameObject.activeSelf, game.Screen());
			game.Click(Popup + "/ConfirmButton");
			game.Wait(30);
			Assert.Equal("crystal_100", HspCbManager.CallbackPurchase.m_PurchasingShopItemTable.productID);
			Assert.False(CashBuyWindow.instance.buyUICash.gameObject.activeSelf);
			Assert.False(ServerMessage.instance.resultInfiniteWait);
			Assert.DoesNotContain(Popup, game.Screen());
			Assert.Equal(crystals, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.Equal(crystals, GHGlobal.instance.UserCrystal);
		});
	}
}
