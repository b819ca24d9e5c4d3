using System;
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

			// "To the notices" asks the server for the notices page (MAINTAINANCE_URL) and opens it.
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail");
			game.Wait(15);
			LogTee log = new LogTee();
			using (log)
			{
				game.Click(Anchor + "ConfirmUI/ConfirmButton");
				game.RunUntil(() => log.Text.Contains("[hsp screen]"), 120);
			}
			Assert.Contains("[hsp screen] action=webview _title=Maintenance weburl=" + game.Server.Settings.maintainanceURL, log.Text);
		});

		// A main-menu notice (place 0) shows before the attendance window; "hide today" is kept
		// for its uid and today's day of year. The server's popup text comes as a native alert
		// with "$" made a new line, once, though the client asks for popups again after its load.
		[Fact]
		public void Notices_PopupShowsAndHideTodayIsKept() => GameSession.Run(game =>
		{
			game.Server.Account.notices.Clear();
			game.Server.Account.notices.Add(new Notice { eid = 12, place = 0, listOrder = 1, title = "Winter update", text = "New guardians and a snow map.",
				start = DateTime.Now.AddDays(-1), end = DateTime.Now.AddDays(3) });
			LogTee log = new LogTee();
			using (log)
			{
				Assert.True(game.RunUntil(() => GameSession.InMainMenu && game.Screen().Contains("IncludeTitleText  \"Winter update\""), 3000), "no notice:\n" + game.Screen());
			}
			Assert.Contains("[native alert] Notice: Server check at 04:00\nPlease log out before.", log.Text);
			Assert.Equal(log.Text.IndexOf("[native alert] Notice:"), log.Text.LastIndexOf("[native alert] Notice:"));
			Assert.Contains("PopupNoticeList/NoticeText  \"New guardians and a snow map.\"", game.Screen());
			Assert.True(GHGlobal.instance.ingWaitNoticeUI);
			Assert.False(AttendEvent.IsActive);

			game.Click(Anchor + "NoticePopup/PopupIncludeText/bottom/ShowCheckbox");
			game.Click(Anchor + "NoticePopup/PopupIncludeText/bottom/BtnClose");

			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitNoticeUI && AttendEvent.IsActive, 300), "the attendance window did not follow:\n" + game.Screen());
			Assert.Equal(1, PlayerPrefs.GetInt("NoticePopup12" + DateTime.Today.DayOfYear, 0));
			Assert.Empty(game.Server.Account.popupMessages);
		});

		// The event banner: a notice for the banner place (8) with a picture shows the menu's event
		// button; a touch opens the notice's page in the platform's web view.
		[Fact]
		public void EventBanner_ShowsTheNoticeAndOpensItsPage() => GameSession.Run(game =>
		{
			const string Banner = "MenuUI/MenuBtnUI/Camera/Panel/BottomLeftAnchor/BtnEvent";
			game.Server.Account.notices.Add(new Notice { eid = 14, place = 8, listOrder = 2, title = "Snow festival", bannerURL = "http://cdn.example.com/snow.png",
				webURL = "http://www.example.com/events/snow", start = DateTime.Now.AddDays(-1), end = DateTime.Now.AddDays(3) });
			game.ReachMainMenu();
			Assert.True(game.RunUntil(() => game.Screen().Contains(Banner + "\n"), 300), "no banner:\n" + game.Screen());

			LogTee log = new LogTee();
			using (log)
			{
				game.Click(Banner);
				game.Wait(5);
			}
			Assert.Contains("[hsp screen] action=webview _title=Official Community weburl=http://www.example.com/events/snow", log.Text);
		});

		// The review prompt: the hunter's max level rising from a multiple of 5 (10 -> 11, set as the
		// won stage's reply sets it; the battle needs a 3D host) asks for a review when the next
		// scene (the map) starts; OK asks the server for the store page (APP_REVIEW_URL), opens
		// it, and the answer is kept so the prompt is not asked again.
		[Fact]
		public void ReviewPrompt_AfterALevelUpOpensTheStorePage() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 10;
			game.ReachMainMenu();
			Assert.False(GHGlobal.instance.activeReviewUI);
			GHGlobal.instance.userInfo.MaxLevel = 11;
			Assert.True(GHGlobal.instance.activeReviewUI);

			LogTee log = new LogTee();
			using (log)
			{
				game.Click(Bottom + "BtnAttackMonster");
				game.Wait(30);
				if (game.Screen().Contains(Anchor + "ConfirmUI/ConfirmButton\n"))
					game.Click(Anchor + "ConfirmUI/ConfirmButton");
				game.Wait(30);
				game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/AttackMonsterMenu/EnterStage");
				Assert.True(game.RunUntil(() => GHGlobal.instance.DisableReviewAnswer, 900), "no review prompt:\n" + game.Screen());
			}
			Assert.Contains("[native alert] Enjoying the hunt?: Would you rate the game in the store? [OK] [Cancel]", log.Text);
			Assert.Contains("[open url] " + game.Server.Settings.appReviewURLs[1], log.Text);
			Assert.False(GHGlobal.instance.activeReviewUI);
			Assert.Equal(1, PlayerPrefs.GetInt(Keys.DisableReviewAnswer, 0));
		});

		// Help: the help icon of a guardian's stats opens the help window with its keyword's text
		// (GlobalData.helpWords "GuardianStat"); its close button hides it.
		[Fact]
		public void Help_TheGuardianStatsIconOpensItsExplanation() => GameSession.Run(game =>
		{
			const string List = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/";
			const string Info = "MenuContentsUI2/Camera/Panel/MiddleAnchor/MyGuardianList/ItemInfo/";
			game.ReachMainMenu();
			game.Click(Bottom + "BtnGuardianSetup");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianMenu/BtnInventory");
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "GuardianItem2"), 300), "no guardian list:\n" + game.Screen());
			game.Wait(30);
			game.Click(List + "GuardianItem2");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "StatOpenBtn\n"), 300), "no stats arrow:\n" + game.Screen());
			game.Click(Info + "StatOpenBtn");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "Stat/IconHelp\n"), 300), "no help icon:\n" + game.Screen());

			game.Click(Info + "Stat/IconHelp");
			Assert.True(game.RunUntil(() => HelpWindow.instance != null && HelpWindow.instance.gameObject.activeSelf, 300), "no help window:\n" + game.Screen());
			Assert.Contains("HelpWindow/Text  \"Attack and HP grow with the guardian's level, enchant, runes and awakening.\"", game.Screen());
			game.Click("HelpWindow/BtnClose");
			Assert.False(HelpWindow.instance.gameObject.activeSelf);

			// The guardian menu's help (HelpInfo) opens on its Train page, hidden until then.
			const string Help = "MenuBtnTopUI/Camera/Panel/TopAnchor/HelpInfo/";
			game.Command("key Escape");
			game.Wait(30);
			Assert.False(HelpInfo.IsActive);
			for (int i = 0; i < 2; i++)
			{
				game.Click(Bottom + "BtnGuardianSetup");
				game.Wait(30);
				game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianMenu/BtnHelp");
				game.Wait(15);
				Assert.Contains(Help + "Train/Text  \"Guardians grow with battles, food and enchanting; deploy the strongest ones.\"", game.Screen());
				// Its close button, then the back key, close it and leave the menu (no quit prompt).
				if (i == 0)
					game.Click(Help + "BtnClose");
				else
					game.Command("key Escape");
				Assert.True(game.RunUntil(() => !HelpInfo.IsActive, 30), "the help stayed");
			}
			Assert.False(Engine.QuitRequested);
			Assert.Contains("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnMenu\n", game.Screen());
		});

		// The menu's info panel (MainMenuHideInfo) opens from its button with its buttons; its
		// attendance button shows the attendance window again, and its close button hides it.
		[Fact]
		public void InfoPanel_ShowsTheAttendanceAgainAndCloses() => GameSession.Run(game =>
		{
			const string Info = "MenuContentsUI/Camera/Panel/MiddleAnchor/MainMenuHideInfo/";
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnHideInfo");
			game.Wait(15);
			Assert.Contains(Info + "BtnQuestion\n", game.Screen());

			game.Click(Info + "BtnAttendEvent");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Anchor + "AttendEvent/Days7/item1/Value  \"100\""), 300), "no attendance window:\n" + game.Screen());
			game.Click(Anchor + "AttendEvent/BtnConfirm");
			game.Wait(30);
			game.Click(Info + "BtnClose");
			Assert.False(MainMenuHideInfo.IsActive);
		});

		// The castle's hero zoomed in shows its stats (the level 1 warrior's critical rate 0.05 as 5.0%).
		// Choosing the magician and closing keeps the warrior and sends nothing; choosing it again
		// and changing makes it the start hunter on both sides, the one that enters a stage.
		[Fact]
		public void ChangeHero_CancelKeepsTheClassAndChangeMakesTheMagicianTheStartHunter() => GameSession.Run(game =>
		{
			const string Window = "MenuContentsUI2/Camera/Panel/MiddleAnchor/ChangeCharacter/";
			game.ReachMainMenu();
			Assert.Equal(ClassType.PC_Warrior, MenuMainCastle.SelectCharacterType);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/MenuCharacterInfo/ZoomInButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MenuCharacterInfo/StateUI/Critical  \"5.0%\""), 60), "no hero stats:\n" + game.Screen());
			game.Command("key Escape");
			game.Wait(30);

			game.Click(Bottom + "BtnHero");
			game.Wait(30);
			// Each class's preview plays its idle clip and holds its weapon in the hand.
			Assert.NotNull(InventoryAvata.inventoryAvataMap[ClassType.PC_Archer].bipAnimation.GetComponent<Animation>().GetClip("Archer_Idle"));
			Assert.DoesNotContain("\nArcher_W_00P\n", game.Screen());
			game.Click(Window + "PC_Magician");
			Assert.Contains(Window + "SelectCharactorName  \"Wizard\"", game.Screen());
			game.Click(Window + "BtnClose");
			game.Wait(30);
			Assert.Equal(ClassType.PC_Warrior, MenuMainCastle.SelectCharacterType);
			Assert.Equal((int)ClassType.PC_Warrior, game.Server.Account.startCharType);

			game.Click(Bottom + "BtnHero");
			game.Wait(30);
			game.Click(Window + "PC_Magician");
			game.Click(Window + "Button");

			Assert.True(game.RunUntil(() => game.Server.Account.startCharType == (int)ClassType.PC_Magician, 300), "the server kept the start hunter");
			Assert.Equal(ClassType.PC_Magician, MenuMainCastle.SelectCharacterType);
			Assert.Equal(ClassType.PC_Magician, GHGlobal.instance.userInfo.startCharacterClassType);

			// The wizard's skills are listed.
			game.Wait(30);
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnChangeHero");
			Assert.True(game.RunUntil(() => game.Screen().Contains("SkillBoxList/SkillBox0/SkillName  \"Magician skill\""), 120), "no wizard skill:\n" + game.Screen());

			// The wizard enters stage 1 as the hero (its prefab Magician_FP; in the HUD's slot) and gives it up back to the castle.
			game.Command("key Escape");
			game.Wait(30);
			StageJobTests.ReachMap(game);
			game.Click("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(StageJobTests.Popup + "BtnEnterStage\n"), 150), "no stage information:\n" + game.Screen());
			game.Click(StageJobTests.Popup + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(StageJobTests.HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());
			StageJobTests.StartWithHelper(game);
			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.IsStageStart && GHMenu.instance != null, 900), "the stage did not start:\n" + game.Screen());
			game.Wait(30);
			Assert.True(game.Screen().Contains("StageUIRoot/Camera/NoneStaticPanel/HUD/CharacterSlots/Slot1\n"), "no hero in the HUD:\n" + string.Join("\n", game.Exceptions));
			Assert.Equal(ClassType.PC_Magician, Player.SelectPlayer.classType);
			Assert.Empty(game.Exceptions);
			game.Command("key Escape");
			Assert.True(game.RunUntil(() => game.Screen().Contains("GHMenu/UI/MenuBtns/HomeButton\n"), 60), "no pause menu:\n" + game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/GHMenu/UI/MenuBtns/HomeButton");
			Assert.True(game.RunUntil(() => GiveUpStage.instance.Live_GiveUpStageObj(), 30), "no give-up question:\n" + game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/GiveUpStage/BtnConfirm");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 900), "the castle did not load:\n" + game.Screen());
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
			// The box shows the skill's damage at the next grade and its explanation (SkillBox.InitSkillUpgradeUI).
			Assert.Contains(Skill + "StatBefore1  \"<color=#c0ae9c>Attack</color> \t160%\"", game.Screen());
			Assert.Contains(Skill + "Scale/Explain  \"Swings the sword with full strength through the enemies in front.\"", game.Screen());
			game.Click(Skill + "BtnUpgrade");
			game.Wait(15);
			Assert.Contains("ConfirmUI/TextTitle  \"Skill upgrade\"", game.Screen());
			game.Click(Anchor + "ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => GHGlobal.classAttributeMap[ClassType.PC_Warrior].skillGradeMap[511001] == 1, 300), "the grade did not change");
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.Equal(1, game.Server.Account.FindCharacter((int)ClassType.PC_Warrior).skillGrade[0]);
			game.Wait(15);
			Assert.Contains("OnlyConfirmUI/TextTitle  \"Upgrade done\"", game.Screen());
			game.Click(Anchor + "OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => !HeroUI.instance.IngEnchantMessage && game.Screen().Contains(Skill + "SkillLevel  \"1 / 2\""), 300), "the skill box was not refreshed:\n" + game.Screen());
			Assert.Contains(Skill + "StatAfter1  \"180%\"", game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains("TopAnchor/Money/Gold/Label  \"" + (gold - 300) + "\""), 300), "the gold was not refreshed:\n" + game.Screen());

			// The next grade's level is not reached: SkillBox disables the button, which takes no touch.
			game.Wait(30);
			Assert.False(game.Touch(Skill + "BtnUpgrade"));
			game.Wait(15);
			Assert.False(HeroUI.instance.IngEnchantMessage);
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.Equal(1, game.Server.Account.FindCharacter((int)ClassType.PC_Warrior).skillGrade[0]);
		});

		// The server refuses the upgrade (its gold spent since the login, the client's not): the refusal
		// clears the busy flag, so the next touch asks again.
		[Fact]
		public void SkillUpgrade_RefusedByTheServerCanBeAskedAgain() => GameSession.Run(game =>
		{
			const string Skill = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/SkillBoxList/SkillBox0/";
			game.ReachMainMenu();
			game.Server.Account.gold = 0;

			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnChangeHero");
			game.Wait(60);
			game.Click(Skill + "BtnUpgrade");
			game.Wait(15);
			game.Click(Anchor + "ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => !HeroUI.instance.IngEnchantMessage, 300), "the refused upgrade stays busy");
			Assert.Equal(0, GHGlobal.classAttributeMap[ClassType.PC_Warrior].skillGradeMap[511001]);
			game.Wait(15);
			game.Click(Skill + "BtnUpgrade");
			game.Wait(15);
			Assert.Contains("ConfirmUI/TextTitle  \"Skill upgrade\"", game.Screen());
		});

		const string Options = "MenuContentsUI/Camera/Panel/MiddleAnchor/NewOptionGV/";

		// Options, normal tab: boss raid (2) and user mail (8) off leave guild mail (4) and stamina
		// (16), sent when the window closes and kept in the options; push off, the low resolution
		// and the music volume moved to 0.3 are kept for the next opening; the info tab shows the licences and
		// the game info (the client version) and opens the community and customer centre pages.
		[Fact]
		public void OptionsNormalTab_PushBitsAreSentOnCloseAndSettingsKept() => GameSession.Run(game =>
		{
			const string Tab = Options + "NormalUI/";
			game.ReachMainMenu();
			Assert.Equal(30, game.Server.Account.pushSet);

			game.Click(Bottom + "BtnOption");
			game.Wait(30);
			game.Click(Tab + "Right/BossRaid/Checkbox");
			game.Click(Tab + "Right/Mail/Checkbox");
			game.Click(Tab + "Right/PushAlarm/Checkbox");
			game.Click(Tab + "LeftMid/Resolution/Btn1");
			game.Input(Tab + "LeftTop/SliderBgSound", "0.3");
			Assert.Equal(30, game.Server.Account.pushSet);
			game.Click(Options + "BtnClose");

			Assert.True(game.RunUntil(() => game.Server.Account.pushSet == 20, 300), "the push bits were not sent");
			Assert.False(GHGlobal.instance.PushAlertBossRaid);
			Assert.Equal(false.ToString(), GHGlobal.instance.optionData.Get(GHGlobal.OptionCheckBoxType.PushAlertUserMail, null));

			game.Click(Bottom + "BtnOption");
			game.Wait(30);
			Assert.False(NewOptionGV.instance.transform.Find("NormalUI/Right/PushAlarm/Checkbox").GetComponent<UICheckbox>().isChecked);
			Assert.False(NewOptionGV.instance.transform.Find("NormalUI/Right/Mail/Checkbox").GetComponent<UICheckbox>().isChecked);
			Assert.Equal(1, NewOptionGV.CustomResolusion);
			string screen = game.Screen();
			Assert.Contains(Tab + "LeftMid/Resolution/Btn1/BtnD_On", screen);
			Assert.DoesNotContain(Tab + "LeftMid/Resolution/Btn3/BtnD_On", screen);
			Assert.Contains(Tab + "LeftTop/SliderBgSound  \"0.3\"", screen);

			// The info tab's licence window shows its text and closes.
			game.Click(Options + "Taps/Info/Image");
			game.Wait(5);
			game.Click(Options + "InfoUI/BtnLicense");
			Assert.Contains("MiddleAnchor/LicenseInfo/Text  \"This game uses open-source software under the licences of its authors.\"", game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/LicenseInfo/BtnClose");
			Assert.False(LicenseInfo.IsActive);
			game.Click(Options + "InfoUI/BtnGameInfo");
			Assert.Contains("MiddleAnchor/GameInfoWindow/Version  \"Client version " + ServerMessage.instance.GetGameVersion() + "\"", game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/GameInfoWindow/BtnClose");
			using (LogTee log = new LogTee())
			{
				game.Click(Options + "InfoUI/BtnCafe");
				game.Click(Options + "InfoUI/BtnCustomer");
				Assert.Contains("[hsp screen] action=webview _title=Official Community weburl=https://community.example.com/en", log.Text);
				Assert.Contains("[native web view] https://social.example/page-en/", log.Text);
			}
		});

		// Options, game tab: Escape closes the auto skill popup alone; the static pad, the outline and the boss raid mode's auto skill
		// (hunter) are kept after closing; the story reset asks first, then starts the story dialogues over. These settings stay on the
		// device: the server's account is not changed.
		[Fact]
		public void OptionsGameTab_SettingsAreKeptAfterClosing() => GameSession.Run(game =>
		{
			const string Tab = Options + "GameUI/";
			game.ReachMainMenu();
			bool pad = GHGlobal.instance.FixPad, outLine = GHGlobal.instance.EnableOutLine;
			int pushSet = game.Server.Account.pushSet;

			game.Click(Bottom + "BtnOption");
			game.Wait(30);
			game.Click(Options + "Taps/Game/Image");
			game.Wait(5);
			game.Click(Tab + "LeftTop/Options/StaticPad/Checkbox");
			game.Click(Tab + "LeftTop/Options/OutLine/Checkbox");
			game.Click(Tab + "Right/SceneTypes/BossRaid/BG");
			game.Click(Tab + "Right/AutoSkilSetting/BtnAutoSkill");
			game.Wait(15);
			game.Command("key Escape");
			game.Wait(15);
			Assert.False(AutoSkillSelectPopup.IsActive);
			Assert.True(NewOptionGV.IsActive);
			game.Click(Tab + "Right/AutoSkilSetting/BtnAutoSkill");
			game.Wait(15);
			game.Click(Anchor + "AutoSkillSelectPopup/BtnHunter");
			game.Wait(5);
			Assert.Contains(Tab + "Right/AutoSkilSetting/BtnAutoSkill/AutoSkillText  \"Auto skill: hunter\"", game.Screen());
			game.Click(Tab + "LeftBot/ResetBtn/BG");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Anchor + "ConfirmUI/TextTitle  \"Story reset\""), 60), game.Screen());
			PlayerPrefs.SetInt(TalkProcess.GetTalkKey(), 5);
			game.Click(Anchor + "ConfirmUI/ConfirmButton");
			Assert.Equal(1, TalkProcess.GetTalkProgressStep());
			game.Click(Options + "BtnClose");
			game.Wait(15);
			Assert.False(NewOptionGV.IsActive);

			Assert.Equal(!pad, GHGlobal.instance.FixPad);
			Assert.Equal(!outLine, GHGlobal.instance.EnableOutLine);
			game.Click(Bottom + "BtnOption");
			game.Wait(30);
			game.Click(Options + "Taps/Game/Image");
			game.Wait(5);
			Assert.Equal(!pad, NewOptionGV.instance.transform.Find("GameUI/LeftTop/Options/StaticPad/Checkbox").GetComponent<UICheckbox>().isChecked);
			Assert.Equal((int)AutoSkillSelectPopup.SelectAutoMode.Hunter, GHGlobal.instance.GetAutoModeValue(GHGlobal.GameMode.BossRaid));
			Assert.Contains(Tab + "LeftTop/Options/StaticPad/Label  \"Static pad\"", game.Screen());
			Assert.Equal(pushSet, game.Server.Account.pushSet);
		});
	}
}
