// Stand-in for the Unity engine (UnityEngine.Camera): nothing is rendered, but a camera keeps its settings and turns
// points between world, viewport and screen with real perspective or orthographic maths on the fixed-size screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;

		public float depth { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }

		/// <summary>Part of the screen the camera draws to, in screen fractions.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		float PixelX { get { return rect.x * Screen.width; } }
		float PixelY { get { return rect.y * Screen.height; } }
		float PixelWidth { get { return rect.width * Screen.width; } }
		float PixelHeight { get { return rect.height * Screen.height; } }

		// half extents of the view at distance z in front of the camera
		void HalfExtents(float z, out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			halfWidth = PixelHeight > 0f ? halfHeight * PixelWidth / PixelHeight : halfHeight;
		}

		/// <summary>Viewport point (0..1 across the camera's rect, z = distance in front) to world space.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>World point to screen pixels (z = distance in front of the camera).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfExtents(local.z, out hw, out hh);
			float vx = hw != 0f ? 0.5f + local.x / (2f * hw) : 0.5f;
			float vy = hh != 0f ? 0.5f + local.y / (2f * hh) : 0.5f;
			return new Vector3(PixelX + vx * PixelWidth, PixelY + vy * PixelHeight, local.z);
		}

		/// <summary>Ray from the camera through a screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float vx = PixelWidth > 0f ? (position.x - PixelX) / PixelWidth : 0.5f;
			float vy = PixelHeight > 0f ? (position.y - PixelY) / PixelHeight : 0.5f;
			Vector3 origin = ViewportToWorldPoint(new Vector3(vx, vy, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}
}
