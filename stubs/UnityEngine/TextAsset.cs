// Stand-in for the Unity engine (UnityEngine.TextAsset): a text asset read from assets/<name>.txt.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		public string text { get { return Encoding.UTF8.GetString(data); } }
	}
}
