// Stand-in for the Unity engine (UnityEngine.Object): base of every engine object, with Unity's
// "destroyed objects (and components made with new) compare equal to null" rule, Instantiate (clones a GameObject tree with its
// components' serialized field values), Destroy (at the end of the frame) and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceID;

		int instanceID = ++lastInstanceID;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() { return instanceID; }

		public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		public override int GetHashCode() { return instanceID; }

		// A component made with new (on no GameObject) has no engine object either.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed || (o is Component c && ReferenceEquals(c.gameObjectValue, null)); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
				return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				// Other assets (materials, textures, ...): a shallow copy.
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.instanceID = ++lastInstanceID;
				copy.objectName = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go != null ? go : comp.gameObject;
			return Copy(original, source.transform.position, source.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Copy(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Copy(original, position, rotation);
		}

		// Copies a GameObject tree (of a component: its GameObject's) as a new root at position/rotation.
		static Object Copy(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (IsNull(original) || (go == null && comp == null))
				return Instantiate(original);
			GameObject source = go != null ? go : comp.gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			CopyFields(map);
			Engine.EnterScene(clone);
			return go != null ? clone : map[comp];
		}

		// Builds the GameObjects, transforms and (blank) components of the copy; fields are copied
		// afterwards so references into the tree can be pointed at the copies.
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, true);
			go.activeSelfValue = source.activeSelfValue;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform st = source.transform, t = go.transform;
			t.localPositionValue = st.localPositionValue;
			t.localRotationValue = st.localRotationValue;
			t.localScaleValue = st.localScaleValue;
			if (parent != null)
				t.AttachTo(parent);
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectValue = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.children.ToArray())
				CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Dictionary<Object, Object> map)
		{
			foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
			{
				Component src = pair.Key as Component;
				if (src == null || src is Transform)
					continue;
				var dst = (Component)pair.Value;
				Behaviour sb = src as Behaviour;
				if (sb != null)
					((Behaviour)dst).enabledValue = sb.enabledValue;
				foreach (FieldInfo f in CopiedFields(src.GetType()))
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}

		static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();

		// The fields a copy takes over: the serialized ones of the game's classes, and all the state
		// of the engine's and plug-ins' stand-in components (whose state Unity would hold natively).
		static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] r;
			if (copied.TryGetValue(type, out r))
				return r;
			var list = new List<FieldInfo>(Serializer.Fields(type));
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				if (Serializer.IsStandIn(t))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!list.Contains(f))
							list.Add(f);
			return copied[type] = list.ToArray();
		}

		// A serialized value as Unity's copy gives it: object references into the copied tree go to
		// the copies, arrays, lists and [Serializable] objects are copied, the rest is shared.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (depth > 7)
				return v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (Serializer.IsList(t))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (Serializer.IsSerializableClass(t))
			{
				object n = Serializer.New(t);
				foreach (FieldInfo f in Serializer.Fields(t))
					f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
				go.DestroyNow();
			else if (c != null)
				c.DestroyNow();
			else
				obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (go == null && c != null)
				go = c.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---- Searches (live scene objects only; inactive objects are not found, as in Unity) ----

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			// An array of the asked type, as callers cast it (FindObjectsOfType(typeof(UICamera)) as UICamera[]).
			var result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			var r = new T[all.Length];
			Array.Copy(all, r, all.Length);
			return r;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
