// Stand-in for the Unity engine: Vector2, Vector3, Quaternion and Matrix4x4, with Unity's formulas.
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	/// <summary>
	/// Any index other than 0 reads or writes y; Unity's Vector2 throws IndexOutOfRangeException
	/// for indexes other than 0 and 1.
	/// </summary>
	public float this[int i] { get => i == 0 ? x : y; set { if (i == 0) x = value; else y = value; } }
	public static Vector2 zero => new(0, 0);
	public static Vector2 one => new(1, 1);
	public static Vector2 up => new(0, 1);
	public static Vector2 down => new(0, -1);
	public static Vector2 left => new(-1, 0);
	public static Vector2 right => new(1, 0);
	public float sqrMagnitude => x * x + y * y;
	public float magnitude => MathF.Sqrt(sqrMagnitude);
	public Vector2 normalized { get { var v = this; v.Normalize(); return v; } }
	public void Normalize() { float m = magnitude; this = m > 1e-5f ? this / m : zero; }
	public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
	public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
	public static float Angle(Vector2 a, Vector2 b) => Vector3.Angle(a, b);
	public static float SignedAngle(Vector2 a, Vector2 b) => Angle(a, b) * Mathf.Sign(a.x * b.y - a.y * b.x);
	public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector2 ClampMagnitude(Vector2 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;
	public static Vector2 MoveTowards(Vector2 a, Vector2 b, float d) => Vector3.MoveTowards(a, b, d);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => a * d;
	public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
	public override string ToString() => $"({Vector3.F(x)}, {Vector3.F(y)})";
}

[Serializable]
public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) : this(x, y, 0) { }
	public float this[int i]
	{
		// Any index other than 0 or 1 maps to z; Unity's Vector3 throws IndexOutOfRangeException
		// outside 0 to 2.
		get => i == 0 ? x : i == 1 ? y : z;
		set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
	}
	public static Vector3 zero => new(0, 0, 0);
	public static Vector3 one => new(1, 1, 1);
	public static Vector3 up => new(0, 1, 0);
	public static Vector3 down => new(0, -1, 0);
	public static Vector3 left => new(-1, 0, 0);
	public static Vector3 right => new(1, 0, 0);
	public static Vector3 forward => new(0, 0, 1);
	public static Vector3 back => new(0, 0, -1);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => MathF.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { var v = this; v.Normalize(); return v; } }
	public void Normalize() { float m = magnitude; this = m > 1e-5f ? this / m : zero; }
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Angle(Vector3 a, Vector3 b)
	{
		float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
		return d < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
	}
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 a, Vector3 b, float maxDelta)
	{
		var d = b - a;
		float m = d.magnitude;
		return m <= maxDelta || m == 0 ? b : a + d / m * maxDelta;
	}
	public static Vector3 ClampMagnitude(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;
	public static Vector3 Project(Vector3 v, Vector3 n) { float s = Dot(n, n); return s < Mathf.Epsilon ? zero : n * (Dot(v, n) / s); }
	public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) => v - Project(v, n);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override string ToString() => $"({F(x)}, {F(y)}, {F(z)})";
	internal static string F(float v, string f = "F2") => v.ToString(f, CultureInfo.InvariantCulture);
}

[Serializable]
public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new(0, 0, 0, 1);
	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static Quaternion operator *(Quaternion a, Quaternion b) => new(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		var u = new Vector3(q.x, q.y, q.z);
		var t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - 1e-6f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		axis = axis.normalized;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
		return new(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
	}
	// z degrees about z, then x about x, then y about y
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

	public Vector3 eulerAngles
	{
		get
		{
			float m12 = 2 * (y * z - w * x), ex = MathF.Asin(Mathf.Clamp(-m12, -1, 1)), ey, ez = 0;
			if (MathF.Abs(m12) < 0.99999f)
			{
				ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
			}
			else ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
			return new(Wrap(ex), Wrap(ey), Wrap(ez));
		}
		set => this = Euler(value);
	}
	static float Wrap(float rad) { float a = rad * Mathf.Rad2Deg % 360f; if (a <= 0) a += 360f; return a >= 360f ? 0 : a; }

	public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n <= 0 ? identity : new(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
	public static float Angle(Quaternion a, Quaternion b)
	{
		float d = MathF.Min(MathF.Abs(Dot(a, b)), 1f);
		return d > 1f - 1e-6f ? 0 : MathF.Acos(d) * 2f * Mathf.Rad2Deg;
	}

	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
	{
		var f = forward.normalized;
		// A zero forward gives identity silently; Unity also returns identity but logs that the
		// look rotation viewing vector is zero.
		if (f == Vector3.zero) return identity;
		var r = Vector3.Cross(upwards, f).normalized;
		if (r == Vector3.zero) r = Vector3.Cross(MathF.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f).normalized;
		var u = Vector3.Cross(f, r);
		// rotation matrix with columns r, u, f to quaternion
		float tr = r.x + u.y + f.z, s;
		if (tr > 0) { s = MathF.Sqrt(tr + 1) * 2; return new((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s); }
		if (r.x > u.y && r.x > f.z) { s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2; return new(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
		if (u.y > f.z) { s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2; return new((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s); }
		s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
		return new((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
	}

	public static Quaternion FromToRotation(Vector3 from, Vector3 to)
	{
		var axis = Vector3.Cross(from, to);
		float angle = Vector3.Angle(from, to);
		if (axis.sqrMagnitude < 1e-12f)
		{
			if (angle < 90) return identity;
			axis = Vector3.Cross(from, MathF.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up);
		}
		return AngleAxis(angle, axis);
	}

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
	public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
	{
		float d = Dot(a, b), wa = 1 - t, wb = t;
		if (d < 0) { d = -d; b = new(-b.x, -b.y, -b.z, -b.w); }
		if (d < 0.9995f)
		{
			float th = MathF.Acos(d), sn = MathF.Sin(th);
			wa = MathF.Sin((1 - t) * th) / sn;
			wb = MathF.Sin(t * th) / sn;
		}
		var q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
		float m = MathF.Sqrt(Dot(q, q));
		return new(q.x / m, q.y / m, q.z / m, q.w / m);
	}
	public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
	{
		float angle = Angle(from, to);
		return angle == 0 ? to : SlerpUnclamped(from, to, MathF.Min(1f, maxDegreesDelta / angle));
	}
	public override string ToString() => $"({Vector3.F(x, "F5")}, {Vector3.F(y, "F5")}, {Vector3.F(z, "F5")}, {Vector3.F(w, "F5")})";
}

[System.Runtime.CompilerServices.InlineArray(16)]
internal struct Floats16 { float e; }

public struct Matrix4x4
{
	Floats16 m;
	public float this[int row, int col] { get => m[row + col * 4]; set => m[row + col * 4] = value; }
	public static Matrix4x4 identity => Scale(Vector3.one);
	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
	{
		var r = new Matrix4x4();
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				for (int k = 0; k < 4; k++) r[i, j] += a[i, k] * b[k, j];
		return r;
	}
	public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);
	public Vector3 MultiplyPoint(Vector3 p) => MultiplyPoint3x4(p) / (this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3]);
	public Vector3 MultiplyVector(Vector3 v) => new(
		this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
		this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
		this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
	public static Matrix4x4 Translate(Vector3 v) { var r = identity; r[0, 3] = v.x; r[1, 3] = v.y; r[2, 3] = v.z; return r; }
	public static Matrix4x4 Scale(Vector3 v) { var r = new Matrix4x4(); r[0, 0] = v.x; r[1, 1] = v.y; r[2, 2] = v.z; r[3, 3] = 1; return r; }
	public static Matrix4x4 Rotate(Quaternion q)
	{
		var r = identity;
		Vector3 c0 = q * Vector3.right, c1 = q * Vector3.up, c2 = q * Vector3.forward;
		for (int i = 0; i < 3; i++) { r[i, 0] = c0[i]; r[i, 1] = c1[i]; r[i, 2] = c2[i]; }
		return r;
	}
	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => Translate(pos) * Rotate(q) * Scale(s);
}
