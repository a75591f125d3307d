// Stand-in for the Unity engine: Debug (to the console), Application, Screen, PlayerPrefs (in memory), attributes.
using System.Globalization;
using System.IO;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }

public static class Debug
{
	public static void Log(object message, Object context = null) => Write(LogType.Log, message);
	public static void LogWarning(object message, Object context = null) => Write(LogType.Warning, message);
	public static void LogError(object message, Object context = null) => Write(LogType.Error, message);
	public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));
	public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(CultureInfo.InvariantCulture, format, args));
	public static void LogException(Exception exception, Object context = null) =>
		Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
	public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message ?? "Assertion failed"); }

	static void Write(LogType type, object message, string stackTrace = "")
	{
		string text = message?.ToString() ?? "Null";
		if (EngineHost.PrintLogs)
			if (type is LogType.Log or LogType.Warning) Console.Out.WriteLine(type == LogType.Log ? text : "Warning: " + text);
			else Console.Error.WriteLine($"{type}: {text}{(stackTrace.Length > 0 ? "\n" + stackTrace : "")}");
		Application.Raise(text, stackTrace, type);
	}
}

public static class Application
{
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
	public static event LogCallback logMessageReceived;
	internal static void Raise(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);
	internal static void ClearListeners() => logMessageReceived = null;
	/// <summary>
	/// Always true in this stub; in Unity it is false when code runs in the Editor outside Play
	/// mode.
	/// </summary>
	public static bool isPlaying => true;
	public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SushiKitchen")).FullName;
}

public static class Screen
{
	/// <summary>
	/// Fixed at 1920 by 1080 in this stub; Unity reports the current window or display size.
	/// </summary>
	public static int width => 1920;
	public static int height => 1080;
}

public static class PlayerPrefs
{
	static readonly Dictionary<string, object> values = new();
	static T Get<T>(string key, T def) => values.TryGetValue(key, out var v) && v is T t ? t : def;
	public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
	public static void SetInt(string key, int value) => values[key] = value;
	public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
	public static void SetFloat(string key, float value) => values[key] = value;
	public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
	public static void SetString(string key, string value) => values[key] = value;
	public static bool HasKey(string key) => values.ContainsKey(key);
	public static void DeleteKey(string key) => values.Remove(key);
	public static void DeleteAll() => values.Clear();
	/// <summary>
	/// Does nothing here, so values live only in memory for the life of the process; Unity's Save
	/// writes the preferences to disk.
	/// </summary>
	public static void Save() { }
}

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field, Inherited = true)] public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class HeaderAttribute(string header) : PropertyAttribute { public readonly string header = header; }
public class TooltipAttribute(string tooltip) : PropertyAttribute { public readonly string tooltip = tooltip; }
public sealed class RangeAttribute(float min, float max) : PropertyAttribute { public readonly float min = min, max = max; }
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class SpaceAttribute(float height = 8) : PropertyAttribute { public readonly float height = height; }
public class TextAreaAttribute(int minLines = 3, int maxLines = 3) : PropertyAttribute { public readonly int minLines = minLines, maxLines = maxLines; }
[AttributeUsage(AttributeTargets.Class)]
public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu(string menuName, int order = 0) : Attribute { public string componentMenu = menuName; public int componentOrder = order; }
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null) : Attribute
{
	public Type m_Type0 = requiredComponent, m_Type1 = requiredComponent2, m_Type2 = requiredComponent3;
}
