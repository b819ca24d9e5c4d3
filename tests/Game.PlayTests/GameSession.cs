// The running game for tests: the server stand-in (stubs/GameServer) and the host's own start, frame
// loop and commands (host/Program.cs), as ./start.sh joins them.
//   [Fact] public void Job() => GameSession.Run(game => { game.ReachMainMenu(); game.Click(path); ... });
// The engine and the game's singletons are static, so each test runs in a child process of its own
// (this assembly's Main runs the one test) with a fresh game, settings folder and server account.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using GameServer;
using UnityEngine;

namespace Game.Tests
{
	public sealed class GameSession
	{
		const string ChildVariable = "GAME_PLAYTEST_CHILD";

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
		/// Runs the calling test in a child process; there, starts the server stand-in (the returning
		/// player's account, or none for a new player) and the game at its first scene, and runs body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Run(Action<GameSession> body, bool returning = true, [CallerMemberName] string test = null)
		{
			if (Environment.GetEnvironmentVariable(ChildVariable) == null)
				RunChild(new StackFrame(1).GetMethod().DeclaringType.FullName, test);
			else
				body(Start(returning));
		}

		static void RunChild(string testClass, string test)
		{
			var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			foreach (string arg in new[] { "exec", typeof(GameSession).Assembly.Location, testClass, test })
				start.ArgumentList.Add(arg);
			start.Environment[ChildVariable] = "1";
			var output = new StringBuilder();
			using (var child = Process.Start(start))
			{
				child.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
				child.ErrorDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
				child.BeginOutputReadLine();
				child.BeginErrorReadLine();
				if (!child.WaitForExit(600000))
					child.Kill(true);
				child.WaitForExit();
				if (child.ExitCode != 0)
				{
					// The failure first (its message may hold a screen dump), then the log that led to it.
					string text = output.ToString();
					// A child that was stopped has no failure: the log's tail shows where it stood.
					int failed = text.IndexOf("TEST FAILED:");
					if (failed < 0)
						failed = text.Length;
					throw new Xunit.Sdk.XunitException(text.Substring(failed, Math.Min(6000, text.Length - failed)) + "\n--- log ---\n" + Tail(text.Substring(0, failed), 80));
				}
			}
		}

		static string Tail(string text, int lines)
		{
			string[] all = text.Split('\n');
			return string.Join("\n", all, Math.Max(0, all.Length - lines), Math.Min(lines, all.Length));
		}

		/// <summary>
		/// The child process: runs one test (class and method named by the arguments); 0 when it passes.
		/// </summary>
		public static int Main(string[] args)
		{
			int result = 1;
			try
			{
				Type type = typeof(GameSession).Assembly.GetType(args[0]);
				type.GetMethod(args[1]).Invoke(Activator.CreateInstance(type), null);
				result = 0;
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("TEST FAILED: " + e.InnerException);
			}
			Console.Out.Flush();
			Environment.Exit(result);
			return result;
		}

		/// <summary>
		/// The exceptions the engine has logged since the start (its "Exception: " lines, with the stack), and
		/// those the game's main-thread queues caught and logged as errors (GHGlobal.Update, StagePropertie: "Error: main...").
		/// </summary>
		public readonly System.Collections.Generic.List<string> Exceptions = new System.Collections.Generic.List<string>();

		// The text of the LogTee in use, or null.
		internal static StringBuilder Tee;

		// Passes the console on, keeps the engine's exception lines and copies the text to the LogTee in use.
		// It stays the console's writer for the whole test, so every thread writes through the same lock.
		sealed class LogWatch : TextWriter
		{
			readonly TextWriter inner;
			readonly System.Collections.Generic.List<string> exceptions;
			public LogWatch(TextWriter inner, System.Collections.Generic.List<string> exceptions) { this.inner = inner; this.exceptions = exceptions; }
			public override Encoding Encoding { get { return inner.Encoding; } }
			public override void Write(char value)
			{
				StringBuilder tee = Tee;
				if (tee != null)
					lock (tee) tee.Append(value);
				inner.Write(value);
			}
			public override void WriteLine(string value)
			{
				if (value != null && (value.StartsWith("Exception: ") || value.StartsWith("Error: main")))
					lock (exceptions) exceptions.Add(value);
				StringBuilder tee = Tee;
				if (tee != null)
					lock (tee) tee.Append(value).Append(NewLine);
				inner.WriteLine(value);
			}
		}

		static GameSession Start(bool returning)
		{
			var game = new GameSession(FreePort());
			Console.SetOut(TextWriter.Synchronized(new LogWatch(Console.Out, game.Exceptions)));
			Environment.SetEnvironmentVariable("GAME_ASSETS_DIR", Path.Combine(game.repo, "assets"));
			game.StartServer(returning);
			// Another test's process may have had this id: its settings (a tutorial step, say) are not this test's.
			string settings = Path.Combine(Path.GetTempPath(), "game-tests-settings-" + Environment.ProcessId);
			if (Directory.Exists(settings))
				Directory.Delete(settings, true);
			Host.Program.Configure(Path.Combine(game.repo, "assets"), settings, "127.0.0.1:" + game.loginPort, !returning);
			Host.Program.RegisterScenes();
			Engine.LoadFirstScene("MenuTitle");
			return game;
		}

		/// <summary>
		/// Runs until the main menu is reached and its buttons are up, then closes the day's notices
		/// and the day's attendance window, as a player does (StagePropertie.CheckAttendEvent).
		/// </summary>
		public void ReachMainMenu()
		{
			Xunit.Assert.True(RunUntil(() => InMainMenu && MenuBtnUI.instance != null, 3000), "the main menu was not reached: " + MenuState + "\n" + Screen());
			const string popups = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";
			for (int frames = 0; frames < 1200 && (GHGlobal.instance.ingWaitNoticeUI || GHGlobal.instance.ingWaitAttendEventUI); frames += 30)
			{
				Wait(30);
				string screen = Screen();
				if (screen.Contains(popups + "NoticePopup/PopupIncludeText/bottom/BtnClose\n"))
					Click(popups + "NoticePopup/PopupIncludeText/bottom/BtnClose");
				else if (screen.Contains(popups + "NoticePopup/BtnClose\n"))
					Click(popups + "NoticePopup/BtnClose");
				else if (screen.Contains(popups + "AttendEvent/Days"))
					Click(popups + "AttendEvent/BtnConfirm");
			}
			Xunit.Assert.False(GHGlobal.instance.ingWaitNoticeUI || GHGlobal.instance.ingWaitAttendEventUI, "the notices or the attendance window stayed:\n" + Screen());
			Wait(30);	// the attendance reply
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
		/// The main menu is reached: the castle is ready, the login data is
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

		public static string MenuState
		{
			get
			{
				return string.Format("castle ready {0}, login data {1}, game socket ready {2}, menu buttons {3}",
					MenuMainCastle.instance != null && MenuMainCastle.instance.sceneReady, GHGlobal.instance != null && GHGlobal.instance.initLoginData,
					ServerMessage.instance != null && ServerMessage.instance.isGameServerSocketReady, MenuBtnUI.instance != null);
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

		/// <summary>
		/// The host's click on the object at path (or on go, by the path screen prints for it); false
		/// when it took no touch.
		/// </summary>
		public bool Touch(string path) { return Host.Program.Click(path); }

		public bool Touch(GameObject go) { return go != null && Touch(PathOf(go.transform)); }

		/// <summary>
		/// The host's press: a touch held on the object at path (or on go) till Release lets it go.
		/// </summary>
		public bool Press(string path) { return Host.Program.Click(path, true); }

		public bool Press(GameObject go) { return go != null && Press(PathOf(go.transform)); }

		public void Release() { Command("release"); }

		// A path the host takes: "Name#n" for the n-th child of a name.
		static string PathOf(Transform t)
		{
			if (t.parent == null)
				return t.name;
			int n = 1;
			for (int i = 0; t.parent.GetChild(i) != t; i++)
				if (t.parent.GetChild(i).name == t.name)
					n++;
			return PathOf(t.parent) + "/" + t.name + (n > 1 ? "#" + n : "");
		}

		public void Input(string path, string text) { Command("input " + path + " " + text); }

		/// <summary>
		/// One host command (click, press, release, input, key, dialog, wait, screen); a wait runs its frames.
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
