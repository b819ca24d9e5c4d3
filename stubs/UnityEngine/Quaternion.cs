// Stand-in for the Unity engine (UnityEngine.Quaternion): real rotation maths as Unity defines it (left-handed, Euler angles in degrees applied z, then x, then y).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Rotation of z degrees about z, then x degrees about x, then y degrees about y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		/// <summary>The old form of Euler that takes radians.</summary>
		public static Quaternion EulerAngles(float x, float y, float z)
		{
			return Euler(x * Mathf.Rad2Deg, y * Mathf.Rad2Deg, z * Mathf.Rad2Deg);
		}

		/// <summary>The Euler angles (degrees, each in 0..360) that Euler turns back into this rotation.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalized(this);
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.9999995f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
					ez = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
				}
				else
				{
					// looking straight up or down: z folds into y
					ex = m12 < 0f ? (float)Math.PI / 2f : -(float)Math.PI / 2f;
					ey = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
					ez = 0f;
				}
				return new Vector3(Wrap360(ex * Mathf.Rad2Deg), Wrap360(ey * Mathf.Rad2Deg), Wrap360(ez * Mathf.Rad2Deg));
			}
		}

		static float Wrap360(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			return a >= 360f ? 0f : a + 0f;
		}

		static Quaternion Normalized(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		/// <summary>Rotation of angle degrees about axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f)
				return identity;
			double h = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		/// <summary>Rotation that turns z onto forward, keeping y as close to upwards as it can.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0f)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				return FromToRotation(Vector3.forward, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public void SetLookRotation(Vector3 view) { this = LookRotation(view); }

		// rotation matrix (rows) to quaternion
		static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalized(q);
		}

		/// <summary>Shortest rotation that turns direction from onto direction to.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f)
				return identity;
			Vector3 axis = Vector3.Cross(a, b);
			if (axis.sqrMagnitude < 1e-12f)
			{
				if (Vector3.Dot(a, b) > 0f)
					return identity;
				axis = Vector3.Cross(a, Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
			}
			return AngleAxis(Vector3.Angle(a, b), axis);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
			if (n < Mathf.Epsilon)
				return identity;
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		/// <summary>Applies rhs first, then lhs.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>Rotates point by rotation.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = 2f * Vector3.Cross(q, point);
			return point + rotation.w * t + Vector3.Cross(q, t);
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
