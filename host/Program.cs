// The start (stands in for what the Unity player does for the game, no more): registers the scene
// table (the engine scenes are not in the repository; each scene here holds only the root objects
// and components the game's code looks for in it), points the settings at this machine, loads the
// first scene and runs frames at the player's frame rate. It stands in for the screen and the touch
// device too: it reads commands from standard input, one a line, run between frames:
//   click <object path>         NGUI's OnPress/OnClick on that object (UICamera.SimulateClick); no
//                               touch reaches a disabled collider or what a modal window in front hides
//   press <object path>         a touch that goes down on that object and is held (OnPress(true))
//   release                     lets the held touch go (OnPress(false), then OnClick as NGUI gives it)
//   input <object path> <text>  types the text into the UIInput there and submits it; on a UISlider,
//                               the text is the value (0..1) a drag sets, e.g. "input .../Slider 0.5"
//   key Escape                  the key is down during the next frame (Input.GetKeyDown)
//   dialog <n>                  which button native dialogs answer with (EtceteraAndroid.DialogChoice)
//   wait <frames>               runs that many frames before the next command
//   screen                      prints the active objects with every visible label's text (and
//                               every slider's value)
//   pause, resume               the app goes to the background / comes back (OnApplicationPause)
//   quit                        quits (as the player does: OnApplicationQuit, then every object goes)
// In a path, "Name#n" is the n-th child of that name (the inactive template of a list is often the
// first): screen prints it so for the second and later of a name that take touches (hold a collider),
// e.g. ".../ItemListInventory/ItemBox#3".
// When standard input ends, the host quits once the frames asked for have run.
//
// Command line: Host [--new-player]
//   (default)     a returning player: the PlayerPrefs a player has saved after the first launch
//                 (agreed terms, language chosen, tutorial done) are preset where they are missing,
//                 so the title goes straight to login.
//   --new-player  a first launch: the settings folder starts empty (language choice, opening story,
//                 nickname; the server must hold no account: GAME_NEW_PLAYER=1).
// Environment: GAME_SETTINGS_DIR (PlayerPrefs and the app's files; default <repo>/.settings),
//   GAME_ASSETS_DIR (default <repo>/assets), GAME_LOGIN_SERVER ("host:port" of the login server;
//   default 127.0.0.1:10100).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		static Assembly game;
		static readonly HashSet<string> reportedMissing = new HashSet<string>();

		public static int Main(string[] args)
		{
			string repo = FindRepository();
			Configure(Environment.GetEnvironmentVariable("GAME_ASSETS_DIR") ?? Path.Combine(repo, "assets"),
				Environment.GetEnvironmentVariable("GAME_SETTINGS_DIR") ?? Path.Combine(repo, ".settings"),
				Environment.GetEnvironmentVariable("GAME_LOGIN_SERVER") ?? "127.0.0.1:10100",
				Array.IndexOf(args, "--new-player") >= 0);
			RegisterScenes();
			Engine.LoadFirstScene("MenuTitle");
			Run();
			// Threads the game left running (sockets) do not keep the process alive.
			Environment.Exit(0);
			return 0;
		}

		// Points the settings at this machine and loads the assemblies; a new player starts with an
		// empty settings folder, a returning one with the PlayerPrefs saved after the first launch.
		public static void Configure(string assets, string settings, string loginServer, bool newPlayer)
		{
			Engine.AssetsPath = assets;
			Engine.SettingsPath = settings;
			if (newPlayer && Directory.Exists(settings))
				Directory.Delete(settings, true);
			Directory.CreateDirectory(Engine.SettingsPath);
			HspNative.LoginServer = loginServer;
			// The Java side of the Android plug-ins: the HSP SDK's classes.
			AndroidJavaObject.StandIn = HspNative.CallStatic;
			Console.WriteLine("host: assets {0}, settings {1}, login server {2}", Engine.AssetsPath, Engine.SettingsPath, HspNative.LoginServer);

			// The game's and the plug-ins' assemblies are loaded before anything looks their components
			// up by name (the prefab stand-in searches the loaded assemblies only).
			game = Assembly.Load("Game");
			typeof(UICamera).Assembly.GetTypes();

			if (!newPlayer)
				PresetReturningPlayer();
		}

		// The first parent of the program's folder (or of the working folder) that holds Game.slnx.
		static string FindRepository()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.slnx")))
						return d.FullName;
			return Directory.GetCurrentDirectory();
		}

		// What a player who has been through the first launch has saved; what is saved already stays.
		static void PresetReturningPlayer()
		{
			if (!PlayerPrefs.HasKey("HspAgreeTerms"))
				PlayerPrefs.SetInt("HspAgreeTerms", 1);
			if (!PlayerPrefs.HasKey("GHLanguageSelected"))
				PlayerPrefs.SetInt("GHLanguageSelected", 1);
			if (!PlayerPrefs.HasKey("Language"))
				PlayerPrefs.SetString("Language", "English");
			if (!PlayerPrefs.HasKey("HspFirstLogin"))
				PlayerPrefs.SetInt("HspFirstLogin", 1);
			if (!PlayerPrefs.HasKey("HSP_LastLoginType"))
				PlayerPrefs.SetString("HSP_LastLoginType", "HSPGUEST");
			if (!PlayerPrefs.HasKey("TutorialProgress" + SystemInfo.deviceUniqueIdentifier))
				PlayerPrefs.SetInt("TutorialProgress" + SystemInfo.deviceUniqueIdentifier, 5800);
			PlayerPrefs.Save();
		}

		// ---- the scene table ----

		public static void RegisterScenes()
		{
			// Build index 0: the title (GHGlobal.ReStartGuardianHunter loads level 0).
			Engine.RegisterScene("MenuTitle", () =>
			{
				Stage("Title");
				Node(null, "TitleScene", "TitleScene");
				MainCamera();
				// NGUI's Localization (kept across scenes): the title reads Localization.instance right
				// after the language choice, before any bundle is in.
				Node(null, "Localization", "Localization");

				// The terms/title UI: GHLanguageSelection, SelectLoginType, AgreeUI and OpeningStory hang
				// under its MiddleAnchor; BundleManager shows its progress in AlertText(Shadow).
				GameObject anchor = At("TermsUIPrefab/Camera/Panel/MiddleAnchor");
				Add(At("TermsUIPrefab/Camera"), "Camera", "UICamera");
				Node(anchor.transform, "AlertText", "UnityEngine.UI.Text").SetActive(false);
				Node(anchor.transform, "AlertTextShadow", "UnityEngine.UI.Text").SetActive(false);
				// The tips shown behind the first-launch opening story (OpeningStory ends with
				// TipImageWindow.instance.Init); a tap shows the next tip once Init enables its collider.
				GameObject tips = Node(anchor.transform, "TipImageWindow", "TipImageWindow", "BoxCollider");
				((Collider)tips.GetComponent(typeof(BoxCollider))).enabled = false;
				Node(tips.transform, "Bg", "UITexture");
				Node(tips.transform, "Texture", "UITexture");
				Node(tips.transform, "TipText", "UnityEngine.UI.Text");
				Node(tips.transform, "TipText2", "UnityEngine.UI.Text");
				Node(tips.transform, "TipText2Title", "UnityEngine.UI.Text");

				// GlobalProgressBar: its Camera is an ancestor below the root (TG.FindParent), its parts
				// are under UI.
				GameObject cam = At("GlobalProgressBar/Camera");
				Add(cam, "Camera", "UICamera");
				GameObject bar = Node(At("GlobalProgressBar/Camera/Panel").transform, "ProgressBar", "GlobalProgressBar");
				GameObject ui = Node(bar.transform, "UI");
				GameObject loadingBar = Node(ui.transform, "LoadingBar");
				Node(loadingBar.transform, "ProgressForeground", "UISprite");
				Node(loadingBar.transform, "ProgressForegroundSub", "UISprite");
				Node(ui.transform, "TextFileName", "UILabel");
			});

			// Every scene switch passes through it (SceneLoader.LoadSceneByNameCo).
			Engine.RegisterScene("BundleUnloadScene", () => Stage("UnLoadScene"));

			// The castle (StageKind.MenuMain, FindMatchUser, GiveUpStageAndMoveMain).
			Engine.RegisterScene("MenuMain01", () =>
			{
				Stage("Menu");
				GameObject main = MainCamera();
				Node(main.transform, "CameraCharacter", "Camera");
				GameObject castle = Node(null, "MenuMain");
				Node(castle.transform, "Camera", "Camera");
				Node(castle.transform, "MenuMainCastle", "MenuMainCastle");
				// The story dialogues' root: TalkProcess (TalkProcessAttribute "TalkProcess/") hangs under it;
				// the options' story reset and account delete clear its progress.
				Node(null, "TalkProcess");
				GameObject points = Node(null, "MenuSpawnPoints");
				foreach (string kind in new[] { "Player1", "Player2", "Player3" })
				{
					GameObject point = Node(points.transform, kind, "MenuSpawnPoint");
					GameObject level = Node(point.transform, "Level", "UILabel");
					Set(point, "MenuSpawnPoint", "spawnerType", kind);
					Set(point, "MenuSpawnPoint", "levelLabel", level.GetComponent(TypeOf("UILabel")));
				}
			});

			// The map select (StageKind.SelectStage), the arena/guild war/crusade field, the boss raid
			// and the infinite war; their UI comes from bundles (StagePropertie.Start).
			Engine.RegisterScene("MenuAttackMonster", () =>
			{
				Stage("AttackMonster");
				MainCamera();
				// The map (MenuAttackMonster): stage buttons and map camera, from assets/MenuAttackMonster.json.
				UnityEngine.Object.Instantiate(Resources.Load("MenuAttackMonster")).name = "MenuAttackMonster";
			});
			// Each battle scene has the StartPoint where the hero and the guardians come in (GHStage.GetStartPoint).
			// The arena, crusade and guild war field holds its MatchModeManager, the infinite war its
			// InfiniteWarManager (the boss raid's comes from a bundle: StagePropertie.Start).
			Engine.RegisterScene("DefenceField01", () => { Stage("MonsterArena"); Add(MainCamera(), "GHCameraMove"); Node(null, "StartPoint"); Node(null, "MatchModeManager", "MatchModeManager"); SpawnPoints("GuardianSpawnPoint"); SpawnPoints("EnemyGuardianSpawnPoint"); });
			Engine.RegisterScene("BossRaid01", () => { Stage("BossRaid"); GameObject rig = MainCamera(); Add(rig, "GHCameraMove"); Node(Node(rig.transform, "mainCamera", "Camera").transform, "EffectCamera", "Camera"); Node(null, "StartPoint"); });
			Engine.RegisterScene("InfiniteWar", () => { Stage("InfiniteWar"); Add(MainCamera(), "GHCameraMove"); Node(null, "StartPoint"); Node(null, "InfiniteWarManager", "InfiniteWarManager"); });

			// Stage maps: GlobalData.dungeonAttributes[].LoadName of assets/GlobalData.json, with the
			// dungeon's cid as stageID (SceneLoader.LoadScene(int roomCid)).
			Engine.RegisterScene("Stage01", () => { Stage("Stage", 1001); MainCamera(); Node(null, "StartPoint"); });
			Engine.RegisterScene("Stage02", () => { Stage("Stage", 1002); MainCamera(); Node(null, "StartPoint"); });
		}

		// The field's five spawn points of the kind, by guardianIndex (registered in their Awake, so the
		// index is set before they become active).
		static void SpawnPoints(string kind)
		{
			for (int i = 0; i < 5; i++)
			{
				var go = new GameObject(kind + i);
				go.SetActive(false);
				Add(go, kind);
				Set(go, kind, "guardianIndex", i);
				go.SetActive(true);
			}
		}

		static void Stage(string gameMode, int stageID = 0)
		{
			GameObject go = Node(null, "StagePropertie", "StagePropertie");
			Set(go, "StagePropertie", "gameMode", gameMode);
			if (stageID != 0)
				Set(go, "StagePropertie", "stageID", stageID);
		}

		// The scene's camera (Camera.main) with the one AudioListener.
		static GameObject MainCamera()
		{
			GameObject go = Node(null, "Main Camera", "Camera", "AudioListener");
			go.tag = "MainCamera";
			return go;
		}

		// A new scene object under parent (a root when null) carrying the named components.
		static GameObject Node(Transform parent, string name, params string[] components)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent;
			Add(go, components);
			return go;
		}

		static void Add(GameObject go, params string[] components)
		{
			foreach (string name in components)
			{
				Type t = TypeOf(name);
				if (t != null && go.GetComponent(t) == null)
					go.AddComponent(t);
			}
		}

		// The object at the path from a root, made (with blank objects) where it is not there yet.
		static GameObject At(string path)
		{
			Transform t = null;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				if (t == null)
				{
					foreach (GameObject root in Engine.GetRootObjects())
						if (root.name == part)
							next = root.transform;
				}
				else
					next = t.Find(part);
				t = next ?? Node(t, part).transform;
			}
			return t.gameObject;
		}

		// A component type by name: the game's own first, then the engine's and the plug-ins'. A
		// game class that is not in the build yet is reported once and left out.
		static Type TypeOf(string name)
		{
			Type t = game.GetType(name) ?? typeof(GameObject).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name)
				?? typeof(UICamera).Assembly.GetType(name);
			if (t == null && reportedMissing.Add(name))
				Console.WriteLine("host: component type {0} is not in the build; the scene goes without it", name);
			return t;
		}

		static void Set(GameObject go, string component, string field, object value)
		{
			Type t = TypeOf(component);
			Component c = t == null ? null : go.GetComponent(t);
			if (c == null)
				return;
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null)
			{
				Console.WriteLine("host: {0} has no field {1}", component, field);
				return;
			}
			if (f.FieldType.IsEnum && value is string)
				value = Enum.Parse(f.FieldType, (string)value);
			f.SetValue(c, value);
		}

		// ---- the frame loop and the input stand-in ----

		static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		static volatile bool inputEnded;

		static void Run()
		{
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
					commands.Enqueue(line);
				inputEnded = true;
			});
			reader.IsBackground = true;
			reader.Start();

			int waitFrames = 0;
			bool quit = false;
			while (!quit && !Engine.QuitRequested)
			{
				string command;
				while (waitFrames == 0 && !quit && commands.TryDequeue(out command))
				{
					try
					{
						quit = Execute(command.Trim(), ref waitFrames);
					}
					catch (Exception e)
					{
						Console.WriteLine("host: the command failed: " + e);
					}
				}
				if (quit || (waitFrames == 0 && inputEnded && commands.IsEmpty))
					break;

				Frame();
				if (waitFrames > 0)
					waitFrames--;
			}
			Quit();
		}

		// Frames are paced at the player's rate, so the servers' answers come in game time as on a device.
		static System.Diagnostics.Stopwatch clock;
		static double nextFrame;

		// Runs one frame, then waits for its time.
		public static void Frame()
		{
			if (clock == null)
				clock = System.Diagnostics.Stopwatch.StartNew();
			Engine.RunFrame();
			nextFrame += Engine.FrameDelta;
			double ahead = nextFrame - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}

		// Runs one command; true to quit. A wait sets the frames to run before the next command.
		public static bool Execute(string line, ref int waitFrames)
		{
			if (line.Length == 0 || line.StartsWith("#"))
				return false;
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			Console.WriteLine("host> " + line);
			switch (verb)
			{
				case "click":
				case "press":
					Click(rest, verb == "press");
					break;
				case "release":
					if (!UICamera.SimulateRelease())
						Console.WriteLine("host: no touch is held");
					break;
				case "input":
				{
					// The object path is the longest start of the line that names an object; the text follows it.
					GameObject go = FindObject(rest);
					string text = "";
					for (int i = rest.LastIndexOf(' '); i > 0 && go == null; i = rest.LastIndexOf(' ', i - 1))
					{
						go = FindObject(rest.Substring(0, i));
						text = rest.Substring(i + 1);
					}
					if (go == null)
						Console.WriteLine("host: no object in " + rest);
					else if (WindowInFront(go) != null || !UICamera.SimulateInput(go, text))
						Console.WriteLine("host: {0} takes no input now", go.name);
					break;
				}
				case "key":
				{
					KeyCode key;
					if (Enum.TryParse(rest, out key))
						Input.PressKey(key);
					else
						Console.WriteLine("host: no key " + rest);
					break;
				}
				case "dialog":
				{
					int choice;
					if (int.TryParse(rest, out choice))
						EtceteraAndroid.DialogChoice = choice;
					break;
				}
				case "wait":
				{
					int n;
					if (int.TryParse(rest, out n) && n > 0)
						waitFrames = n;
					break;
				}
				case "screen":
					PrintScreen();
					break;
				case "pause":
				case "resume":
					foreach (GameObject root in Engine.GetRootObjects())
						Send(root.transform, "OnApplicationPause", verb == "pause");
					break;
				case "quit":
					return true;
				default:
					Console.WriteLine("host: commands are click, press, release, input, key, dialog, wait, screen, pause, resume, quit");
					break;
			}
			return false;
		}

		// The click command (press: a touch held there): a touch on the object at path; false when it takes none.
		public static bool Click(string path, bool hold = false)
		{
			GameObject go = FindObject(path);
			GameObject window = go == null ? null : WindowInFront(go);
			if (go == null)
				Console.WriteLine("host: no object " + path);
			else if (window != null)
				Console.WriteLine("host: {0} is behind the window {1}", path, window.name);
			else if (hold ? UICamera.SimulatePress(go) : UICamera.SimulateClick(go))
				return true;
			else
				Console.WriteLine("host: {0} does not take touches now", path);
			return false;
		}

		// The modal window up in front that does not hold the object (null when none): the game's
		// ConfirmUI windows cover the screen with a collider of their own, so NGUI's raycast hits them.
		// One whose close is queued (Modalable.Close, hidden at the next frame) is going already.
		static GameObject WindowInFront(GameObject go)
		{
			GameObject front = null;
			foreach (Modalable window in UnityEngine.Object.FindObjectsOfType<Modalable>())
			{
				if (GHGlobal.instance != null && GHGlobal.instance.mainThreadExcuteFn.Exists(fn => fn.Target == window))
					continue;
				for (Transform t = go.transform; t != null; t = t.parent)
					if (t == window.transform)
						return null;
				front = window.gameObject;
			}
			return front;
		}

		// An object by its path from a root ("Root/Child/...", "Name#n" the n-th child of that name);
		// an active one first.
		static GameObject FindObject(string path)
		{
			path = path.Trim('/');
			int slash = path.IndexOf('/');
			string rootName = slash < 0 ? path : path.Substring(0, slash);
			GameObject found = null;
			foreach (GameObject root in Engine.GetRootObjects())
			{
				if (root.name != rootName)
					continue;
				Transform t = root.transform;
				if (slash >= 0)
					foreach (string part in path.Substring(slash + 1).Split('/'))
						if (t != null)
							t = Child(t, part);
				if (t != null && (found == null || (!found.activeInHierarchy && t.gameObject.activeInHierarchy)))
					found = t.gameObject;
			}
			return found;
		}

		// The child named part ("Name#n": the n-th child of that name).
		static Transform Child(Transform parent, string part)
		{
			Transform named = parent.Find(part);
			int hash = part.LastIndexOf('#'), n;
			if (named != null || hash < 0 || !int.TryParse(part.Substring(hash + 1), out n))
				return named;
			string name = part.Substring(0, hash);
			for (int i = 0; i < parent.childCount; i++)
				if (parent.GetChild(i).name == name && --n == 0)
					return parent.GetChild(i);
			return null;
		}

		static void PrintScreen()
		{
			Console.WriteLine("host: --- screen (scene {0}) ---", Application.loadedLevelName);
			Console.Write(Screen());
			Console.WriteLine("host: --- end of screen ---");
		}

		// The active objects, one a line by path, with the text of each visible label (a slider's value).
		public static string Screen()
		{
			var screen = new System.Text.StringBuilder();
			foreach (GameObject root in Engine.GetRootObjects())
				if (root.activeSelf)
					Print(screen, root.transform, root.name);
			return screen.ToString();
		}

		static void Print(System.Text.StringBuilder screen, Transform t, string path)
		{
			var texts = new List<string>();
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.enabled)
				texts.Add(label.text);
			TextMesh mesh = t.GetComponent<TextMesh>();
			if (mesh != null)
				texts.Add(mesh.text);
			UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
			if (text != null && text.enabled)
				texts.Add(text.text);
			GUIText guiText = t.GetComponent<GUIText>();
			if (guiText != null && guiText.enabled)
				texts.Add(guiText.text);
			UISlider slider = t.GetComponent<UISlider>();
			if (slider != null)
				texts.Add(slider.sliderValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			string line = path;
			foreach (string s in texts)
				if (!string.IsNullOrEmpty(s))
					line += "  \"" + s.Replace("\n", "\\n") + "\"";
			screen.AppendLine(line);
			for (int i = 0; i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				int n = 1;
				for (int j = 0; j < i; j++)
					if (t.GetChild(j).name == child.name)
						n++;
				if (child.gameObject.activeSelf)
					Print(screen, child, path + "/" + child.name + (n > 1 && child.GetComponentsInChildren<Collider>(true).Length > 0 ? "#" + n : ""));
			}
		}

		// What the player does on quit: OnApplicationQuit to every object, then every object goes.
		public static void Quit()
		{
			foreach (GameObject root in Engine.GetRootObjects())
				Send(root.transform, "OnApplicationQuit");
			foreach (GameObject root in Engine.GetRootObjects())
				UnityEngine.Object.DestroyImmediate(root);
			PlayerPrefs.Save();
			Console.WriteLine("host: quit");
		}

		static void Send(Transform t, string message, object value = null)
		{
			if (value == null)
				t.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			else
				t.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			for (int i = 0; i < t.childCount; i++)
				Send(t.GetChild(i), message, value);
		}
	}
}
