// The running game for tests: the server stand-in (stubs/GameServer) in this process and the host's
// own start, frame loop and commands (host/Program.cs), as ./start.sh joins them.
//   var game = GameSession.Start();              a returning player, at the title; RunUntil the menu
//   game.RunUntil(() => GameSession.InMainMenu, 3000);
//   game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMail");  game.Input(path, text);
//   game.Screen();  game.Server (the account it holds)
// The engine and the game's singletons are static, so the test process holds one game: a later
// Start gives the running one (the same kind of player), in whatever state the last test left it;
// a test that needs the main menu runs until InMainMenu and leaves the game there when it ends.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameServer;
using UnityEngine;

namespace Game.Tests
{
	public sealed class GameSession
	{
		static GameSession current;

		public ServerStandIn Server { get; private set; }
		public bool Returning { get; private set; }
		readonly int loginPort;
		readonly string repo;

		GameSession(int loginPort)
		{
			this.loginPort = loginPort;
			foreach (var meta in typeof(GameSession).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
				if (meta.Key == "Repository")
					repo = meta.Value;
		}

		/// <summary>
		/// Starts the server stand-in (the returning player's account, or none for a new player) and
		/// the game at its first scene; gives the running game when there is one.
		/// </summary>
		public static GameSession Start(bool returning = true)
		{
			if (current == null)
			{
				current = new GameSession(FreePort());
				current.StartServer(returning);
				string settings = Path.Combine(Path.GetTempPath(), "game-tests-settings-" + Environment.ProcessId);
				Host.Program.Configure(Path.Combine(current.repo, "assets"), settings, "127.0.0.1:" + current.loginPort, !returning);
				Host.Program.RegisterScenes();
				Engine.LoadFirstScene("MenuTitle");
				return current;
			}
			if (current.Returning != returning)
				throw new InvalidOperationException("the test process runs one game; it was started for a " + (current.Returning ? "returning" : "new") + " player");
			return current;
		}

		/// <summary>
		/// A fresh server stand-in (the account as the file gives it) on the same ports, after Server.Stop.
		/// </summary>
		public void RestartServer()
		{
			StartServer(Returning);
		}

		void StartServer(bool returning)
		{
			Returning = returning;
			Server = ServerStandIn.Start(loginPort, Path.Combine(repo, "stubs", "GameServer", "account.json"), "127.0.0.1", !returning);
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// The main menu is reached (architecture.md 1.7): the castle is ready, the login data is
		/// in and the game server socket is ready.
		/// </summary>
		public static bool InMainMenu
		{
			get
			{
				return MenuMainCastle.instance != null && MenuMainCastle.instance.sceneReady
					&& GHGlobal.instance != null && GHGlobal.instance.initLoginData
					&& ServerMessage.instance != null && ServerMessage.instance.isGameServerSocketReady;
			}
		}

		/// <summary>
		/// Runs frames at the player's rate until the condition holds; false when maxFrames ran first.
		/// </summary>
		public bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Host.Program.Frame();
			}
			return condition();
		}

		public void Wait(int frames)
		{
			for (int i = 0; i < frames; i++)
				Host.Program.Frame();
		}

		public void Click(string path) { Command("click " + path); }

		public void Input(string path, string text) { Command("input " + path + " " + text); }

		/// <summary>
		/// One host command (click, input, key, dialog, wait, screen); a wait runs its frames.
		/// </summary>
		public void Command(string line)
		{
			int waitFrames = 0;
			Host.Program.Execute(line, ref waitFrames);
			Wait(waitFrames);
		}

		/// <summary>
		/// The host's screen dump: active objects by path with the text of each visible label.
		/// </summary>
		public string Screen()
		{
			return Host.Program.Screen();
		}
	}
}
