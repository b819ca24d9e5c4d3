// Stand-in for the Unity engine (UnityEngine.ScriptableObject): a data asset that lives outside any GameObject.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		/// <summary>A fresh instance holding its field initializers' values.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T o = (T)System.Activator.CreateInstance(typeof(T), true);
			o.name = "";
			return o;
		}
	}
}
