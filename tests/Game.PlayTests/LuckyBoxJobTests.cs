using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Server;
using UnityEngine;
using Xunit;
using static Server.MsgStruct;

namespace Game.Tests
{
	// The lucky box job from the main menu: Summon, the crystal guardian box, OK; the server draws a
	// guardian from its box and charges the price, the client shows the crystals the server left.
	public class LuckyBoxJobTests
	{
		const string Item = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/LuckyBoxItemList/LuckyBoxItem0";

		[Fact]
		public void GuardianBox_TheServerDrawsAndCharges()
		{
			GameSession game = GameSession.Start(returning: true);
			// Today's attendance already counted, so its window does not hold the menu.
			game.Server.Account.recentLogin = DateTime.Now;
			Assert.True(game.RunUntil(() => GameSession.InMainMenu && !GHGlobal.instance.ingWaitAttendEventUI, 3000), "the main menu was not reached");
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			int guardians = game.Server.Account.guardians.Count;

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnLuckyBox");
			game.Wait(150);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LuckyBox/TabGuardianBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Item + "/cost  \"30\""), 300), "no guardian box in the list");
			game.Click(Item + "/btnOpen");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => game.Server.Account.guardians.Count == guardians + 1, 600), "the server drew no guardian");
			GameServer.Guardian drawn = game.Server.Account.guardians[guardians];
			Assert.Contains(drawn.cid, new[] { 800001, 800002, 800003 });
			Assert.Equal(crystals - 30, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.True(game.RunUntil(() => GHGlobal.instance.guardianInfoMap.ContainsUID(drawn.eid), 300), "the client did not get the guardian");
			Assert.Equal(crystals - 30, GHGlobal.instance.UserCrystal);
			Assert.True(game.RunUntil(() => game.Screen().Contains("Money/Crystal/Label  \"" + (crystals - 30) + "\""), 60), "the crystal button shows another count");
		}
	}
}
