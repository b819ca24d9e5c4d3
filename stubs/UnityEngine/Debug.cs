// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to the console; drawing and
// breaking do nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static void Write(string prefix, object message)
		{
			Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }

		public static void Log(object message, Object context) { Write("", message); }

		public static void LogWarning(object message) { Write("Warning: ", message); }

		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }

		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogError(object message, Object context) { Write("Error: ", message); }

		internal static void LogException(Exception exception) { Write("Exception: ", exception); }

		/// <summary>
		/// Does nothing here, while Unity's Debug.Break pauses the editor.
		/// </summary>
		public static void Break() { }

		public static void DebugBreak() { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

	}
}
