// Stand-in for the engine's math types (Vector2, Vector3, Quaternion, Color, Bounds, Ray, Mathf, Random):
// plain math as the game's scripts use it.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")"; }
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized {
			get {
				float f_mag = magnitude;
				return f_mag > 1e-5f ? this / f_mag : zero;
			}
		}

		public void Normalize() { this = normalized; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 v_to = target - current;
			float f_dist = v_to.magnitude;
			if (f_dist <= maxDistanceDelta || f_dist == 0) {
				return target;
			}
			return current + v_to / f_dist * maxDistanceDelta;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")"; }
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 v_q = new Vector3(q.x, q.y, q.z);
			Vector3 v_t = Vector3.Cross(v_q, v) * 2;
			return v + v_t * q.w + Vector3.Cross(v_q, v_t);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		static Quaternion AxisAngle(Vector3 axis, float degrees) {
			float f_half = degrees * Mathf.Deg2Rad * 0.5f;
			float f_sin = (float)Math.Sin(f_half);
			return new Quaternion(axis.x * f_sin, axis.y * f_sin, axis.z * f_sin, (float)Math.Cos(f_half));
		}

		// Z first, then X, then Y, as the engine applies Euler angles.
		public static Quaternion Euler(float x, float y, float z) {
			return AxisAngle(Vector3.up, y) * AxisAngle(Vector3.right, x) * AxisAngle(Vector3.forward, z);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles {
			get {
				float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m12 = 2 * (y * z - w * x);
				float f_sinX = Mathf.Clamp(-m12, -1, 1);
				float f_x = (float)Math.Asin(f_sinX), f_y, f_z;
				if (Math.Abs(f_sinX) < 0.9999f) {
					f_y = (float)Math.Atan2(m02, m22);
					f_z = (float)Math.Atan2(m10, m11);
				}
				else {
					float m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - w * y);
					f_y = (float)Math.Atan2(-m20, m00);
					f_z = 0;
				}
				return new Vector3(Wrap(f_x * Mathf.Rad2Deg), Wrap(f_y * Mathf.Rad2Deg), Wrap(f_z * Mathf.Rad2Deg));
			}
		}

		static float Wrap(float f_deg) { return f_deg < 0 ? f_deg + 360 : f_deg; }

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
			Vector3 v_f = forward.normalized;
			// A zero forward gives identity with no log message here, unlike Unity, which also
			// logs that the look rotation viewing vector is zero.
			if (v_f == Vector3.zero) {
				return identity;
			}
			Vector3 v_r = Vector3.Cross(upwards, v_f).normalized;
			if (v_r == Vector3.zero) {
				v_r = Vector3.Cross(Vector3.forward, v_f).normalized;
				if (v_r == Vector3.zero) {
					v_r = Vector3.right;
				}
			}
			Vector3 v_u = Vector3.Cross(v_f, v_r);
			// Rotation matrix with columns right, up, forward.
			float m00 = v_r.x, m01 = v_u.x, m02 = v_f.x;
			float m10 = v_r.y, m11 = v_u.y, m12 = v_f.y;
			float m20 = v_r.z, m21 = v_u.z, m22 = v_f.z;
			float f_trace = m00 + m11 + m22;
			Quaternion q;
			if (f_trace > 0) {
				float s = (float)Math.Sqrt(f_trace + 1) * 2;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22) {
				float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else {
				float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q;
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }

		public static Color Lerp(Color a, Color b, float t) {
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>
		/// Each channel is compared with Mathf.Approximately, a tolerance relative to the channel's
		/// size, unlike Unity, which compares the two colors as Vector4 values against a fixed
		/// squared-distance tolerance.
		/// </summary>
		public static bool operator ==(Color a, Color b) {
			return Mathf.Approximately(a.r, b.r) && Mathf.Approximately(a.g, b.g) && Mathf.Approximately(a.b, b.b) && Mathf.Approximately(a.a, b.a);
		}
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2; }
		public override string ToString() { return "RGBA(" + r.ToString("0.000") + ", " + g.ToString("0.000") + ", " + b.ToString("0.000") + ", " + a.ToString("0.000") + ")"; }
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Expand(float amount) { size = size + new Vector3(amount, amount, amount); }

		internal bool Overlaps(Bounds o) {
			Vector3 v_min = min, v_max = max, o_min = o.min, o_max = o.max;
			return v_min.x <= o_max.x && v_max.x >= o_min.x && v_min.y <= o_max.y && v_max.y >= o_min.y
				&& v_min.z <= o_max.z && v_max.z >= o_min.z;
		}

		// Distance along the ray to the box's surface, or -1 when the ray misses or starts inside.
		internal float Hit(Ray ray) {
			float f_near = float.NegativeInfinity, f_far = float.PositiveInfinity;
			float[] a_o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] a_d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] a_min = { min.x, min.y, min.z };
			float[] a_max = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(a_d[i]) < 1e-8f) {
					if (a_o[i] < a_min[i] || a_o[i] > a_max[i]) {
						return -1;
					}
					continue;
				}
				float f_t1 = (a_min[i] - a_o[i]) / a_d[i], f_t2 = (a_max[i] - a_o[i]) / a_d[i];
				f_near = Math.Max(f_near, Math.Min(f_t1, f_t2));
				f_far = Math.Min(f_far, Math.Max(f_t1, f_t2));
			}
			return f_near <= f_far && f_near >= 0 ? f_near : -1;
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	/// <summary>
	/// Holds only the collider and the distance, which Physics.Raycast fills in; unlike Unity's
	/// RaycastHit, it has no hit point, normal or transform.
	/// </summary>
	public struct RaycastHit {
		internal Collider hitCollider;
		internal float f_distance;

		public Collider collider { get { return hitCollider; } }
		public float distance { get { return f_distance; } }
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }

		public static bool Approximately(float a, float b) {
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
		}
	}

	public static class Random {
		static System.Random rnd = new System.Random();

		/// <summary>
		/// Write-only here; setting it replaces the generator with a new System.Random from that
		/// seed. In Unity the seed can also be read back.
		/// </summary>
		public static int seed { set { rnd = new System.Random(value); } }

		public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
	}
}
