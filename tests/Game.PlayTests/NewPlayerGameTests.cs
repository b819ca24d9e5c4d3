using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The first-launch jobs that a returning player reaches too, in the running game.
	public class NewPlayerGameTests
	{
		const string Option = "MenuContentsUI/Camera/Panel/MiddleAnchor/OptionGV";
		const string Languages = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SelectLanguageWindow";

		// Job: the language from the options (returning player, main menu): Options, Language, a
		// language. Picking the language in use sends nothing; another is sent (SET_LANGUAGE) and shown.
		[Fact]
		public void OptionsLanguage_IsSentOnlyWhenItChanges()
		{
			GameSession game = GameSession.Start(returning: true);
			Assert.True(game.RunUntil(() => GameSession.InMainMenu, 3000), "the main menu was not reached");
			if (GHSingleton<AttendEvent, AttendEventAttribute>.IsActive)
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AttendEvent/BtnConfirm");
			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitAttendEventUI, 300));
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnOption");
			Assert.True(game.RunUntil(() => OptionGV.IsActive, 60), "the options did not open");
			Assert.Equal("English", Localization.instance.currentLanguage);
			game.Server.Account.language = -1;

			game.Click(Option + "/Language/BtnLanguage");
			game.Click(Languages + "/BtnEnglish");
			game.Wait(30);
			Assert.Equal(-1, game.Server.Account.language);

			game.Click(Option + "/Language/BtnLanguage");
			game.Click(Languages + "/BtnKorean");
			Assert.True(game.RunUntil(() => game.Server.Account.language == 100, 90), "SET_LANGUAGE did not reach the server");
			Assert.Equal("Korean", Localization.instance.currentLanguage);
			Assert.Contains(Option + "/Language/BtnLanguage/SelectLanguageText  \"한국어\"", game.Screen());
			Assert.False(SelectLanguageWindow.IsActive);

			// Back to English for the next test, and out of the options.
			game.Click(Option + "/Language/BtnLanguage");
			game.Click(Languages + "/BtnEnglish");
			Assert.True(game.RunUntil(() => game.Server.Account.language == 300, 90));
			game.Click(Option + "/BtnClose");
			game.Wait(10);
		}
	}
}
