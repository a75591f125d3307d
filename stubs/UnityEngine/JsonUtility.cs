// Stand-in for the Unity engine's serializer: serialized fields, Instantiate's deep copy, JsonUtility (via System.Text.Json).
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace UnityEngine;

internal static class SerializedData
{
	static readonly Dictionary<Type, FieldInfo[]> cache = new();

	internal static FieldInfo[] Fields(Type type)
	{
		if (cache.TryGetValue(type, out var fs)) return fs;
		var chain = new List<Type>();
		for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
		return cache[type] = chain.SelectMany(t => t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
			.ToArray();
	}

	internal static bool IsSerializable(Type t)
	{
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
		var inner = Nullable.GetUnderlyingType(t) ?? ElementType(t);
		if (inner != null) return IsSerializable(inner);
		return !t.IsArray && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
			&& !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);
	}

	internal static Type ElementType(Type t) => t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
		: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

	internal static IList NewList(Type t, int count) => t.IsArray ? Array.CreateInstance(t.GetElementType(), count) : (IList)Activator.CreateInstance(t);
	internal static void Put(IList list, int i, object v) { if (list.IsFixedSize) list[i] = v; else list.Add(v); }

	internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
	{
		foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
	}

	static object Copy(object v, Dictionary<Object, Object> map, int depth)
	{
		if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
		var t = v?.GetType();
		if (v == null || t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
		if (ElementType(t) != null)
		{
			var src = (IList)v;
			var l = NewList(t, src.Count);
			for (int i = 0; i < src.Count; i++) Put(l, i, Copy(src[i], map, depth + 1));
			return l;
		}
		if (!IsSerializable(t)) return v;
		var n = Activator.CreateInstance(t, true);
		foreach (var f in Fields(t)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
		return n;
	}

	internal static Type FindType(string name) =>
		AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
		?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
			.FirstOrDefault(t => t.Name == name);
}

// Enums as numbers (names read too); missing members keep values; Component/GameObject fields skipped; other
// Objects as their name, read as a named placeholder; ScriptableObjects as objects with "$type", read into new ones.
public static class JsonUtility
{
	static readonly JsonSerializerOptions plain = new() { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
	static readonly JsonSerializerOptions pretty = new(plain) { WriteIndented = true, IndentSize = 4 };
	static readonly JsonDocumentOptions parse = new() { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

	public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : WriteObject(obj, 0).ToJsonString(prettyPrint ? pretty : plain);
	public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
	public static object FromJson(string json, Type type)
	{
		if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
		var empty = type.IsValueType ? Activator.CreateInstance(type) : null;
		// Malformed text makes JsonNode.Parse throw a JsonException here, while Unity reports a
		// JSON parse error as an ArgumentException.
		return string.IsNullOrWhiteSpace(json) ? empty : Read(JsonNode.Parse(json, null, parse), type, empty, 0);
	}
	public static void FromJsonOverwrite(string json, object objectToOverwrite)
	{
		if (JsonNode.Parse(json, null, parse) is JsonObject o) Fill(objectToOverwrite, o, 0);
	}

	static IEnumerable<FieldInfo> JsonFields(Type t) => SerializedData.Fields(t).Where(f =>
	{
		var ft = SerializedData.ElementType(f.FieldType) ?? f.FieldType;
		return !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject)
			&& !(f.DeclaringType.IsSubclassOf(typeof(Object)) && f.DeclaringType.Assembly == typeof(Object).Assembly);
	});

	static JsonObject WriteObject(object obj, int depth)
	{
		var o = new JsonObject();
		if (obj is ScriptableObject) o["$type"] = obj.GetType().FullName;
		if (depth <= 10)
			foreach (var f in JsonFields(obj.GetType()))
			{
				var v = f.GetValue(obj);
				o[f.Name] = v == null && f.FieldType == typeof(string) ? "" : Write(v, depth + 1);
			}
		return o;
	}

	static JsonNode Write(object v, int depth) => v switch
	{
		null => null,
		string s => s,
		bool b => b,
		Enum e => Convert.ToInt64(e),
		float f => f,
		double d => d,
		ScriptableObject so => so ? WriteObject(so, depth) : null,
		Object o => o ? o.name : null,
		IList list => new JsonArray(list.Cast<object>().Select(x => Write(x, depth + 1)).ToArray()),
		_ => v.GetType().IsPrimitive ? Convert.ToInt64(v) : WriteObject(v, depth),
	};

	static void Fill(object target, JsonObject o, int depth)
	{
		foreach (var f in JsonFields(target.GetType()))
			if (depth <= 10 && o.TryGetPropertyValue(f.Name, out var n)) f.SetValue(target, Read(n, f.FieldType, f.GetValue(target), depth));
	}

	static object Read(JsonNode node, Type type, object existing, int depth)
	{
		var u = Nullable.GetUnderlyingType(type);
		if (node == null) return type.IsValueType && u == null ? existing : null;
		type = u ?? type;
		var jv = node as JsonValue;
		string s = null;
		bool isString = jv != null && jv.TryGetValue(out s);
		if (type == typeof(string)) return isString ? s : node.ToJsonString();
		if (type == typeof(bool)) return node.GetValue<bool>();
		if (type.IsEnum) return isString ? Enum.Parse(type, s, true) : Enum.ToObject(type, node.GetValue<long>());
		if (type.IsPrimitive)
			return type != typeof(float) && type != typeof(double) && jv.TryGetValue(out long l) ? Convert.ChangeType(l, type)
				: Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
		if (typeof(ScriptableObject).IsAssignableFrom(type))
		{
			if (node is not JsonObject so) return existing;
			var t = so["$type"] is JsonValue tv && tv.TryGetValue(out string tn) ? SerializedData.FindType(tn) ?? type : type;
			var inst = (Object)Activator.CreateInstance(t, true);
			Fill(inst, so, depth + 1);
			return EngineHost.Wake(inst);
		}
		if (typeof(Object).IsAssignableFrom(type))
		{
			if (!isString || type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return null;
			var p = (Object)Activator.CreateInstance(type, true);
			p.m_Name = s;
			return p;
		}
		var et = SerializedData.ElementType(type);
		if (et != null)
		{
			if (node is not JsonArray arr) return existing;
			var list = SerializedData.NewList(type, arr.Count);
			for (int i = 0; i < arr.Count; i++) SerializedData.Put(list, i, Read(arr[i], et, et.IsValueType ? Activator.CreateInstance(et) : null, depth + 1));
			return list;
		}
		if (node is not JsonObject jo) return existing;
		var target = existing ?? Activator.CreateInstance(type, true);
		Fill(target, jo, depth + 1);
		return target;
	}
}
