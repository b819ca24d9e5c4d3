// Stand-in for the Unity engine's player loop (no Unity counterpart as a class): the API the host
// calls to register scenes, load the first one and run frames, and the loop itself: Awake/OnEnable/
// Start (then OnBecameVisible)/Update/LateUpdate/OnDisable/OnDestroy called by name as Unity does, coroutines, Invoke,
// end-of-frame destruction and scene changes.
//
// Host API:
//   Engine.AssetsPath, Engine.SettingsPath   folders of assets/ and of PlayerPrefs/persistentDataPath
//   Engine.FrameDelta                        seconds one frame advances the clock (default 1/30)
//   Engine.RegisterScene(name, build)        scene table: build creates the scene's root objects
//   Engine.LoadFirstScene(name)              loads a scene at once (outside a frame)
//   Engine.RunFrame()                        runs one frame
//   Engine.GetRootObjects()                  the scene's root GameObjects, in creation order
//   Engine.QuitRequested                     set by Application.Quit
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static string AssetsPath = Path.GetFullPath("assets");
		public static string SettingsPath = Path.Combine(Path.GetTempPath(), "game-settings");
		public static float FrameDelta = 1f / 30f;
		public static bool QuitRequested;

		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static int pendingScene = -1;
		static bool pendingAdditive;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static bool building;    // a scene is being built: Awake/OnEnable wait until it is complete
		static bool endOfFrame;  // the end-of-frame phase is running

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		// ---- host API ----

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void LoadFirstScene(string name)
		{
			int index = SceneIndex(name);
			if (index < 0)
				throw new ArgumentException("Scene not registered: " + name);
			LoadScene(index, true, false);
		}

		public static GameObject[] GetRootObjects()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in SceneObjects())
				if (go.transform.parentValue == null)
					roots.Add(go);
			return roots.ToArray();
		}

		public static void RunFrame()
		{
			// What the host's input destroyed between frames goes before this frame's Starts, as in
			// Unity, where input runs in the previous frame's Update loop.
			RunDestroys();
			Time.Advance(FrameDelta);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					var routine = Call(mb, "Start", null) as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine, null);
					// Nothing is culled here: what runs is in view from its first frame.
					Call(mb, "OnBecameVisible", null);
				}
			}
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
			}
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			coroutines.RemoveAll(co => co.done);
			behaviours.RemoveAll(mb => mb.destroyed);
			RunDestroys();
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				LoadScene(index, false, pendingAdditive);
			}
			sceneObjects.RemoveAll(go => go.destroyed);
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < scenes.Count; i++)
				if (scenes[i].Key == name)
					return i;
			return -1;
		}

		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }

		// Application.LoadLevel(Additive)(Async): the load happens at the end of the current frame.
		internal static AsyncOperation RequestScene(int index, string label, bool additive = false)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError(string.Format("Level '{0}' couldn't be loaded because it has not been added to the build settings.", label));
				op.isDoneValue = true;
				return op;
			}
			pendingScene = index;
			pendingAdditive = additive;
			pendingOps.Add(op);
			return op;
		}

		// An additive load keeps the open scene's objects and stays the loaded level; the player's
		// first scene gets no OnLevelWasLoaded, as in Unity.
		static void LoadScene(int index, bool first, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in sceneObjects.ToArray())
					if (!go.destroyed && go.transform.parentValue == null && !go.keepOnLoad)
						go.DestroyNow();
				sceneObjects.RemoveAll(go => go.destroyed);
				Application.loadedLevelValue = index;
				Time.levelLoadTime = Time.time;
			}
			building = true;
			try
			{
				scenes[index].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in GetRootObjects())
				if (go.activeSelfValue)
					ActiveChanged(go, true);
			if (!first && !additive)
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.destroyed && mb.gameObjectValue.activeInHierarchy)
						CallMessage(mb, "OnLevelWasLoaded", index);
			foreach (AsyncOperation op in pendingOps)
				op.isDoneValue = true;
			pendingOps.Clear();
		}

		// ---- object registry and lifecycle ----

		internal static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < sceneObjects.Count; i++)
				if (!sceneObjects[i].destroyed)
					yield return sceneObjects[i];
		}

		// Puts a new object tree into the scene; an active one wakes (Awake, OnEnable).
		internal static void EnterScene(GameObject root)
		{
			Register(root);
			Transform p = root.transform.parentValue;
			if (!building && root.activeSelfValue && (p == null || p.gameObject.activeInHierarchy))
				ActiveChanged(root, true);
		}

		static void Register(GameObject go)
		{
			if (!go.inScene)
			{
				go.inScene = true;
				sceneObjects.Add(go);
				foreach (Component c in go.components)
				{
					var mb = c as MonoBehaviour;
					if (mb != null)
						behaviours.Add(mb);
				}
			}
			foreach (Transform child in go.transform.children)
				Register(child.gameObject);
		}

		internal static void ComponentEntered(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null)
				return;
			behaviours.Add(mb);
			if (c.gameObjectValue.activeInHierarchy)
				Wake(mb);
		}

		// The object's active-in-hierarchy state changed: wake or put to sleep its active subtree.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (active)
					Wake(mb);
				else
				{
					Sleep(mb);
					StopCoroutines(mb, co => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfValue)
					ActiveChanged(child.gameObject, active);
		}

		// Awake once, then OnEnable when enabled.
		internal static void Wake(MonoBehaviour mb)
		{
			if (building || mb.destroyed || !mb.gameObjectValue.inScene || !mb.gameObjectValue.activeInHierarchy)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.enabledValue && !mb.enabledActive && !mb.destroyed && mb.gameObjectValue.activeInHierarchy)
			{
				mb.enabledActive = true;
				Call(mb, "OnEnable", null);
			}
		}

		internal static void Sleep(MonoBehaviour mb)
		{
			if (!mb.enabledActive)
				return;
			mb.enabledActive = false;
			Call(mb, "OnDisable", null);
		}

		// The behaviour is destroyed: OnDisable, OnDestroy (if it had woken), its coroutines end.
		internal static void Retire(MonoBehaviour mb)
		{
			Sleep(mb);
			if (mb.awoken)
				Call(mb, "OnDestroy", null);
			StopCoroutines(mb, co => true);
			CancelInvokes(mb);
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabledValue && mb.gameObjectValue.activeInHierarchy;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Runs(mb))
					Call(mb, message, null);
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		static void RunDestroys()
		{
			var due = new List<Object>();
			destroys.RemoveAll(d =>
			{
				if (d.Value > Time.time)
					return false;
				due.Add(d.Key);
				return true;
			});
			foreach (Object o in due)
				Object.DestroyImmediate(o);
		}

		// ---- messages by name ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The most derived method of that name (any visibility, static too: a button's message may name a static
		// handler, as NewOptionGV.MessageGoCafe) with at most one parameter.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName))
				methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
			byName[name] = found;
			return found;
		}

		static object Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
				return null;
			return Invoke(mb, m, arg);
		}

		// Calls the message method when the behaviour has one; true if it had.
		internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
				return false;
			// A message that returns IEnumerator runs as a coroutine, as in Unity.
			var routine = Invoke(mb, m, arg) as IEnumerator;
			if (routine != null)
				StartCoroutine(mb, routine, null);
			return true;
		}

		// An exception in a message is logged and the frame goes on, as in Unity.
		static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObjectValue.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.owner, owner) && !co.done && which(co))
					co.done = true;
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			while (true)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (co.done)
					return;
				if (!more)
				{
					co.done = true;
					// A coroutine waiting for this one goes on in the same frame.
					foreach (Coroutine waiter in coroutines.ToArray())
						if (!waiter.done && waiter.wait == co)
							Step(waiter);
					return;
				}
				object y = co.routine.Current;
				co.wait = y;
				co.resumeFrame = Time.frameCount + 1;
				var seconds = y as WaitForSeconds;
				if (seconds != null)
					co.waitUntil = Time.time + seconds.seconds;
				var nested = y as IEnumerator;
				if (nested != null && !(y is CustomYieldInstruction))
					co.wait = StartCoroutine(co.owner, nested, null);
				var c = co.wait as Coroutine;
				if (c == null || !c.done)
					return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.waitUntil;
			var c = w as Coroutine;
			if (c != null)
				return c.done;
			var custom = w as CustomYieldInstruction;
			if (custom != null)
				return !custom.keepWaiting;
			var op = w as AsyncOperation;
			if (op != null)
				return op.isDone;
			return Time.frameCount >= co.resumeFrame;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				bool ready;
				try
				{
					ready = Ready(co);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					continue;
				}
				if (ready)
					Step(co);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay });
		}

		static void CancelInvokes(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.time > Time.time || !i.owner.gameObjectValue.activeInHierarchy)
					continue;
				invokes.Remove(i);
				Call(i.owner, i.method, null);
			}
		}
	}

	// What Unity's serializer does to a component's fields, where the game relies on it: a field Unity
	// serializes (public or [SerializeField]; not static, const, readonly or [NonSerialized]) whose
	// type is a [Serializable] class, an array or a List<T> is never null.
	internal static class Serializer
	{
		/// <summary>A new instance as the serializer makes one: through the parameterless constructor where the
		/// class has one, otherwise with no constructor run (most table rows declare only constructors with parameters).</summary>
		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] r;
			if (fields.TryGetValue(type, out r))
				return r;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						list.Add(f);
			return fields[type] = list.ToArray();
		}

		// A type of the engine or plug-in stand-ins (not the game's own).
		internal static bool IsStandIn(Type t)
		{
			return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// withConstructor false: also a class with no parameterless constructor (the serializer makes
		// a null field's object without running one, as New does).
		internal static bool IsSerializableClass(Type t, bool withConstructor = true)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& t.IsDefined(typeof(SerializableAttribute), false) && (!withConstructor || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
		}

		// strings: also give null strings "" (what an asset read from disk has).
		internal static void Fill(object o, bool strings = false, int depth = 0)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t.IsArray)
						v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t))
						v = Activator.CreateInstance(t);
					else if (strings && t == typeof(string))
						v = "";
					else if (depth < 7 && IsSerializableClass(t, false))
					{
						v = New(t);
						Fill(v, strings, depth + 1);
					}
					if (v != null)
						f.SetValue(o, v);
				}
				else if (depth < 7 && !t.IsValueType && IsSerializableClass(v.GetType()))
					Fill(v, strings, depth + 1);
			}
		}
	}
}
