using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Back navigation and quitting run from the start, as a player reaches them.
	public class NavigationJobTests
	{
		const string Bottom = "MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/";

		// The back key closes the newest open window (the UI closer stack); on the bare menu it asks
		// whether to quit (a native dialog), and confirming quits.
		// Windows the player did not open stay hidden (reading a window's instance creates it
		// hidden): the friends window read at the start, the hero's state panel beside the
		// inventory (MenuStateUI), and the monster hunt menu and the guardian list that the
		// inventory and guardian menus read; Escape closes each menu.
		[Fact]
		public void Escape_ClosesTheWindowThenAsksToQuit() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			Assert.True(FriendListUI.IsInitInstance);
			Assert.False(FriendListUI.IsActive);
			Assert.DoesNotContain("MenuContentsUI2/Camera/Panel/MiddleAnchor/State\n", game.Screen());
			foreach (string menu in new[] { "BtnInventory/ItemMenu", "BtnGuardianSetup/GuardianMenu" })
			{
				string shown = "MenuContentsUI/Camera/Panel/MiddleAnchor/" + menu.Split('/')[1] + "\n";
				game.Click(Bottom + menu.Split('/')[0]);
				Assert.True(game.RunUntil(() => game.Screen().Contains(shown), 120), "the menu did not open:\n" + game.Screen());
				Assert.False(AttackMonsterMenu.IsActive || MyGuardianList.IsActive, "a window the player did not open shows");
				game.Wait(15);
				game.Command("key Escape");
				Assert.True(game.RunUntil(() => !game.Screen().Contains(shown), 60), "the back key did not close " + menu);
			}
			Assert.False(Engine.QuitRequested);

			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnOption");
			Assert.True(game.RunUntil(() => NewOptionGV.IsActive, 60), "the options did not open");

			// Opening a window locks the back key for 0.3 s (GHGlobal.isCanMoveBack_OntoOff).
			game.Wait(15);
			game.Command("key Escape");
			Assert.True(game.RunUntil(() => !NewOptionGV.IsActive, 60), "the back key did not close the options");
			Assert.False(Engine.QuitRequested);

			game.Command("dialog 0");
			Assert.True(game.RunUntil(() =>
			{
				game.Command("key Escape");
				return Engine.QuitRequested;
			}, 120), "the back key on the menu did not lead to quitting");
		});

		// From the monster hunt map back to the castle: the castle's button bar, switched off when
		// the menu scene unloaded, is on again and takes touches (the quests open).
		[Fact]
		public void Map_BackToTheCastleKeepsTheButtonBar() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click(Bottom + "BtnAttackMonster");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/AttackMonsterMenu/EnterStage");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster && StagePropertie.IsStageStart, 900), "the map did not start");
			Assert.False(MenuBtnUI.instance.gameObject.activeInHierarchy);
			game.Wait(60);

			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && GameSession.InMainMenu, 900), "the castle did not come back");
			Assert.True(game.RunUntil(() => MenuBtnUI.instance != null && MenuBtnUI.instance.gameObject.activeInHierarchy, 300), "no button bar:\n" + game.Screen());
			game.Wait(60);
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnQuest");
			Assert.True(game.RunUntil(() => QuestUI.IsActive, 120), "the quests did not open");
		});
	}
}
