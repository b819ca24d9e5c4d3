// Stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform, ThreadPriority): an
// Android player whose scenes are the table the host registers with Engine, and whose data folders
// lie under Engine.SettingsPath; a URL opened is printed ("[open url]").
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum ThreadPriority
	{
		BelowNormal = 1,
		High = 4,
	}

	public sealed class Application
	{
		internal static int loadedLevelValue = -1;

		public static string loadedLevelName { get { return Engine.SceneName(loadedLevelValue) ?? ""; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isPlaying { get { return true; } }

		public static bool isEditor { get { return false; } }

		public static int targetFrameRate { get; set; } = -1;

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static string persistentDataPath { get { return Folder("files"); } }

		public static string dataPath { get { return Folder("data"); } }

		public static string streamingAssetsPath { get { return Folder("data/StreamingAssets"); } }

		static string Folder(string sub)
		{
			string path = Path.Combine(Engine.SettingsPath, sub);
			Directory.CreateDirectory(path);
			return path;
		}

		// The scene changes at the end of the current frame.
		public static void LoadLevel(string name) { Engine.RequestScene(Engine.SceneIndex(name), name); }

		public static void LoadLevel(int index) { Engine.RequestScene(index, index.ToString()); }

		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestScene(Engine.SceneIndex(levelName), levelName); }

		// Adds the scene's objects to the open scene.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestScene(Engine.SceneIndex(levelName), levelName, true); }

		public static void CaptureScreenshot(string filename) { }

		public static void OpenURL(string url) { Debug.Log("[open url] " + url); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}
	}
}
