using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The rules of a first launch: the language picked by default from the device's country, the
	// nickname checks before ACCOUNT_CREATE, and the step a start tutorial resumes from (kept per
	// device in PlayerPrefs).
	public class NewPlayerTests : IDisposable
	{
		readonly GameObject holder;
		readonly GHGlobal global;
		readonly GameObject server;
		// What a running game (GameSession) holds, put back after each test.
		readonly string settingsPath = Engine.SettingsPath, assetsPath = Engine.AssetsPath;
		readonly GHGlobal runningGlobal = GHGlobal.instance;
		readonly ServerMessage runningServer = ServerMessage.instance;
		readonly GlobalData runningTables = GlobalData.instance;
		// PlayerPrefs are one store per process: the keys these tests write, as they were.
		readonly Dictionary<string, object> savedPrefs = new Dictionary<string, object>();
		static readonly string[] intKeys = { "HspAgreeTerms", "GHLanguageSelected", TutorialProcess.GetTutorialKey(), Keys.DisableReviewAnswer };

		public NewPlayerTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			// An inactive holder: GHGlobal's Awake (SDK prefabs, device ids) does not run.
			holder = new GameObject("GHGlobal");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.userInfo = new Client.UserInfo();
			GHGlobal.instance = global;
			foreach (string key in intKeys)
				savedPrefs[key] = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : null;
			savedPrefs["Language"] = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : null;
			// An inactive ServerMessage: the native popups count themselves through it.
			server = new GameObject("ServerMessage");
			server.SetActive(false);
			ServerMessage.instance = server.AddComponent<ServerMessage>();
			// Its overlays, which a native popup's answer hides (ServerMessage.ShowGlobalUI).
			SetField(ServerMessage.instance, "ServerConnectWaitIcon", Child(Child(server, "ServerConnectWaitIcon"), "sprite").AddComponent<UIFilledSprite>());
			SetField(ServerMessage.instance, "endGameWindow", Child(server, "EndGameWindow"));
			SetField(ServerMessage.instance, "reConnectBtn", Child(server, "ReConnectBtn"));
		}

		static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		public void Dispose()
		{
			GHGlobal.instance = runningGlobal;
			ServerMessage.instance = runningServer;
			UnityEngine.Object.DestroyImmediate(server);
			GHGlobal.BadWord_Regex = null;
			GlobalData.instance = runningTables;
			foreach (KeyValuePair<string, object> saved in savedPrefs)
			{
				if (saved.Value == null)
					PlayerPrefs.DeleteKey(saved.Key);
				else if (saved.Value is int)
					PlayerPrefs.SetInt(saved.Key, (int)saved.Value);
				else
					PlayerPrefs.SetString(saved.Key, (string)saved.Value);
			}
			Engine.SettingsPath = settingsPath;
			Engine.AssetsPath = assetsPath;
			if (TitleScene.instance)
				UnityEngine.Object.DestroyImmediate(TitleScene.instance.gameObject);
			UnityEngine.Object.DestroyImmediate(holder);
		}

		// The first run checks the device country's language; countries without their own language
		// (and an unknown "ZZ") get English.
		[Theory]
		[InlineData("KR", "Korean")]
		[InlineData("CN", "ChineseS")]
		[InlineData("JP", "Japanese")]
		[InlineData("HK", "ChineseT")]
		[InlineData("LA", "Thai")]
		[InlineData("ZZ", "English")]
		[InlineData("FR", "English")]
		public void LanguageSelection_DefaultsToTheCountrysLanguage(string country, string language)
		{
			new GameObject("TitleScene").AddComponent<TitleScene>();
			GHGlobal.contryCode = country;
			GHGlobal.contryCodeInitComplete = true;
			GameObject window = new GameObject("GHLanguageSelection");
			window.SetActive(false);
			UICheckbox expected = null;
			foreach (string name in new[] { "Korean", "English", "Japanese", "ChineseS", "ChineseT", "Thai" })
			{
				GameObject selection = new GameObject("Selection" + name);
				selection.transform.parent = window.transform;
				GameObject box = new GameObject("Checkbox");
				box.transform.parent = selection.transform;
				UICheckbox checkbox = box.AddComponent<UICheckbox>();
				if (name == language)
					expected = checkbox;
			}
			GHLanguageSelection selectionWindow = window.AddComponent<GHLanguageSelection>();

			selectionWindow.Init();

			Assert.Equal(language, PlayerPrefs.GetString("Language"));
			foreach (UICheckbox checkbox in window.GetComponentsInChildren<UICheckbox>(true))
				Assert.Equal(checkbox == expected, checkbox.startsChecked);
			Assert.False(selectionWindow.isSelectedLanguage);
			UnityEngine.Object.DestroyImmediate(window);
		}

		// A returning player with a name resumes the start tutorial at the first step of the part
		// they were in; without a name it starts at 600 (the greeting before the nickname window);
		// from 3600 on it is over (5800).
		[Theory]
		[InlineData("Hunter", 900, 900)]
		[InlineData("Hunter", 2299, 900)]
		[InlineData("Hunter", 2300, 2400)]
		[InlineData("Hunter", 2700, 2400)]
		[InlineData("Hunter", 2701, 3000)]
		[InlineData("Hunter", 3400, 3000)]
		[InlineData("Hunter", 3401, 3500)]
		[InlineData("Hunter", 3600, 5800)]
		[InlineData("", 2300, 600)]
		[InlineData(null, 0, 600)]
		public void GetContinueStep_ResumesAtThePartsFirstStep(string nickName, int saved, int resume)
		{
			global.userInfo.nickName = nickName;
			TutorialProcess.SetTutorialProgressStep(saved);
			GameObject go = new GameObject("TutorialProcess");
			go.SetActive(false);
			TutorialProcess tutorial = go.AddComponent<TutorialProcess>();

			Assert.Equal(resume, tutorial.GetContinueStep());
			Assert.Equal(TutorialProcess.TutorialKind.StartTutorial, tutorial.tutorialKind);
			UnityEngine.Object.DestroyImmediate(go);
		}

		// The progress key holds the device id, so another device starts the tutorial again.
		[Fact]
		public void TutorialProgress_IsKeptPerDevice()
		{
			TutorialProcess.SetTutorialProgressStep(2400);

			Assert.Equal("TutorialProgress" + SystemInfo.deviceUniqueIdentifier, TutorialProcess.GetTutorialKey());
			Assert.Equal(2400, PlayerPrefs.GetInt("TutorialProgress" + SystemInfo.deviceUniqueIdentifier));
			Assert.Equal(0, PlayerPrefs.GetInt("TutorialProgress" + "another-device"));
		}

		// Names of 2..8 letters/digits without a listed word are sent; anything else is refused
		// with a popup before any request (the confirm button stays usable).
		[Theory]
		[InlineData("", "NickNameINputWindow_닉네임길이")]
		[InlineData("a", "NickNameINputWindow_닉네임길이")]
		[InlineData("abcdefghi", "NickNameINputWindow_닉네임길이")]
		[InlineData("ab cd", "이름_특수문자체크")]
		[InlineData("Hun_ter", "이름_특수문자체크")]
		[InlineData("xADMINx", "이름_금칙어체크")]
		[InlineData("shit", "이름_금칙어체크")]
		public void NickName_EmptyMalformedOrForbiddenIsRefused(string name, string refusal)
		{
			GlobalData tables = NewGlobalData("admin", "shit");
			NickNameInputWindow window = NewNickNameWindow();
			window.Init(NickNameInputWindow.NicknameInputType.InitUserNickName);
			window.newNickNameLabel.text = name;
			Invoke(window, "SetNickName", name);

			// The popup goes the native way (a running game's menu popup is put aside meanwhile).
			ConfirmUI menuPopup;
			if (ConfirmUI.confirmUIMap.TryGetValue(ConfirmUI.ConfirmTypes.onlyConfirm, out menuPopup))
				ConfirmUI.confirmUIMap.Remove(ConfirmUI.ConfirmTypes.onlyConfirm);
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				Invoke(window, "MessageConfirm");
			}
			finally
			{
				Console.SetOut(console);
				if (menuPopup != null)
					ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.onlyConfirm] = menuPopup;
			}

			Assert.Contains("[native alert]", output.ToString());
			Assert.Contains(GetLoc.Get(refusal), output.ToString());
			Assert.True(window.transform.Find("BtnConfirm").GetComponent<Collider>().enabled);
			UnityEngine.Object.DestroyImmediate(window.gameObject);
			UnityEngine.Object.DestroyImmediate(tables.gameObject);
		}

		// The filter is one case-blind pattern of GlobalData.badWords; a clean name passes.
		[Theory]
		[InlineData("Hunter7", false)]
		[InlineData("badmin", true)]
		[InlineData("AdMiN", true)]
		public void IsIncludeBadWord_MatchesListedWordsAnywhereIgnoringCase(string name, bool bad)
		{
			GlobalData tables = NewGlobalData("admin", "shit");

			Assert.Equal(bad, GHGlobal.IsIncludeBadWord(name));
			UnityEngine.Object.DestroyImmediate(tables.gameObject);
		}

		// A first launch records the terms as agreed before it waits for the download and the
		// opening story, so a run cut off there does not show them again (outside Korean the terms
		// view is not shown).
		[Fact]
		public void FirstLaunch_SavesHspAgreeTermsBeforeTheDownloadWait()
		{
			PlayerPrefs.DeleteKey("HspAgreeTerms");
			PlayerPrefs.SetInt("GHLanguageSelected", 1);
			GameObject anchor = new GameObject("TermsUIPrefab");
			foreach (string name in "Camera/Panel/MiddleAnchor".Split('/'))
				anchor = Child(anchor, name);
			GameObject localization = new GameObject("Localization");
			localization.AddComponent<Localization>().currentLanguage = "English";
			TitleScene.isFirstStart = true;
			TitleScene title = new GameObject("TitleScene").AddComponent<TitleScene>();
			var start = (System.Collections.IEnumerator)typeof(TitleScene).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(title, null);

			Assert.True(start.MoveNext());
			Assert.Equal(1, PlayerPrefs.GetInt("HspAgreeTerms"));
			Assert.True(start.MoveNext(), "the first launch did not wait for the download");
			Assert.False(title.GetIsReadyTitleScene());
			UnityEngine.Object.DestroyImmediate(anchor.transform.root.gameObject);
			UnityEngine.Object.DestroyImmediate(localization);
		}

		// Each language the choice offers besides English has a text asset (assets/<language>.txt,
		// as Localization loads it) that holds every key of English.txt.
		[Fact]
		public void LanguageTexts_HoldEveryKeyOfTheEnglishOne()
		{
			foreach (AssemblyMetadataAttribute meta in typeof(NewPlayerTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
				if (meta.Key == "Repository")
					Engine.AssetsPath = Path.Combine(meta.Value, "assets");
			Localization localization = new GameObject("Localization").AddComponent<Localization>();
			foreach (string language in new[] { "Korean", "Japanese", "ChineseS", "ChineseT", "Thai" })
			{
				localization.ChangeLanguageNoCoroutine(language);
				Assert.True(localization.IsInitDictionary(), "no text asset for " + language);
				foreach (string line in File.ReadAllLines(Path.Combine(Engine.AssetsPath, "English.txt")))
				{
					int eq = line.IndexOf(" = ") < 0 ? line.IndexOf('=') : line.IndexOf(" = ");
					if (!line.StartsWith("//") && eq > 0)
						Assert.True(localization.ContainsKey(line.Substring(0, eq).Trim().Replace("\\n", "\n")), language + " has no " + line);
				}
			}
			UnityEngine.Object.DestroyImmediate(localization.gameObject);
		}

		// A rise of the top level from a multiple of 5 above 9 asks for a review
		// (shown at the next non-stage scene); other rises, or an answered prompt, do not.
		[Theory]
		[InlineData(10, 11, false, true)]
		[InlineData(15, 20, false, true)]
		[InlineData(12, 15, false, false)]
		[InlineData(5, 6, false, false)]
		[InlineData(10, 10, false, false)]
		[InlineData(10, 11, true, false)]
		public void MaxLevel_RiseFromAMultipleOf5AsksForAReview(int from, int to, bool answered, bool asks)
		{
			global.DisableReviewAnswer = answered;
			global.userInfo.MaxLevel = from;
			global.activeReviewUI = false;

			global.userInfo.MaxLevel = to;

			Assert.Equal(asks, global.activeReviewUI);
			Assert.Equal(to, global.userInfo.MaxLevel);
		}

		// Back closes the newest window still open, passing over those already
		// closed; with none open it reports false (the menu then asks whether to quit).
		[Fact]
		public void UICloserStack_ClosesTheNewestOpenWindow()
		{
			GHGlobal.UICloserStack stack = new GHGlobal.UICloserStack();
			GameObject first = new GameObject("First"), second = new GameObject("Second");
			foreach (GameObject window in new[] { first, second })
				stack.Push(new GHGlobal.UICloser(window.GetInstanceID()) { tr = window.transform });
			second.SetActive(false);

			Assert.True(stack.Pop());
			Assert.False(first.activeSelf);
			Assert.False(stack.Pop());
			UnityEngine.Object.DestroyImmediate(first);
			UnityEngine.Object.DestroyImmediate(second);
		}

		static GlobalData NewGlobalData(params string[] badWords)
		{
			GameObject go = new GameObject("GlobalData");
			go.SetActive(false);
			GlobalData tables = go.AddComponent<GlobalData>();
			tables.badWords = badWords;
			GlobalData.instance = tables;
			GHGlobal.BadWord_Regex = null;
			return tables;
		}

		// The window's parts that Init and MessageConfirm look up (as assets/NickNameInputWindow.json).
		static NickNameInputWindow NewNickNameWindow()
		{
			GameObject root = new GameObject("NickNameInputWindow");
			root.SetActive(false);
			Child(root, "TitleText").AddComponent<TextMesh>();
			Child(root, "GuideText").AddComponent<TextMesh>();
			GameObject input = Child(root, "Input");
			input.AddComponent<BoxCollider>();
			UILabel label = Child(input, "Label").AddComponent<UILabel>();
			GameObject confirm = Child(root, "BtnConfirm");
			confirm.AddComponent<BoxCollider>();
			Child(confirm, "Background").AddComponent<UISprite>();
			Child(confirm, "Icon").AddComponent<UISprite>();
			GameObject text = Child(confirm, "Text");
			text.AddComponent<TextMesh>();
			text.AddComponent<MeshRenderer>();
			Child(root, "BtnClose");
			NickNameInputWindow window = root.AddComponent<NickNameInputWindow>();
			window.newNickNameLabel = label;
			return window;
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		static void Invoke(object target, string method, params object[] args)
		{
			try
			{
				target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

}
