// Stand-in for the Unity engine (UnityEngine.Caching): the asset-bundle cache; a bundle version is
// cached once WWW.LoadFromCacheOrDownload has given it.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Caching
	{
		static readonly HashSet<string> cached = new HashSet<string>();

		public static bool ready { get { return true; } }

		// Bundles are read from assets/, so the cache holds no bytes of its own.
		public static long spaceOccupied { get { return 0; } }

		public static bool IsVersionCached(string url, int version) { return cached.Contains(Key(url, version)); }

		public static bool CleanCache()
		{
			cached.Clear();
			return true;
		}

		internal static void Add(string url, int version) { cached.Add(Key(url, version)); }

		static string Key(string url, int version) { return version + "|" + url; }
	}
}
