using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// An asset bundle that AssetBundleManager has loaded, with the version it was loaded at.
	/// </summary>
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public int m_Version;

		public LoadedAssetBundle(AssetBundle assetBundle, int version)
		{
			m_AssetBundle = assetBundle;
			m_Version = version;
		}
	}
}
