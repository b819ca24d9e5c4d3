using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// bundleControlFile.txt: line 0 the bundle-set version, then per bundle
	// "name [more name words] version crc deleteFlag priority", read from the end of the line;
	// deleted bundles are skipped and the list is sorted by priority.
	public class BundleControlFileTests
	{
		[Fact]
		public void CdnUpdate_ReadsTheControlFileIntoBundlesByPriority()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			File.WriteAllText(Path.Combine(Engine.AssetsPath, "bundlecontrolfile.txt"),
				"7\n0_init 3 111 0 2\nui atlas 5 222 0 1\nold 1 333 1 0\n");
			var go = new GameObject("BundleManager");
			BundleManager manager = go.AddComponent<BundleManager>();

			for (int i = 0; i < 10 && manager.bundles.Count == 0; i++)
				Engine.RunFrame();

			Assert.Equal(new[] { "ui atlas", "0_init" }, manager.bundles.ConvertAll(b => b.filenameWithoutExtension));
			Assert.Equal(new[] { 5, 3 }, manager.bundles.ConvertAll(b => b.version));
			Assert.Equal(new uint[] { 222, 111 }, manager.bundles.ConvertAll(b => b.crc));
			Assert.Equal(7, PlayerPrefs.GetInt("BundleVersion"));
			Object.DestroyImmediate(go);
		}
	}
}
