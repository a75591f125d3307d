// Stand-in for the Unity engine: Mathf, Random, Rect, Bounds, Color, ColorUtility and LayerMask, with Unity's formulas.
using System.Globalization;

namespace UnityEngine;

public static class Mathf
{
	public const float PI = MathF.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Epsilon = float.Epsilon, Infinity = float.PositiveInfinity;
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int v) => Math.Abs(v);
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Min(params float[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Min(v);
	public static int Min(params int[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Min(v);
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Max(params float[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Max(v);
	public static int Max(params int[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Max(v);
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
	public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
	public static float MoveTowards(float a, float b, float maxDelta) => Math.Abs(b - a) <= maxDelta ? b : a + Sign(b - a) * maxDelta;
	public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
	public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - Math.Abs(t - length); }
	public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Floor(float f) => MathF.Floor(f);
	public static float Ceil(float f) => MathF.Ceiling(f);
	public static float Round(float f) => MathF.Round(f);
	public static int FloorToInt(float f) => (int)MathF.Floor(f);
	public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	public static int RoundToInt(float f) => (int)MathF.Round(f);
	public static float Sqrt(float f) => MathF.Sqrt(f);
	public static float Sin(float f) => MathF.Sin(f);
	public static float Cos(float f) => MathF.Cos(f);
	public static float Acos(float f) => MathF.Acos(f);
	public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Random
{
	/// <summary>
	/// This is System.Random, so a seed given to InitState yields a different sequence than Unity's
	/// generator gives for the same seed.
	/// </summary>
	static System.Random rng = new();
	public static void InitState(int seed) => rng = new System.Random(seed);
	public static float value => (float)rng.NextDouble();
	/// <summary>
	/// NextDouble stays below 1, so value and the float Range never return their upper end, while
	/// Unity's Random.value and float Range include it.
	/// </summary>
	public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min; // max exclusive
	public static Vector2 insideUnitCircle
	{
		get { double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble()); return new((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))); }
	}
}

[Serializable]
public struct Rect
{
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public Vector2 position { get => new(x, y); set { x = value.x; y = value.y; } }
	public Vector2 size { get => new(width, height); set { width = value.x; height = value.y; } }
	public Vector2 center => new(x + width / 2f, y + height / 2f);
	public Vector2 min => new(xMin, yMin);
	public Vector2 max => new(xMax, yMax);
	public float xMin => Math.Min(x, x + width);
	public float xMax => Math.Max(x, x + width);
	public float yMin => Math.Min(y, y + height);
	public float yMax => Math.Max(y, y + height);
	public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
}

[Serializable]
public struct Bounds
{
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
	public Vector3 min => center - extents;
	public Vector3 max => center + extents;
	public bool Contains(Vector3 p)
	{
		Vector3 a = min, b = max;
		return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z;
	}
}

[Serializable]
public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new(1, 1, 1);
	public static Color black => new(0, 0, 0);
	public static Color clear => new(0, 0, 0, 0);
	public static Color red => new(1, 0, 0);
	public static Color green => new(0, 1, 0);
	public static Color blue => new(0, 0, 1);
	public static Color yellow => new(1, 0.92156863f, 0.015686275f);
	public static Color gray => new(0.5f, 0.5f, 0.5f);
	public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
	public static Color LerpUnclamped(Color x, Color y, float t) => x + (y - x) * t;
	public static Color operator +(Color x, Color y) => new(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
	public static Color operator -(Color x, Color y) => new(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
	public static Color operator *(Color x, Color y) => new(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
	public static Color operator *(Color x, float f) => new(x.r * f, x.g * f, x.b * f, x.a * f);
	public static Color operator *(float f, Color x) => x * f;
	public static Color operator /(Color x, float f) => new(x.r / f, x.g / f, x.b / f, x.a / f);
	public static bool operator ==(Color x, Color y) { var d = x - y; return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f; }
	public static bool operator !=(Color x, Color y) => !(x == y);
	public override string ToString() => $"RGBA({Vector3.F(r, "F3")}, {Vector3.F(g, "F3")}, {Vector3.F(b, "F3")}, {Vector3.F(a, "F3")})";
}

public static class ColorUtility
{
	static string H(float v) => ((byte)Math.Round(Mathf.Clamp01(v) * 255f)).ToString("X2");
	public static string ToHtmlStringRGB(Color c) => H(c.r) + H(c.g) + H(c.b);
	public static string ToHtmlStringRGBA(Color c) => ToHtmlStringRGB(c) + H(c.a);

	public static bool TryParseHtmlString(string s, out Color color)
	{
		color = Color.black;
		if (string.IsNullOrEmpty(s)) return false;
		if (s[0] != '#')
		{
			// Only red, green, blue, white, black, yellow and grey or gray are known here; Unity
			// also accepts other names such as cyan, orange and magenta, which fail in this stub.
			color = s.ToLowerInvariant() switch
			{
				"red" => Color.red, "green" => new(0, 0.5f, 0), "blue" => Color.blue, "white" => Color.white,
				"black" => Color.black, "yellow" => new(1, 1, 0), "grey" or "gray" => Color.gray, _ => Color.clear,
			};
			return color.a > 0;
		}
		var h = s.Substring(1);
		if (h.Length == 3 || h.Length == 4) h = string.Concat(System.Linq.Enumerable.Select(h, c => new string(c, 2)));
		if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
		if (h.Length == 6) v = (v << 8) | 0xFF;
		color = new((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
		return true;
	}
}

[Serializable]
public struct LayerMask
{
	[SerializeField] int m_Bits;
	internal static readonly string[] names = new string[32];
	static LayerMask() => ResetNames();
	internal static void ResetNames()
	{
		Array.Clear(names);
		names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
	}
	public int value { get => m_Bits; set => m_Bits = value; }
	public static implicit operator int(LayerMask m) => m.m_Bits;
	public static implicit operator LayerMask(int bits) => new() { m_Bits = bits };
	public static int NameToLayer(string n) => string.IsNullOrEmpty(n) ? -1 : Array.IndexOf(names, n);
	public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
	public static int GetMask(params string[] layerNames)
	{
		int mask = 0;
		foreach (var n in layerNames) if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
		return mask;
	}
}
