// Stand-in for the Unity engine (UnityEngine.Screen, Resolution, SleepTimeout, SystemInfo, Handheld,
// FullScreenMovieControlMode, FullScreenMovieScalingMode): a fixed 1280x720 screen on a plain device; movies do not play.
using System;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		/// <summary>Size of the game's window in pixels; SetResolution changes it.</summary>
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>The display's own mode.</summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720 }; } }

		/// <summary>The modes the display offers, smallest first.</summary>
		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 4.4.4 / API-19"; } }
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return Environment.MachineName; } }

		/// <summary>Stable for this machine: a hash of its name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
	}

	public enum FullScreenMovieScalingMode
	{
		Fill = 3,
	}

	public static class Handheld
	{
		/// <summary>No video: the movie ends at once.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return false;
		}
	}
}
