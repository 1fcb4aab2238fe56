// Stand-in for Unity's value types and maths: Vector2, Vector3, Quaternion, Color, Bounds, Mathf
// and Random.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>
		/// Approximate, as in Unity.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}

		/// <summary>
		/// Degrees, applied in Unity's order: z, then x, then y.
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			float cx = Mathf.Cos(euler.x * Mathf.PI / 360), sx = Mathf.Sin(euler.x * Mathf.PI / 360);
			float cy = Mathf.Cos(euler.y * Mathf.PI / 360), sy = Mathf.Sin(euler.y * Mathf.PI / 360);
			float cz = Mathf.Cos(euler.z * Mathf.PI / 360), sz = Mathf.Sin(euler.z * Mathf.PI / 360);
			return new Quaternion(sx * cy * cz + cx * sy * sz, cx * sy * cz - sx * cy * sz, cx * cy * sz - sx * sy * cz, cx * cy * cz + sx * sy * sz);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Bounds
	{
		public Vector3 size;

		public Bounds(Vector3 size)
		{
			this.size = size;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;

		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Abs(float f) { return System.Math.Abs(f); }
	}

	/// <summary>
	/// One generator for the whole game; setting seed makes a run repeat.
	/// </summary>
	public static class Random
	{
		static System.Random s_Generator = new System.Random();

		public static int seed
		{
			// Unity draws from its own generator, so a seed here gives a different sequence from
			// the same seed in Unity.
			set { s_Generator = new System.Random(value); }
		}

		/// <summary>
		/// Between 0 and 1.
		/// </summary>
		public static float value
		{
			// NextDouble never returns 1, so this stub gives values from 0 up to but not including
			// 1, unlike Unity, whose Random.value can return 1.
			get { return (float)s_Generator.NextDouble(); }
		}

		/// <summary>
		/// The upper bound is excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return s_Generator.Next(min, max);
		}
	}
}
