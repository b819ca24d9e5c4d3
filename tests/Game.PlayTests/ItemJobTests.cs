using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Client;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The sale job from the main menu: Inventory, Sell, the first item, Sell, OK. The server pays the
	// table's sell price and drops the item; the client adds the same gold and removes it too.
	public class ItemJobTests
	{
		[Fact]
		public void SellItem_FromTheMenu_GoldComesFromTheServer()
		{
			// The server stand-in prices items from the game tables in the repository's assets/.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_ASSETS_DIR")))
				foreach (var meta in typeof(GameSession).Assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>())
					if (meta.Key == "Repository")
						Environment.SetEnvironmentVariable("GAME_ASSETS_DIR", Path.Combine(meta.Value, "assets"));
			GameSession game = GameSession.Start();
			Assert.True(game.RunUntil(() => GameSession.InMainMenu && MenuBtnUI.instance != null, 3000), "the main menu was not reached");
			game.Wait(60);
			if (GHSingleton<AttendEvent, AttendEventAttribute>.IsActive)
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AttendEvent/BtnConfirm");
			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitAttendEventUI, 600), "the attendance window stayed");
			int goldBefore = game.Server.Account.gold;
			int itemsBefore = GHGlobal.inventoryItemUIDMap.Count;

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnInventory");
			game.Wait(90);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/ItemMenu/BtnItemSell");
			game.Wait(150);
			game.Click("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/ItemListInventory/ItemBox");
			game.Wait(60);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ItemSellUI/SellItemList/SellBtn/ImageBtn");
			game.Wait(60);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			bool paid = game.RunUntil(() => game.Server.Account.gold > goldBefore && GHGlobal.instance.UserGold == game.Server.Account.gold, 300);
			Assert.True(paid, "the sale did not pay:\n" + game.Screen());
			Assert.Equal(itemsBefore - 1, GHGlobal.inventoryItemUIDMap.Count);
			Assert.Equal(GHGlobal.inventoryItemUIDMap.Count, game.Server.Account.items.Count);
			Assert.Contains("SellResultConfirm/MainInfo/GoodsInfo/lblResultGoods  \"" + (game.Server.Account.gold - goldBefore) + "\"", game.Screen());
		}
	}
}
