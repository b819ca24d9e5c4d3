// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the base of the game's scripts. Engine
// calls their messages (Awake, OnEnable, Start, Update, ...) by name; coroutines and Invoke run on
// Engine's frame clock.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;         // Awake has been called
		internal bool started;        // Start has been called
		internal bool enabledActive;  // OnEnable has been called and OnDisable not since

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		// Calls the IEnumerator method of that name (private too), with value when it takes one.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError(string.Format("Coroutine '{0}' couldn't be started!", methodName));
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return Engine.StartCoroutine(this, routine, methodName);
		}

		// By name: stops the coroutines of this behaviour that were started by that name.
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, co => co.methodName == methodName); }

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, co => co.routine == routine); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, co => co == routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, co => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
