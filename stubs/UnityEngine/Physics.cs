// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider,
// Rigidbody, Physics, Ray, RaycastHit, Plane, LayerMask): colliders hold their settings; there is no physics
// world, so every physics ray hits nothing. Ray and Plane maths are real.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>World-space box around the collider (rotation left out); a collider without a shape of its own is a point at its transform.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>No physics world: the ray hits nothing.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		/// <summary>The point of the bounds nearest to position (position itself when inside).</summary>
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.center - b.extents, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z),
					new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z), new Vector3(d, d, d));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
	}

	/// <summary>There is no physics world: every ray hits nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public struct Ray
	{
		Vector3 originValue;
		Vector3 directionValue;

		public Ray(Vector3 origin, Vector3 direction)
		{
			originValue = origin;
			directionValue = direction.normalized;
		}

		public Vector3 origin { get { return originValue; } set { originValue = value; } }

		/// <summary>Always of length 1.</summary>
		public Vector3 direction { get { return directionValue; } set { directionValue = value.normalized; } }

		public Vector3 GetPoint(float distance) { return originValue + directionValue * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	public struct Plane
	{
		Vector3 normal;
		float distance;

		/// <summary>The plane of points p with Dot(normal, p) + d == 0.</summary>
		public Plane(Vector3 inNormal, float d)
		{
			normal = inNormal.normalized;
			distance = d;
		}

		/// <summary>
		/// True when the ray meets the plane in front of its origin; enter is the distance along the ray
		/// (negative when the plane is behind, 0 when the ray runs parallel to it).
		/// </summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, normal);
			float ndot = -Vector3.Dot(ray.origin, normal) - distance;
			if (Mathf.Abs(vdot) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
		};

		/// <summary>
		/// Unity's built-in layers keep their numbers. The project's own layer table is not here, so each other
		/// name gets the next free user layer (8..31) the first time it is asked for, and keeps it; -1 once they run out.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			lock (layers)
			{
				int layer;
				if (layers.TryGetValue(layerName, out layer))
					return layer;
				layer = 8 + layers.Count - 5;
				if (layer > 31)
					return -1;
				layers[layerName] = layer;
				return layer;
			}
		}
	}
}
