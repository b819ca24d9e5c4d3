// Stand-in for the Unity engine (UnityEngine.Transform, Space): the place of a GameObject in the
// tree (parent, ordered children, Find by path) and its local position, rotation and scale, composed
// with the parents' for the world values.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class Transform : Component
	{
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentValue))
				return;
			if (parent != null && (ReferenceEquals(parent, this) || parent.IsChildOf(this)))
			{
				Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
				return;
			}
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			if (parentValue != null)
				parentValue.children.Remove(this);
			parentValue = null;
			if (parent != null)
				AttachTo(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScaleValue = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			if (!go.inScene)
			{
				if (parent != null && parent.gameObject.inScene)
					Engine.EnterScene(go);
			}
			else if (was != go.activeInHierarchy)
				Engine.ActiveChanged(go, !was);
		}

		internal void AttachTo(Transform parent)
		{
			parentValue = parent;
			parent.children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null)
					t = t.parentValue;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index outside 0..childCount-1 throws the List's ArgumentOutOfRangeException here,
		/// whereas Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		internal bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentValue)
				if (ReferenceEquals(t, parent))
					return true;
			return false;
		}

		// Finds a descendant by a path of child names "a/b/c" (inactive ones too; ".." is the parent).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				if (part == "..")
				{
					t = t.parentValue;
				}
				else
				{
					Transform next = null;
					foreach (Transform c in t.children)
						if (c.name == part)
						{
							next = c;
							break;
						}
					t = next;
				}
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		// ---- local and world values ----

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Each axis is multiplied by the parent's, ignoring rotation, while Unity derives
			// lossyScale from the world matrix, so the two differ when a parent has non-uniform
			// scale and the child is rotated within it.
			get { return parentValue == null ? localScaleValue : Scale(parentValue.lossyScale, localScaleValue); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		internal Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPositionValue + localRotationValue * Scale(localScaleValue, position);
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentValue == null ? position : parentValue.InverseTransformPoint(position);
			p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Div(p.x, localScaleValue.x), Div(p.y, localScaleValue.y), Div(p.z, localScaleValue.z));
		}

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- movement ----

		public void Translate(Vector3 translation) { Translate(translation.x, translation.y, translation.z, Space.Self); }

		public void Translate(float x, float y, float z) { Translate(x, y, z, Space.Self); }

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			var v = new Vector3(x, y, z);
			position += relativeTo == Space.World ? v : rotation * v;
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				localRotationValue = localRotationValue * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
				localRotationValue = localRotationValue * q;
			else
				rotation = q * rotation;
		}

		// Turns the position and the rotation about the world axis through point.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Turns the rotation about a world axis.
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }

		// Turns the rotation about a local axis.
		public void RotateAroundLocal(Vector3 axis, float angle) { localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis); }

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}
}
