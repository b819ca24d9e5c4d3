using Xunit;

namespace Game.Tests
{
	// Parts that nothing started or handed on, joined where the code shows they belong.
	public class WiringJobTests
	{
		const string LuckyBoxList = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/LuckyBoxItemList/";
		const string OpenBox = "MenuContentsUI2/Camera/Panel/MiddleAnchor/OpenGuardianBox/";

		// Guardian book record: the login carries the monsters of the guardians held
		// (HadGuardianInfo), and a guardian drawn from a lucky box adds its monster
		// (GHGlobal.AddNewMonsterCheck) with a NEW alarm, and the book counts it.
		[Fact]
		public void GuardianBook_ADrawnGuardianJoinsTheBook() => GameSession.Run(game =>
		{
			game.Server.Account.guardians.RemoveAll(g => g.cid == 800003);
			game.ReachMainMenu();
			Assert.Contains(10001, GHGlobal.instance.userInfo.hadMonsters);
			Assert.DoesNotContain(10003, GHGlobal.instance.userInfo.hadMonsters);

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnLuckyBox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(LuckyBoxList + "LuckyBoxItem0/scale/Name  \"Wolf week\""), 300), "no event gacha:\n" + game.Screen());
			game.Wait(60);
			game.Click(LuckyBoxList + "LuckyBoxItem0/BtnOpen");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => game.Screen().Contains(OpenBox + "GuardianName  \"Wolf\""), 600), "no wolf drawn:\n" + game.Screen());
			Assert.Contains(game.Server.Account.guardians, g => g.cid == 800003);
			Assert.Contains(10003, GHGlobal.instance.userInfo.hadMonsters);
			Assert.True(GHGlobal.instance.newMonsterAlarm.Contains(10003));

			game.Click(OpenBox + "ButtonConfirm");
			game.Wait(30);
			game.Command("key Escape");
			game.Wait(30);
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianMenu/BtnListBook");
			Assert.True(game.RunUntil(() => game.Screen().Contains("GuardianBookBoxList/GuardianBookBox/CollectCount  \"3 / 4\""), 300), "the book lacks the wolf:\n" + game.Screen());
		});
	}
}
