// Stand-in for the Unity engine (UnityEngine.GameObject): a node of the object tree that holds its
// components, its own active flag, tag and layer; AddComponent runs Awake/OnEnable as Unity does,
// SetActive sends OnEnable/OnDisable down the tree, Find searches the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool inScene;      // part of the running scene (not a prefab asset from Resources/AssetBundle)
		internal bool keepOnLoad;   // DontDestroyOnLoad
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true)
		{
			Engine.EnterScene(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		// A GameObject outside the scene: the building block of prefab assets and of copies under
		// construction.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			var t = new Transform();
			t.gameObjectValue = this;
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any int is stored, while Unity rejects a layer outside 0..31 with an error.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return tagValue; }
			// Any string is accepted, unlike Unity, which throws a UnityException when the tag is
			// not defined in the project.
			set { tagValue = value; }
		}

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfValue || destroyed)
					return false;
				Transform p = transform.parentValue;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (inScene && was != activeInHierarchy)
				Engine.ActiveChanged(this, !was);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError(string.Format("AddComponent asking for invalid type '{0}'", componentType.Name));
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.requiredType != null && GetComponent(req.requiredType) == null)
					AddComponent(req.requiredType);
			// No component already on the object is checked, so a second Transform or a
			// DisallowMultipleComponent type is added here; Unity refuses such an add with an
			// error and returns null.
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObjectValue = this;
			components.Add(c);
			Serializer.Fill(c);
			if (inScene)
				Engine.ComponentEntered(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		internal T[] GetComponents<T>()
		{
			var r = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					r.Add((T)(object)c);
			return r.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var r = new List<T>();
			CollectInChildren(this, includeInactive, r);
			return r.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> r)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					r.Add((T)(object)c);
			foreach (Transform child in go.transform.children)
				CollectInChildren(child.gameObject, includeInactive, r);
		}

		internal T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var r = new List<T>();
			for (Transform t = transform; t != null; t = t.parentValue)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components)
						if (c is T && !c.destroyed)
							r.Add((T)(object)c);
			return r.ToArray();
		}

		// Unity 4 shortcut properties.
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		// ---- messages ----

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the method of that name (private or static too) on every MonoBehaviour of this active object.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && Engine.CallMessage(mb, methodName, value))
						received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
		}

		// ---- searches ----

		// Finds an active scene object by name, or by a path "a/b/c" ("/a/b" starts at a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			bool absolute = name.StartsWith("/");
			string last = parts[parts.Length - 1];
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != last || !go.activeInHierarchy)
					continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i > 0 && t.parentValue != null && t.parentValue.name == parts[i - 1])
				{
					t = t.parentValue;
					i--;
				}
				if (i == 0 && (!absolute || t.parentValue == null))
					return go;
			}
			return null;
		}

		/// <summary>
		/// Any string is compared, even one never defined as a tag; Unity throws a UnityException
		/// for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var r = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tagValue == tag && go.activeInHierarchy)
					r.Add(go);
			return r.ToArray();
		}

		// ---- destruction ----

		internal void DestroyNow()
		{
			if (destroyed)
				return;
			if (inScene && activeInHierarchy)
				Engine.ActiveChanged(this, false);
			DestroyTree(this);
			Transform p = transform.parentValue;
			if (p != null)
				p.children.Remove(transform);
			transform.parentValue = null;
		}

		// Every behaviour of the tree gets OnDisable/OnDestroy while the others are still there, then
		// all of it is gone.
		static void DestroyTree(GameObject go)
		{
			RetireTree(go);
			MarkDestroyed(go);
		}

		static void RetireTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Retire((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				RetireTree(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform))
				{
					go.components.Remove(c);
					c.destroyed = true;
				}
			foreach (Transform child in go.transform.children.ToArray())
				MarkDestroyed(child.gameObject);
			go.transform.destroyed = true;
			go.destroyed = true;
		}
	}
}
