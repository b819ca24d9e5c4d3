// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, AndroidJavaClass): there is no Java side. Calls go to
// the plug-in stand-in that the host names in StandIn (the Java classes of the SDKs), or nowhere. A call that returns a
// Java object and gets no answer gives another such object (so chained calls go nowhere too); any other result is the
// type's default (null, 0, false).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The Java side: (class name, method name, arguments) to the answer, or null for none.</summary>
		public static Func<string, string, object[], object> StandIn;

		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		T Answer<T>(string methodName, object[] args)
		{
			object answer = StandIn != null ? StandIn(className, methodName, args) : null;
			if (answer is T)
				return (T)answer;
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName, null); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
