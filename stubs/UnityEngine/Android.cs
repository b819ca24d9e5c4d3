// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, AndroidJavaClass): there is no Java side, so calls go
// nowhere. A call that returns a Java object gives another such object (so chained calls go nowhere too); any other
// result is the type's default (null, 0, false).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		static T Nothing<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(typeof(T).Name);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Nothing<ReturnType>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Nothing<ReturnType>(); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Nothing<FieldType>(); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
