using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Back navigation and quitting (issue 10, row 67) run from the start, as a player reaches them.
	public class NavigationJobTests
	{
		// The back key closes the newest open window (the UI closer stack); on the bare menu it asks
		// whether to quit (a native dialog), and confirming quits.
		[Fact]
		public void Escape_ClosesTheWindowThenAsksToQuit() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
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
	}
}
