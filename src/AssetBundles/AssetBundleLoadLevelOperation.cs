using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Loads a level from its bundle: waits until the bundle is loaded, then loads the level
	/// (added to the open scenes when isAdditive) and finishes when that load is done. A bundle
	/// that failed to load ends the operation with its error logged.
	/// </summary>
	public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
	{
		private string m_AssetBundleName;
		private string m_LevelName;
		private bool m_IsAdditive;
		private AsyncOperation m_Request;

		public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive)
		{
			m_AssetBundleName = assetbundleName;
			m_LevelName = levelName;
			m_IsAdditive = isAdditive;
		}

		public override bool Update()
		{
			if (m_Request != null)
				return !m_Request.isDone;

			string error;
			LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out error);
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError(error);
				return false;
			}
			if (bundle == null)
				return true;

			m_Request = m_IsAdditive ? Application.LoadLevelAdditiveAsync(m_LevelName) : Application.LoadLevelAsync(m_LevelName);
			return !m_Request.isDone;
		}
	}
}
