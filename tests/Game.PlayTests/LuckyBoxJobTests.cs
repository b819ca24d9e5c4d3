using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	// The lucky box job from the main menu: Summon, the crystal guardian box, OK (OPEN_LUCKBOX), the
	// gold item box, OK, then the event gacha the server pushed in its list, OK (OPEN_EVENT_LUCKBOX).
	// The server draws each guardian or item from its own draws and charges the price; the client
	// shows the drawn guardian or item, the crystals the server left and the event box's uses left.
	public class LuckyBoxJobTests
	{
		const string List = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/LuckyBoxItemList/";
		const string Window = "MenuContentsUI2/Camera/Panel/MiddleAnchor/OpenGuardianBox/";
		// The draws of account.json and their monsters' names in GlobalData.json.
		static readonly Dictionary<int, string> Names = new Dictionary<int, string> { { 800001, "Slime" }, { 800002, "Goblin" }, { 800003, "Wolf" } };

		static GameServer.Guardian Open(GameSession game, string box, int guardians)
		{
			game.Click(List + box + "/BtnOpen");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Server.Account.guardians.Count == guardians + 1, 600), "the server drew no guardian");
			GameServer.Guardian drawn = game.Server.Account.guardians[guardians];
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuardianName  \"" + Names[drawn.cid] + "\"") && game.Screen().Contains(Window + "ButtonConfirm"), 600), "the drawn guardian is not shown:\n" + game.Screen());
			Assert.True(GHGlobal.instance.guardianInfoMap.ContainsUID(drawn.eid));
			return drawn;
		}

		[Fact]
		public void GuardianBoxAndEventGacha_TheServerDrawsAndCharges() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			int crystals = account.crystal + account.crystalFree;
			int guardians = account.guardians.Count;

			using LogTee log = new LogTee();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnLuckyBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "LuckyBoxItem0/cost  \"40\""), 300), "no event gacha in the list:\n" + game.Screen());
			Assert.Contains(List + "LuckyBoxItem0/scale/Name  \"Wolf week\"", game.Screen());
			// The list is built again when the event gacha list arrives.
			game.Wait(60);

			// The item tab: the crystal guardian box (index 1) previews the server's star odds, the
			// gold item box the class's items.
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBox/TabItemBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "LuckyBoxItem1/cost  \"30\""), 300), "no guardian box in the list:\n" + game.Screen());
			game.Click(List + "LuckyBoxItem1/BtnPreView");
			const string Ratio = "MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBoxRatio/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Ratio + "starGroup4Grade/Ratio  \": 30.0%\""), 300), "no odds:\n" + game.Screen());
			Assert.Contains(Ratio + "starGroup3Grade/Ratio  \": 60.0%\"", game.Screen());
			game.Click(Ratio + "BtnClose");
			game.Click(List + "LuckyBoxItem0/BtnPreView");
			Assert.True(game.RunUntil(() => game.Screen().Contains("LuckyBoxPreviewIemList/LuckyBoxPreviewIem/ItemName  \"Warrior weapon\""), 300), "no item preview:\n" + game.Screen());
			// A held row shows the item's tip; let go, the tip goes.
			const string tip = "MenuUI/MenuInfoUI/Camera/Panel/MiddleAnchor/ItemInfo/ItemName  \"Warrior weapon\"";
			Assert.True(game.Press("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/LuckyBoxPreviewIemList/LuckyBoxPreviewIem"));
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBoxPreview/BtnClose");
			Assert.DoesNotContain("Exception:", log.Text);

			Assert.Contains(Open(game, "LuckyBoxItem1", guardians).cid, new[] { 800001, 800002, 800003 });
			Assert.Equal(crystals - 30, account.crystal + account.crystalFree);
			Assert.Equal(crystals - 30, GHGlobal.instance.UserCrystal);
			// The window's first opening (its prefab saved hidden) throws nothing.
			Assert.DoesNotContain("Exception:", log.Text);
			game.Click(Window + "ButtonConfirm");
			game.Wait(60);

			// The gold item box: the server takes 100 gold and gives its one draw, the Warrior weapon,
			// which the window shows (its box model LuckyItemBox plays first).
			int gold = account.gold;
			game.Click(List + "LuckyBoxItem0/BtnOpen");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			const string ItemWindow = "MenuContentsUI2/Camera/Panel/MiddleAnchor/OpenItemBox/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(ItemWindow + "ItemInfo/ItemName  \"Warrior weapon\"") && game.Screen().Contains(ItemWindow + "ButtonConfirm"), 600), "the drawn item is not shown:\n" + game.Screen());
			Assert.Equal(gold - 100, account.gold);
			Assert.DoesNotContain("Exception:", log.Text);
			// A weapon does not stack (stackMaxCount 1): the drawn one is a new item beside the owned one.
			List<GameServer.Item> weapons = account.items.FindAll(i => i.cid == 111001);
			Assert.Equal(2, weapons.Count);
			Assert.All(weapons, w => Assert.Equal(1, GHGlobal.inventoryItemUIDMap[w.eid].count));
			game.Click(ItemWindow + "ButtonConfirm");
			game.Wait(60);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBox/TabGuardianBox");
			game.Wait(60);

			Assert.Equal(800003, Open(game, "LuckyBoxItem0", guardians + 1).cid);
			Assert.Equal(crystals - 70, account.crystal + account.crystalFree);
			Assert.Equal(1, account.shop.gachaCounts.Find(c => c.gacha == 7001).count);
			Assert.Equal(crystals - 70, GHGlobal.instance.UserCrystal);
			Assert.Equal(1, GHGlobal.EventGachaInfos.Find(i => i.eidGacha == 7001).nCount);
			Assert.Contains("Money/Crystal/Label  \"" + (crystals - 70) + "\"", game.Screen());
		});

		// The server refuses an opening it can't charge for (its own balance is 0): the error shows, the
		// guardian box's window closes, and once paid the box screen opens a box again.
		[Fact]
		public void RefusedOpening_ClosesTheWindowAndFreesTheBoxes() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnLuckyBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "LuckyBoxItem0/cost  \"40\""), 300), "no event gacha in the list:\n" + game.Screen());
			game.Wait(60);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBox/TabItemBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "LuckyBoxItem1/cost  \"30\""), 300), "no guardian box in the list:\n" + game.Screen());
			const string Error = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/OnlyConfirmUI/";
			int gold = account.gold;
			account.crystal = account.crystalFree = account.gold = 0;
			foreach (string box in new[] { "LuckyBoxItem1", "LuckyBoxItem0" })
			{
				game.Click(List + box + "/BtnOpen");
				game.Wait(30);
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
				Assert.True(game.RunUntil(() => game.Screen().Contains(Error + "LabelDescription  \"The server refused the request.\""), 300), "no error:\n" + game.Screen());
				Assert.DoesNotContain("MiddleAnchor/OpenGuardianBox", game.Screen());
				Assert.True(game.RunUntil(() => game.Touch(Error + "ConfirmButton"), 90), "the error takes no touch:\n" + game.Screen());
				game.Wait(30);
			}

			account.gold = gold;
			game.Click(List + "LuckyBoxItem0/BtnOpen");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MiddleAnchor/OpenItemBox/ItemInfo/ItemName  \"Warrior weapon\""), 600), "the box does not open again:\n" + game.Screen());
		});
	}
}

namespace Game.Tests
{
	// The game's log (the engine stand-in writes it to the console) while a test runs, still shown.
	sealed class LogTee : System.IDisposable
	{
		readonly System.Text.StringBuilder text = new System.Text.StringBuilder();
		public LogTee() { GameSession.Tee = text; }
		public string Text { get { lock (text) return text.ToString(); } }
		public void Dispose() { GameSession.Tee = null; }
	}
}
