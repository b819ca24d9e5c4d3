/*
 * Maps the running platform to the folder name used in asset bundle URLs.
 */
using UnityEngine;


namespace AssetBundles
{
	public class Utility {
		public const string AssetBundlesOutputPath = "AssetBundles";

		public static string GetPlatformName ()
		{
			return GetPlatformForAssetBundles (Application.platform);
		}

		/// <summary>
		/// Only Android and iPhone player give a name; any other platform returns null.
		/// </summary>
		private static string GetPlatformForAssetBundles (RuntimePlatform platform)
		{
			switch (platform) {
				case RuntimePlatform.Android:
				return "android";
				case RuntimePlatform.IPhonePlayer:
				return "ios";
				default:
				return null;
			}
		}
	}
}
