// Stand-in for the Unity engine (UnityEngine.WWW): file:// urls (and plain paths) are read from disk
// at once; for other urls (http) there is no network: the file of that name in assets/ is given
// when it exists, else the request ends with an error. LoadFromCacheOrDownload gives an
// asset bundle of placeholders (see AssetBundle) and records the version in Caching.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string urlValue;
		readonly byte[] data;
		readonly string errorValue;
		readonly AssetBundle bundle;

		public WWW(string url)
		{
			urlValue = url;
			string path = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				path = url.Substring(7);
			else if (url.Contains("://"))
			{
				// No network: a remote file is served from assets/ when it is there.
				Uri uri;
				string name = Uri.TryCreate(url, UriKind.Absolute, out uri) ? Path.GetFileName(uri.AbsolutePath) : "";
				path = Path.Combine(Engine.AssetsPath, name);
				if (name.Length == 0 || !File.Exists(path))
				{
					errorValue = "Cannot connect to destination host";
					return;
				}
			}
			if (File.Exists(path))
				data = File.ReadAllBytes(path);
			else
				errorValue = "Couldn't open file " + path;
		}

		WWW(string url, AssetBundle bundle)
		{
			urlValue = url;
			this.bundle = bundle;
			data = new byte[0];
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			Caching.Add(url, version);
			return new WWW(url, new AssetBundle(Path.GetFileNameWithoutExtension(url)));
		}

		public override bool keepWaiting { get { return false; } }

		public bool isDone { get { return true; } }

		public float progress { get { return 1f; } }

		public string url { get { return urlValue; } }

		public string error { get { return errorValue; } }

		public byte[] bytes { get { return data ?? new byte[0]; } }

		public int size { get { return bytes.Length; } }

		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

		public Texture2D texture { get { return new Texture2D { name = urlValue }; } }

		public AssetBundle assetBundle { get { return bundle; } }

		public void Dispose() { }
	}
}
