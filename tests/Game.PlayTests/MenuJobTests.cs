using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Server;
using UnityEngine;
using Xunit;
using static Server.MsgStruct;

namespace Game.Tests
{
	// The menu's jobs as a player does them, against the server stand-in: the hero change, a skill
	// upgrade and the push options.
	public class MenuJobTests
	{
		static GameSession ToMenu()
		{
			// The server stand-in reads the skill table from assets/, as start.sh points it there.
			foreach (var meta in typeof(GameSession).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
				if (meta.Key == "Repository")
					Environment.SetEnvironmentVariable("GAME_ASSETS_DIR", Path.Combine(meta.Value, "assets"));
			GameSession game = GameSession.Start();
			Assert.True(game.RunUntil(() => GameSession.InMainMenu && MenuBtnUI.instance != null, 3000), "the main menu was not reached");
			game.Wait(60);
			if (GHSingleton<AttendEvent, AttendEventAttribute>.IsActive)
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AttendEvent/BtnConfirm");
			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitAttendEventUI, 600), "the attendance window stayed");
			game.Wait(30);
			return game;
		}

		[Fact]
		public void ChangeHero_MakesTheMagicianTheStartHunter()
		{
			GameSession game = ToMenu();

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnHero");
			game.Wait(60);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ChangeCharacter/PC_Magician");
			game.Wait(30);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ChangeCharacter/Button");

			Assert.True(game.RunUntil(() => game.Server.Account.startCharType == 2, 300), "the server kept the start hunter");
			Assert.Equal(ClassType.PC_Magician, MenuMainCastle.SelectCharacterType);
			Assert.Equal(ClassType.PC_Magician, GHGlobal.instance.userInfo.startCharacterClassType);
		}

		[Fact]
		public void SkillUpgrade_TakesThePriceAndRaisesTheGrade()
		{
			GameSession game = ToMenu();
			int gold = game.Server.Account.gold;
			if (MenuMainCastle.SelectCharacterType != ClassType.PC_Warrior)
			{
				// The skill table holds the warrior's skills.
				game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnHero");
				game.Wait(60);
				game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ChangeCharacter/PC_Warrior");
				game.Wait(30);
				game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ChangeCharacter/Button");
				game.Wait(90);
			}

			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnChangeHero");
			game.Wait(90);
			game.Click("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/SkillBoxList/SkillBox0/BtnUpgrade");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => GHGlobal.classAttributeMap[ClassType.PC_Warrior].skillGradeMap[511001] == 1, 300), "the grade did not change");
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.Equal(1, game.Server.Account.FindCharacter(0).skillGrade[0]);
		}

		// Boss raid (2) and user mail (8) off: the bits left are guild mail (4) and stamina (16).
		[Fact(Skip = "its starting push bits depend on which test ran before it in the shared game of the test process; the harness needs a game per test")]
		public void PushOptions_AreSentWhenTheWindowCloses()
		{
			GameSession game = ToMenu();
			Assert.Equal(30, game.Server.Account.pushSet);

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnOption");
			game.Wait(60);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/OptionGV/CheckBox/BossRaid");
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/OptionGV/CheckBox/UserMail");
			Assert.Equal(30, game.Server.Account.pushSet);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/OptionGV/BtnClose");

			Assert.True(game.RunUntil(() => game.Server.Account.pushSet == 20, 300), "the push bits were not sent");
			Assert.False(GHGlobal.instance.PushAlertBossRaid);
			Assert.Equal(false.ToString(), GHGlobal.instance.optionData.Get(GHGlobal.OptionCheckBoxType.PushAlertUserMail, null));
		}
	}
}
