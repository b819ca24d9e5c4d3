// The start: the README's start, for a returning player, through the host's frame loop and
// the server stand-in, to the main menu; a broken connection reconnecting.
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		static bool ReconnectWindowShown
		{
			get { return ReConnectWindow.instance != null && ReConnectWindow.instance.gameObject.activeInHierarchy; }
		}

		[Fact]
		public void ReturningPlayerReachesTheMainMenu() => GameSession.Run(game =>
		{
			Assert.True(game.RunUntil(() => GameSession.InMainMenu, 3000), "the main menu was not reached: " + GameSession.MenuState + "\n" + game.Screen());
			Assert.True(game.RunUntil(() => MenuBtnUI.instance != null, 300));
			Assert.Equal(game.Server.Account.nickName, GHGlobal.instance.userInfo.nickName);
			Assert.False(ReconnectWindowShown);
			string screen = game.Screen();
			Assert.Contains("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster/Label  \"Monster Hunt\"", screen);
			Assert.Contains("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail/Label  \"Mail\"", screen);
		});

		/// <summary>
		/// With the servers gone the client retries on its own, then shows the reconnect window
		/// (ServerMessage.AutoReconnectOrShowReconnectUICoroutine: retry, retry, window); its retry
		/// button connects again once the servers are back.
		/// </summary>
		[Fact]
		public void ServersGoneShowTheReconnectWindowAndItsRetryReconnects() => GameSession.Run(game =>
		{
			game.ReachMainMenu();

			game.Server.Stop();
			game.Wait(30);
			// The client finds the broken connection when it next talks to the server: here the
			// heartbeat it sends when the app comes back to the foreground.
			game.Command("pause");
			game.Command("resume");

			Assert.True(game.RunUntil(() => ReconnectWindowShown, 3000), "no reconnect window");
			game.RestartServer();
			// Touches come back after the time the disconnect handling blocks them for.
			Assert.True(game.RunUntil(() => UICamera.nextEnableClickTime <= UnityEngine.Time.realtimeSinceStartup, 900));
			game.Click("GHGlobal/ServerUI/Camera/Panel/CenterAnchor/ReConnectWindow/BtnRetry");
			Assert.True(game.RunUntil(() => ServerMessage.instance.isGameServerSocketReady, 900), "the retry did not reconnect");
			Assert.False(ReconnectWindowShown);
		});
	}
}
