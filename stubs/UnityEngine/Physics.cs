// Stand-in for the Unity engine: ray casts against box and sphere colliders, a value-holding Rigidbody, a Camera.

namespace UnityEngine;

public struct Ray
{
	Vector3 dir;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
	public Vector3 origin { get; set; }
	public Vector3 direction { get => dir; set => dir = value.normalized; }
	public Vector3 GetPoint(float distance) => origin + dir * distance;
}

public struct RaycastHit
{
	public Vector3 point { get; set; }
	public Vector3 normal { get; set; }
	public float distance { get; set; }
	public Collider collider { get; internal set; }
	public Transform transform => collider != null ? collider.transform : null;
	public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
}

public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

public class Collider : Component
{
	public bool enabled = true, isTrigger;
	public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
	public virtual Bounds bounds => new(transform.position, Vector3.zero);

	// in local space: the map is affine, so the ray parameter is the world distance
	public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
	{
		hitInfo = default;
		if (!enabled || !this) return false;
		var t = transform;
		var o = t.InverseTransformPoint(ray.origin);
		if (!LocalHit(o, t.InverseTransformPoint(ray.origin + ray.direction) - o, out float dist, out Vector3 n) || dist > maxDistance) return false;
		var s = t.lossyScale;
		hitInfo = new RaycastHit { point = ray.GetPoint(dist), normal = t.TransformDirection(new Vector3(n.x / s.x, n.y / s.y, n.z / s.z)).normalized, distance = dist, collider = this };
		return true;
	}

	internal virtual bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 n) { t = 0; n = default; return false; }
}

public class BoxCollider : Collider
{
	public Vector3 center, size = Vector3.one;

	public override Bounds bounds
	{
		get
		{
			Vector3 lo = Vector3.one * float.MaxValue, hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				var p = transform.TransformPoint(center + Vector3.Scale(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f), size));
				for (int k = 0; k < 3; k++) { lo[k] = Math.Min(lo[k], p[k]); hi[k] = Math.Max(hi[k], p[k]); }
			}
			return new((lo + hi) * 0.5f, hi - lo);
		}
	}

	// slab test; a ray from inside misses, as in Unity
	internal override bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 n)
	{
		Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
		float tmax = float.PositiveInfinity, sign = 0;
		int axis = -1;
		t = float.NegativeInfinity;
		n = default;
		for (int i = 0; i < 3; i++)
		{
			if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
			float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i], s = -1;
			if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
			if (t1 > t) { t = t1; axis = i; sign = s; }
			tmax = Math.Min(tmax, t2);
		}
		if (axis < 0 || t > tmax || t < 0) return false;
		n[axis] = sign;
		return true;
	}
}

public class SphereCollider : Collider
{
	public Vector3 center;
	public float radius = 0.5f;

	public override Bounds bounds
	{
		get { var s = transform.lossyScale; return new(transform.TransformPoint(center), Vector3.one * (2 * radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)))); }
	}

	internal override bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 n)
	{
		var oc = o - center;
		float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(d, oc), disc = b * b - 4 * a * (Vector3.Dot(oc, oc) - radius * radius);
		t = disc < 0 ? -1 : (-b - MathF.Sqrt(disc)) / (2 * a);
		n = (o + d * t - center) / radius;
		return t >= 0;
	}
}

public static class Physics
{
	public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
	public static bool queriesHitTriggers { get; set; } = true;

	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
		QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
	{
		var hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
		hitInfo = hits.FirstOrDefault();
		return hits.Length > 0;
	}

	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
		QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
		Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

	public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
		QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
	{
		bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
		return Object.FindObjectsOfType<Collider>()
			.Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && (triggers || !c.isTrigger))
			.Select(c => c.Raycast(ray, out var h, maxDistance) ? h : (RaycastHit?)null)
			.OfType<RaycastHit>().OrderBy(h => h.distance).ToArray();
	}
}

// No simulation; position and rotation are the transform's.
public class Rigidbody : Component
{
	public bool detectCollisions = true, isKinematic, useGravity = true;
	public Vector3 velocity;
	public Vector3 position { get => transform.position; set => transform.position = value; }
	public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
}

// Screen points map as for an orthographic camera; rays go along transform.forward.
public sealed class Camera : Behaviour
{
	/// <summary>
	/// Nothing here reads this flag, so every camera projects orthographically; in Unity a camera
	/// with it set to false uses a perspective projection.
	/// </summary>
	public bool orthographic = true;
	public float orthographicSize = 5;
	public int pixelWidth = 1920, pixelHeight = 1080;
	public float aspect => (float)pixelWidth / pixelHeight;

	public static Camera main
	{
		// When no enabled camera is tagged MainCamera, this falls back to the first enabled
		// camera, whereas Unity's Camera.main then returns null.
		get { var all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(); }
	}

	public Ray ScreenPointToRay(Vector3 p) => new(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
	public Vector3 ScreenToWorldPoint(Vector3 p) =>
		transform.TransformPoint((p.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect, (p.y / pixelHeight - 0.5f) * 2 * orthographicSize, p.z);
	public Vector3 WorldToScreenPoint(Vector3 w)
	{
		var l = transform.InverseTransformPoint(w);
		return new((l.x / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth, (l.y / (2 * orthographicSize) + 0.5f) * pixelHeight, l.z);
	}
}
