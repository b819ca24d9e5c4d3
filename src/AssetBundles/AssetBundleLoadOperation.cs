
namespace AssetBundles
{
	/// <summary>
	/// A load that AssetBundleManager polls every frame until Update returns false.
	/// </summary>
	public abstract class AssetBundleLoadOperation
	{
		/// <summary>
		/// Advances the load; false once it is finished.
		/// </summary>
		public abstract bool Update();
	}
}
