using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The first-launch jobs run from the start, as a player reaches them.
	public class NewPlayerJobTests
	{
		const string Languages = "TermsUIPrefab/Camera/Panel/MiddleAnchor/GHLanguageSelection";
		const string NickName = "MenuContentsUI/Camera/Panel/MiddleAnchor/NickNameInputWindow";
		const string Confirm = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";
		const string Option = "MenuContentsUI/Camera/Panel/MiddleAnchor/NewOptionGV";
		const string OptionLanguages = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SelectLanguageWindow";

		// The screen's lines of the tutorial and the windows over it (the whole screen is long).
		static string Shown(GameSession game)
		{
			return string.Join("\n", System.Array.FindAll(game.Screen().Split('\n'), l => l.Contains("Tutorial") || l.Contains("NickName") || l.Contains("ConfirmUI/") || l.Contains("Language") || l.Contains("Tip")));
		}

		static string Sentence()
		{
			GameObject label = GameObject.Find("TutorialProcess/Camera/Panel/UI/BottomLeftAnchor/scale/Sentence");
			return label == null ? null : label.GetComponent<UILabel>().text;
		}

		// A first launch: the language picked, the terms saved as agreed, the opening story, and the
		// tutorial's greeting asking for a name.
		static void ReachTheNameQuestion(GameSession game)
		{
			Assert.True(game.RunUntil(() => GameObject.Find(Languages + "/BtnOk") != null, 600), "no language choice:\n" + Shown(game));
			game.Click(Languages + "/SelectionEnglish/Checkbox");
			game.Click(Languages + "/BtnOk");
			Assert.True(game.RunUntil(() => Sentence() == "Welcome, hunter! Before we begin, tell me your name.", 3000), "no greeting:\n" + Shown(game));
			// A sentence takes a tap once it has shown for 0.5 s (TutorialProcess.TypeAnimation).
			game.Wait(20);
			game.Click("TutorialProcess/Camera/Panel/UI");
			Assert.True(game.RunUntil(() => GameObject.Find(NickName + "/BtnConfirm") != null, 300), "no nickname window:\n" + Shown(game));
		}

		// The language chosen on the first run (Korean, from its row) is kept and its texts
		// shown, the terms are recorded as agreed, and the opening story plays to its end on its own
		// before the tutorial greets the player.
		[Fact]
		public void FirstRun_LanguageTermsAndOpeningStory() => GameSession.Run(game =>
		{
			Assert.True(game.RunUntil(() => GameObject.Find(Languages + "/BtnOk") != null, 600), "no language choice:\n" + Shown(game));
			Assert.Null(game.Server.Account);
			game.Click(Languages + "/SelectionKorean");
			game.Click(Languages + "/BtnOk");

			Assert.True(game.RunUntil(() => PlayerPrefs.GetInt("HspAgreeTerms") == 1, 300), "the terms were not saved as agreed");
			Assert.True(game.RunUntil(() => OpeningStory.instance != null, 300), "no opening story:\n" + Shown(game));
			Assert.Equal("Korean", PlayerPrefs.GetString("Language"));
			Assert.True(game.RunUntil(() => game.Screen().Contains("OpeningStory/OpeningText  \"(오프닝 스토리, 1부)\""), 300), Shown(game));
			// Its end opens the first tip (TipImageWindow).
			Assert.True(game.RunUntil(() => game.Screen().Contains("TipImageWindow/TipText  \"화면을 터치하면 다음 팁을 볼 수 있습니다.\""), 3000), "no first tip:\n" + Shown(game));
			Assert.True(game.RunUntil(() => !string.IsNullOrEmpty(Sentence()), 3000), "the opening story did not end:\n" + Shown(game));
			Assert.Equal("어서 오세요, 헌터님! 시작하기 전에 이름을 알려 주세요.", Sentence());

			// Quitting before any login saves the settings without a throw.
			Host.Program.Quit();
			Assert.DoesNotContain(game.Exceptions, e => e.Contains("SavePlayerPrefs"));
		}, returning: false);

		// An empty name is refused before any request; a good one creates the account
		// (ACCOUNT_CREATE, then the login), and the tutorial greets the player by that name.
		[Fact]
		public void CreateAccount_EmptyNameRefusedThenCreated() => GameSession.Run(game =>
		{
			ReachTheNameQuestion(game);

			game.Input(NickName + "/Input", "");
			game.Click(NickName + "/BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"A name has 2 to 8 characters.\""), 60), Shown(game));
			Assert.Null(game.Server.Account);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");

			game.Input(NickName + "/Input", "Rookie7");
			game.Click(NickName + "/BtnConfirm");
			Assert.True(game.RunUntil(() => Sentence() == "Rookie7, the guardians are waiting for you.", 300), "no greeting by name:\n" + Shown(game));
			Assert.Equal("Rookie7", game.Server.Account.nickName);
			Assert.True(game.RunUntil(() => GHGlobal.instance.initLoginData, 300));
			Assert.Equal("Rookie7", GHGlobal.UserName);
			// The new player's first menu refreshes its alarms without a throw.
			game.Wait(30);
			Assert.DoesNotContain(game.Exceptions, e => e.Contains("RefreshFriendAlarm") || e.Contains("RefreshMenuGarudianAlarm"));
		}, returning: false);

		// At the skip question the player skips the tutorial: it is reported as ended
		// (SET_TUTORIAL_PROGRESS), its item 500041 is deleted (DELETE_ITEM) and the tutorial closes.
		[Fact]
		public void Tutorial_SkipEndsItAndDeletesItsItem() => GameSession.Run(game =>
		{
			ReachTheNameQuestion(game);
			game.Input(NickName + "/Input", "Rookie7");
			game.Click(NickName + "/BtnConfirm");
			Assert.True(game.RunUntil(() => Sentence() != null && Sentence().StartsWith("Rookie7"), 300), Shown(game));
			Assert.Contains(game.Server.Account.items, i => i.cid == 500041);
			Assert.True(game.RunUntil(() => GHGlobal.instance.IshaveItem(500041), 300));
			game.Wait(20);
			game.Click("TutorialProcess/Camera/Panel/UI");

			// "Start the tutorial?" Proceed / Skip, then "Skip the tutorial?" Skip / Back.
			Assert.True(game.RunUntil(() => GameObject.Find(Confirm + "ConfirmUI/CancelButton") != null, 300), Shown(game));
			game.Click(Confirm + "ConfirmUI/CancelButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Skip the tutorial?"), 120), Shown(game));
			Assert.True(game.RunUntil(() => UICamera.nextEnableClickTime <= Time.realtimeSinceStartup, 120));
			game.Click(Confirm + "ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => TutorialProcess.instance == null && game.Server.Account.tutorialEnd == 1, 300), Shown(game));
			Assert.True(game.RunUntil(() => !game.Server.Account.items.Exists(i => i.cid == 500041), 300), "the tutorial item was not deleted");
			Assert.Equal(5800, TutorialProcess.GetTutorialProgressStep());
			Assert.False(GHGlobal.instance.IshaveItem(500041));
		}, returning: false);

		// The tutorial resumed (a returning player whose tutorial stopped at its skip question): the start
		// offers to go on, the castle and the menu scene come up without a throw; going on greets the
		// player by name, then leads from the menu to the first stage by its steps (a tap on the
		// tutorial's box passes the touch to the button it points at) and speaks in the battle.
		[Fact]
		public void Tutorial_LeftHalfWayGoesOnToTheFirstStage() => GameSession.Run(game =>
		{
			const string Box = "TutorialProcess/Camera/Panel/DelegateBox";
			PlayerPrefs.SetInt(TutorialProcess.GetTutorialKey(), 1000);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmUI/LabelDescription  \"Go on with the tutorial where you left it?\""), 3000), Shown(game));
			Assert.Contains(Confirm + "ConfirmUI/TextTitle  \"Tutorial\"", game.Screen());
			Assert.DoesNotContain(game.Exceptions, e => e.Contains("MenuMainCastle.Awake") || e.Contains("StagePropertie.<Start>"));
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => Sentence() == game.Server.Account.nickName + ", the guardians are waiting for you.", 600), Shown(game));

			// 900 and 1000 are words: a tap each.
			game.Wait(20);
			game.Click("TutorialProcess/Camera/Panel/UI");
			Assert.True(game.RunUntil(() => Sentence() == "Let us learn how to fight.", 300), Shown(game));
			game.Wait(20);
			game.Click("TutorialProcess/Camera/Panel/UI");
			// 1100 the hunt button (past the potion question: no potion is equipped), 1150 the hunt menu's stage entry.
			Assert.True(game.RunUntil(() => TutorialProcess.instance.currentStep.Index == 1100, 300), Shown(game));
			// A tap beside the button falls on the blocking background and passes nothing.
			game.Wait(10);
			game.Click("TutorialProcess/Camera/Panel/Bg");
			game.Wait(10);
			Assert.Equal(1100, TutorialProcess.instance.currentStep.Index);
			game.Click(Box);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmUI/LabelDescription  \"No potion is equipped. Go to the hunt anyway?\""), 60), Shown(game));
			Assert.Contains(Confirm + "ConfirmUI/TextTitle  \"Warning\"", game.Screen());
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => TutorialProcess.instance.currentStep.Index == 1150 && AttackMonsterMenu.IsActive, 300), Shown(game));
			game.Wait(10);
			game.Click(Box);
			// 1200 on the map, 1300 stage 1, 1400 its entry, 1500 the tutorial's helper.
			Assert.True(game.RunUntil(() => Sentence() == "This is the map. Each stage holds monsters to hunt.", 900), Shown(game));
			game.Wait(20);
			game.Click("TutorialProcess/Camera/Panel/UI");
			foreach (int step in new[] { 1300, 1400, 1500 })
			{
				Assert.True(game.RunUntil(() => TutorialProcess.instance.currentStep.Index == step && TutorialDelegateBoxOn(), 600), step + "\n" + game.Screen());
				game.Wait(10);
				game.Click(Box);
			}
			Assert.True(game.RunUntil(() => Sentence() == game.Server.Account.nickName + ", a helper's guardian fights at your side. Let us go!", 300), Shown(game));
			Assert.Equal("Adventurer", GHGlobal.instance.userInfo.friendInfo.userNickName);
			game.Wait(20);
			game.Click("TutorialProcess/Camera/Panel/UI");
			// 1800 the start: the stage's scene and the battle's first word.
			Assert.True(game.RunUntil(() => TutorialProcess.instance.currentStep.Index == 1800 && TutorialDelegateBoxOn(), 300), Shown(game));
			game.Wait(40);
			game.Click(Box);
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Stage && StagePropertie.IsStageStart, 900), "the stage did not start:\n" + Shown(game));
			Assert.True(game.RunUntil(() => Sentence() == "Here is the battle. Defeat the monsters!", 900), Shown(game));
			// The helper's guardian (800163) came into the stage beside the hero; the entry threw nothing.
			Assert.Equal(800163, Player.SelectPlayer.helperGuardians[1]?.GuardianID);
			Assert.DoesNotContain(game.Exceptions, e => e.Contains("GHStage."));
		});

		static bool TutorialDelegateBoxOn()
		{
			return TutorialProcess.instance.delegeteCollidBox.enabled;
		}

		// The language, later from the options (returning player): picking the language in use sends
		// nothing; another is sent (SET_LANGUAGE) and shown. The info tab's community button opens
		// the page of each of the six languages (the code table's "공식카페" row of its language code).
		[Fact]
		public void OptionsLanguage_IsSentOnlyWhenItChanges() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnOption");
			Assert.True(game.RunUntil(() => NewOptionGV.IsActive, 60), "the options did not open");
			Assert.Equal("English", Localization.instance.currentLanguage);
			game.Server.Account.language = -1;

			game.Click(Option + "/NormalUI/RightBot/BtnLanguage");
			game.Click(OptionLanguages + "/BtnEnglish");
			game.Wait(30);
			Assert.Equal(-1, game.Server.Account.language);

			game.Click(Option + "/NormalUI/RightBot/BtnLanguage");
			game.Click(OptionLanguages + "/BtnKorean");
			Assert.True(game.RunUntil(() => game.Server.Account.language == 100, 90), "SET_LANGUAGE did not reach the server");
			Assert.Equal("Korean", Localization.instance.currentLanguage);
			Assert.Contains(Option + "/NormalUI/RightBot/BtnLanguage/SelectLanguageText  \"한국어\"", game.Screen());
			Assert.Contains("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster/Label  \"몬스터 사냥\"", game.Screen());
			Assert.False(SelectLanguageWindow.IsActive);

			string[] languages = { "Korean", "Japanese", "ChineseS", "ChineseT", "Thai", "English" };
			string[] pages = { "공식 커뮤니티 weburl=https://community.example.com/ko", "公式コミュニティ weburl=https://community.example.com/ja",
				"官方社区 weburl=https://community.example.com/zh-hans", "官方社群 weburl=https://community.example.com/zh-hant",
				"คอมมูนิตี้ทางการ weburl=https://community.example.com/th", "Official Community weburl=https://community.example.com/en" };
			for (int i = 0; i < languages.Length; i++)
			{
				game.Click(Option + "/Taps/Normal/Image");
				game.Click(Option + "/NormalUI/RightBot/BtnLanguage");
				game.Click(OptionLanguages + "/Btn" + languages[i]);
				Assert.Equal(languages[i], Localization.instance.currentLanguage);
				game.Click(Option + "/Taps/Info/Image");
				using (LogTee log = new LogTee())
				{
					game.Click(Option + "/InfoUI/BtnCafe");
					Assert.Contains("[hsp screen] action=webview _title=" + pages[i] + "\n", log.Text);
				}
			}
		});
	}
}
