using System;
using System.IO;
using GameServer;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The main menu's jobs as a player does them, from the start, against the server stand-in:
	// the buttons a feature flag gates, the notices and server popups, the hero change, a skill
	// upgrade and the push options.
	public class MenuJobTests
	{
		const string Anchor = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";
		const string Bottom = "MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/";

		// Mail off in the login's feature list (index 13): its button shows the maintenance notice
		// instead of the mail window, and Escape closes the notice through the closer stack.
		[Fact]
		public void MainMenu_DisabledFeatureShowsMaintenanceAndEscapeClosesIt() => GameSession.Run(game =>
		{
			game.Server.Settings.enableContents[13] = 0;
			game.ReachMainMenu();
			Assert.False(GHGlobal.instance.useMail);

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail");
			game.Wait(15);

			Assert.Contains(Anchor + "ConfirmUI/TextTitle  \"Maintenance\"", game.Screen());
			Assert.False(MailUI.IsActive);
			game.Command("key Escape");
			game.Wait(15);
			Assert.DoesNotContain(Anchor + "ConfirmUI/TextTitle", game.Screen());
		});

		// A main-menu notice (place 0) shows before the attendance window; "hide today" is kept
		// for its uid and today's day of year. The server's popup text comes as a native alert
		// with "$" made a new line.
		[Fact]
		public void Notices_PopupShowsAndHideTodayIsKept() => GameSession.Run(game =>
		{
			game.Server.Account.notices.Clear();
			game.Server.Account.notices.Add(new Notice { eid = 12, place = 0, listOrder = 1, title = "Winter update", text = "New guardians and a snow map.",
				start = DateTime.Now.AddDays(-1), end = DateTime.Now.AddDays(3) });
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				Assert.True(game.RunUntil(() => GameSession.InMainMenu && game.Screen().Contains("IncludeTitleText  \"Winter update\""), 3000), "no notice:\n" + game.Screen());
			}
			finally
			{
				Console.SetOut(console);
				console.Write(log.ToString());
			}
			Assert.Contains("[native alert] Notice: Server check at 04:00\nPlease log out before.", log.ToString());
			Assert.Contains("PopupNoticeList/NoticeText  \"New guardians and a snow map.\"", game.Screen());
			Assert.True(GHGlobal.instance.ingWaitNoticeUI);
			Assert.False(AttendEvent.IsActive);

			game.Click(Anchor + "NoticePopup/PopupIncludeText/bottom/ShowCheckbox");
			game.Click(Anchor + "NoticePopup/PopupIncludeText/bottom/BtnClose");

			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitNoticeUI && AttendEvent.IsActive, 300), "the attendance window did not follow:\n" + game.Screen());
			Assert.Equal(1, PlayerPrefs.GetInt("NoticePopup12" + DateTime.Today.DayOfYear, 0));
			Assert.Empty(game.Server.Account.popupMessages);
		});

		// Choosing the magician and closing keeps the warrior and sends nothing; choosing it again
		// and changing makes it the start hunter on both sides.
		[Fact]
		public void ChangeHero_CancelKeepsTheClassAndChangeMakesTheMagicianTheStartHunter() => GameSession.Run(game =>
		{
			const string Window = "MenuContentsUI2/Camera/Panel/MiddleAnchor/ChangeCharacter/";
			game.ReachMainMenu();
			Assert.Equal(ClassType.PC_Warrior, MenuMainCastle.SelectCharacterType);

			game.Click(Bottom + "BtnHero");
			game.Wait(30);
			game.Click(Window + "PC_Magician");
			Assert.Contains(Window + "SelectCharactorName  \"Wizard\"", game.Screen());
			game.Click(Window + "BtnClose");
			game.Wait(30);
			Assert.Equal(ClassType.PC_Warrior, MenuMainCastle.SelectCharacterType);
			Assert.Equal(0, game.Server.Account.startCharType);

			game.Click(Bottom + "BtnHero");
			game.Wait(30);
			game.Click(Window + "PC_Magician");
			game.Click(Window + "Button");

			Assert.True(game.RunUntil(() => game.Server.Account.startCharType == 2, 300), "the server kept the start hunter");
			Assert.Equal(ClassType.PC_Magician, MenuMainCastle.SelectCharacterType);
			Assert.Equal(ClassType.PC_Magician, GHGlobal.instance.userInfo.startCharacterClassType);
		});

		// The warrior's first skill costs 300 gold at grade 1; grade 2 needs level 5, so a level 1
		// warrior's second try is refused in the client and nothing is sent.
		[Fact]
		public void SkillUpgrade_TakesThePriceAndRaisesTheGradeThenTheLevelCheckRefuses() => GameSession.Run(game =>
		{
			const string Skill = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/SkillBoxList/SkillBox0/";
			game.ReachMainMenu();
			int gold = game.Server.Account.gold;

			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnChangeHero");
			game.Wait(60);
			game.Click(Skill + "BtnUpgrade");
			game.Wait(15);
			Assert.Contains("ConfirmUI/TextTitle  \"Skill upgrade\"", game.Screen());
			game.Click(Anchor + "ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => GHGlobal.classAttributeMap[ClassType.PC_Warrior].skillGradeMap[511001] == 1, 300), "the grade did not change");
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.Equal(1, game.Server.Account.FindCharacter(0).skillGrade[0]);
			game.Wait(15);
			Assert.Contains("OnlyConfirmUI/TextTitle  \"Upgrade done\"", game.Screen());
			game.Click(Anchor + "OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => !HeroUI.instance.IngEnchantMessage && game.Screen().Contains(Skill + "SkillLevel  \"1 / 2\""), 300), "the skill box was not refreshed:\n" + game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains("TopAnchor/Money/Gold/Label  \"" + (gold - 300) + "\""), 300), "the gold was not refreshed:\n" + game.Screen());

			game.Wait(30);
			game.Click(Skill + "BtnUpgrade");
			game.Wait(15);
			Assert.Contains("OnlyConfirmUI/LabelDescription  \",Now allow level.\"", game.Screen());
			Assert.False(HeroUI.instance.IngEnchantMessage);
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.Equal(1, game.Server.Account.FindCharacter(0).skillGrade[0]);
		});

		// Boss raid (2) and user mail (8) off: the bits left are guild mail (4) and stamina (16),
		// sent when the window closes and kept in the options.
		[Fact]
		public void PushOptions_AreSentWhenTheWindowCloses() => GameSession.Run(game =>
		{
			const string Window = "MenuContentsUI/Camera/Panel/MiddleAnchor/OptionGV/";
			game.ReachMainMenu();
			Assert.Equal(30, game.Server.Account.pushSet);

			game.Click(Bottom + "BtnOption");
			game.Wait(30);
			game.Click(Window + "CheckBox/BossRaid");
			game.Click(Window + "CheckBox/UserMail");
			Assert.Equal(30, game.Server.Account.pushSet);
			game.Click(Window + "BtnClose");

			Assert.True(game.RunUntil(() => game.Server.Account.pushSet == 20, 300), "the push bits were not sent");
			Assert.False(GHGlobal.instance.PushAlertBossRaid);
			Assert.Equal(false.ToString(), GHGlobal.instance.optionData.Get(GHGlobal.OptionCheckBoxType.PushAlertUserMail, null));
		});

		// Options, ad push: the window opens with its box showing the push flag ("Use" for a
		// non-Korean language); a touch turns push off and the next one on again.
		[Fact]
		public void AdPush_TogglesThePushFlag() => GameSession.Run(game =>
		{
			const string Box = "MenuContentsUI2/Camera/Panel/MiddleAnchor/AdPushOption/UI/BtnAdPush/";
			game.ReachMainMenu();
			bool push = GHGlobal.instance.PushAlram;
			game.Click(Bottom + "BtnOption");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/OptionGV/BtnAdPush");
			game.Wait(30);
			Assert.Contains(Box + "StaticText  \"Use\"", game.Screen());
			game.Click(Box + "CheckBox");
			Assert.Equal(!push, GHGlobal.instance.PushAlram);
			Assert.Equal(!push, HSPConfiguration.UsePush);
			game.Click(Box + "CheckBox");
			Assert.Equal(push, GHGlobal.instance.PushAlram);
		});
	}
}
