// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.

namespace UnityEngine;

public class Object
{
	static int nextId;
	int id = ++nextId;
	internal string m_Name = "";
	internal bool destroyed;

	public Object() => EngineHost.live.Add(this);

	public string name
	{
		get => this is Component c && c.m_GO != null ? c.m_GO.m_Name : m_Name;
		set { if (this is Component c && c.m_GO != null) c.m_GO.m_Name = value; else m_Name = value; }
	}
	public int GetInstanceID() => id;
	public override int GetHashCode() => id;
	public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
	public override string ToString() => $"{name} ({GetType().FullName})";

	internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
	public static implicit operator bool(Object o) => Alive(o);
	// A destroyed object equals null.
	public static bool operator ==(Object a, Object b) => (object)a == null || (object)b == null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);

	public static void Destroy(Object obj) => EngineHost.DestroyNow(obj);
	public static void Destroy(Object obj, float t) { if (t <= 0) Destroy(obj); else EngineHost.delayed.Add((obj, Time.time + t)); }
	public static void DestroyImmediate(Object obj) => Destroy(obj);

	public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, default);
	public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, default);
	public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, default);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);

	public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	/// <summary>
	/// Results come sorted by creation order (instance id) in this stub, whereas Unity makes no
	/// promise about the order of the returned objects.
	/// </summary>
	public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.live.OfType<T>()
		.Where(o => !o.destroyed && (o is GameObject g ? g.activeInHierarchy : o is not Component c || c.m_GO != null && c.m_GO.activeInHierarchy))
		.OrderBy(o => o.id).ToArray();

	// new instances, serialized fields deep-copied (references into the clone remapped), then Awake/OnEnable
	static Object Clone(Object original, Transform parent, bool stays, Vector3? pos, Quaternion rot)
	{
		if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
		var map = new Dictionary<Object, Object>();
		if (original is GameObject || original is Component)
		{
			var go = original as GameObject ?? ((Component)original).m_GO;
			var root = CloneTree(go, map);
			root.m_Name = go.m_Name + "(Clone)";
			foreach (var kv in map) if (kv.Key is Component) SerializedData.CopyFields(kv.Key, kv.Value, map);
			Transform t = root.transform, ot = go.transform;
			if (pos.HasValue)
			{
				if (parent != null) t.SetParent(parent, false);
				t.position = pos.Value;
				t.rotation = rot;
			}
			else
			{
				if (parent == null || stays) { t.localPosition = ot.position; t.localRotation = ot.rotation; }
				if (parent != null) t.SetParent(parent, stays);
			}
			if (root.activeInHierarchy) EngineHost.Activate(root);
			return map[original];
		}
		if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
		var copy = (Object)Activator.CreateInstance(original.GetType(), true);
		map[original] = copy;
		SerializedData.CopyFields(original, copy, map);
		copy.m_Name = original.m_Name + "(Clone)";
		if (copy is ScriptableObject) EngineHost.Wake(copy);
		return copy;
	}

	static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
	{
		var go = new GameObject(src.m_Name) { layer = src.layer, tag = src.tag, m_Active = src.m_Active };
		map[src] = go;
		foreach (var c in src.components)
		{
			if (c is RectTransform) go.ReplaceTransform();
			if (c is Transform) { map[c] = go.transform; continue; }
			var n = (Component)Activator.CreateInstance(c.GetType(), true);
			go.Attach(n);
			map[c] = n;
		}
		foreach (var ch in src.transform.children)
		{
			var cg = CloneTree(ch.m_GO, map);
			cg.transform.m_Parent = go.transform;
			go.transform.children.Add(cg.transform);
		}
		return go;
	}
}

// AddComponent<RectTransform>() or typeof(RectTransform) in the constructor replaces the Transform.
public sealed class GameObject : Object
{
	internal readonly List<Component> components = new();
	internal bool m_Active = true;
	public Transform transform { get; private set; }
	public int layer { get; set; }
	public string tag { get; set; } = "Untagged";
	public GameObject gameObject => this;

	public GameObject(string name = "New Game Object") { m_Name = name; Attach(transform = new Transform()); }
	public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

	public bool activeSelf => m_Active;
	public bool activeInHierarchy => m_Active && !destroyed && (transform.m_Parent == null || transform.m_Parent.m_GO.activeInHierarchy);
	public void SetActive(bool value)
	{
		if (m_Active == value || destroyed) return;
		bool was = activeInHierarchy;
		m_Active = value;
		EngineHost.ActivationChanged(this, was);
	}
	public bool CompareTag(string t) => tag == t;

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type)
	{
		if (type == typeof(RectTransform)) ReplaceTransform();
		if (typeof(Transform).IsAssignableFrom(type)) return transform;
		foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				if (r != null && GetComponent(r) == null) AddComponent(r);
		var c = (Component)Activator.CreateInstance(type, true);
		Attach(c);
		if (c is MonoBehaviour mb && activeInHierarchy) EngineHost.Activate(mb);
		return c;
	}

	internal void Attach(Component c)
	{
		c.m_GO = this;
		components.Add(c);
		if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
	}

	internal void ReplaceTransform()
	{
		var old = transform;
		if (old is RectTransform) return;
		var rt = new RectTransform { m_GO = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
		rt.m_Parent = old.m_Parent;
		if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
		rt.children.AddRange(old.children);
		foreach (var ch in rt.children) ch.m_Parent = rt;
		components[components.IndexOf(old)] = transform = rt;
		old.destroyed = true;
		EngineHost.live.Remove(old);
	}

	public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
	public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
	public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
	public T[] GetComponents<T>() => components.OfType<T>().ToArray();
	public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
	IEnumerable<GameObject> Tree(bool inactive) =>
		!inactive && !activeInHierarchy ? Enumerable.Empty<GameObject>() : transform.children.SelectMany(c => c.m_GO.Tree(inactive)).Prepend(this);
	public T GetComponentInParent<T>(bool includeInactive = false)
	{
		for (var t = transform; t != null; t = t.m_Parent)
			if ((includeInactive || t.m_GO.activeInHierarchy) && t.m_GO.TryGetComponent(out T c)) return c;
		return default;
	}
}

public class Component : Object
{
	internal GameObject m_GO;
	public GameObject gameObject => m_GO;
	public Transform transform => m_GO?.transform;
	public string tag { get => m_GO.tag; set => m_GO.tag = value; }
	public bool CompareTag(string t) => m_GO.CompareTag(t);
	public T GetComponent<T>() => m_GO.GetComponent<T>();
	public Component GetComponent(Type type) => m_GO.GetComponent(type);
	public bool TryGetComponent<T>(out T component) => m_GO.TryGetComponent(out component);
	public T[] GetComponents<T>() => m_GO.GetComponents<T>();
	public T GetComponentInChildren<T>(bool includeInactive = false) => m_GO.GetComponentInChildren<T>(includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GO.GetComponentsInChildren<T>(includeInactive);
	public T GetComponentInParent<T>(bool includeInactive = false) => m_GO.GetComponentInParent<T>(includeInactive);
}

public class Behaviour : Component
{
	[SerializeField] internal bool m_Enabled = true;
	public bool enabled
	{
		get => m_Enabled;
		set
		{
			if (m_Enabled == value) return;
			m_Enabled = value;
			if (this is MonoBehaviour mb && mb.awoken && !destroyed && m_GO != null && m_GO.activeInHierarchy)
				if (value) EngineHost.Enable(mb); else EngineHost.Disable(mb);
		}
	}
	public bool isActiveAndEnabled => m_Enabled && !destroyed && m_GO != null && m_GO.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
	internal bool awoken, onEnabled, started;
	internal readonly List<Coroutine> routines = new();

	public Coroutine StartCoroutine(IEnumerator routine)
	{
		if (routine == null) throw new NullReferenceException("routine is null");
		if (destroyed || m_GO == null || !m_GO.activeInHierarchy)
		{
			Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
			return null;
		}
		var c = new Coroutine(this, routine);
		routines.Add(c);
		EngineHost.coroutines.Add(c);
		c.Advance();
		return c;
	}
	public void StopCoroutine(Coroutine routine) => routine?.Stop();
	public void StopCoroutine(IEnumerator routine) { foreach (var c in routines.ToArray()) if (c.root == routine) c.Stop(); }
	public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }
}

public class ScriptableObject : Object
{
	public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)EngineHost.Wake((Object)Activator.CreateInstance(type, true));
	// by full or short name
	public static ScriptableObject CreateInstance(string className) => SerializedData.FindType(className) is Type t ? CreateInstance(t) : null;
}
