// Stand-in for the Unity engine (UnityEngine.Component): a part attached to a GameObject; its
// lookups and messages go to that GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }

		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name
		{
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public string tag
		{
			get { return gameObjectValue.tag; }
			set { gameObjectValue.tag = value; }
		}

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }

		public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }

		public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObjectValue.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }

		// Unity 4 shortcut properties.
		public Collider collider { get { return GetComponent<Collider>(); } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// Removes this component: OnDisable if it was running, OnDestroy if it had woken.
		internal virtual void DestroyNow()
		{
			if (destroyed)
				return;
			if (this is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + name + "'.");
				return;
			}
			var mb = this as MonoBehaviour;
			if (mb != null)
				Engine.Retire(mb);
			gameObjectValue.components.Remove(this);
			destroyed = true;
		}
	}
}
