// Stand-in for the Unity engine (UnityEngine.AssetBundle): a bundle whose assets are the placeholders
// Resources gives (see Resources.cs), by asset name.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle(string name) { this.name = name; }

		public Object Load(string name) { return Resources.Load(name); }

		public Object Load(string name, Type type) { return Resources.Load(name, type); }

		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
