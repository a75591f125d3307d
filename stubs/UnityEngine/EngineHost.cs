// Stand-in for the Unity engine's player loop, messages and coroutines, with the host API (EngineHost).
global using System;
global using System.Collections;
global using System.Collections.Generic;
global using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine;

public static class EngineHost
{
	internal static readonly HashSet<Object> live = new();
	internal static readonly List<MonoBehaviour> behaviours = new(), pendingStart = new();
	internal static readonly List<Coroutine> coroutines = new();
	internal static readonly List<(Object obj, float time)> delayed = new();

	// rethrow exceptions of messages and coroutines after logging them (Unity only logs)
	public static bool RethrowExceptions;
	// false: Debug does not print (logMessageReceived still fires)
	public static bool PrintLogs = true;

	// Start, Update, coroutines, LateUpdate, tweens, layout rebuilds, Rewired's end of frame
	public static void Step(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		Time.frameCount++;
		foreach (var d in delayed.ToArray()) if (d.time <= Time.time) { delayed.Remove(d); Object.Destroy(d.obj); }
		for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
		{
			var list = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (var mb in list) if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, Start); }
		}
		foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Send(mb, Update);
		foreach (var c in coroutines.ToArray()) c.Tick();
		foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Send(mb, LateUpdate);
		// Tweens advance here, after every LateUpdate; in DOTween, tweens of the default update
		// type advance during the Update phase instead.
		DG.Tweening.DOTween.Update(deltaTime);
		UI.LayoutRebuilder.Process();
		Rewired.ReInput.EndFrame();
	}

	// by name through base types, as scene loading does; numbers are converted to the field's number or enum type
	public static void SetField(object target, string fieldName, object value)
	{
		var f = FindField(target.GetType(), fieldName);
		var t = f.FieldType;
		if (value is IConvertible && !t.IsInstanceOfType(value) && (t.IsPrimitive || t.IsEnum))
			value = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
		f.SetValue(target, value);
	}

	public static T GetField<T>(object target, string fieldName) => (T)FindField(target.GetType(), fieldName).GetValue(target);

	static FieldInfo FindField(Type type, string name)
	{
		for (var t = type; t != null; t = t.BaseType)
			if (t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f) return f;
		throw new MissingFieldException(type.FullName, name);
	}

	public static void SetLayerName(int layer, string name) => LayerMask.names[layer] = name;

	// destroys every live object and clears all engine statics (log listeners too)
	public static void Reset()
	{
		bool rethrow = RethrowExceptions;
		RethrowExceptions = false;
		try
		{
			foreach (var go in live.OfType<GameObject>().Where(g => g.transform.m_Parent == null).ToArray()) Object.Destroy(go);
			foreach (var o in live.ToArray()) Object.Destroy(o);
		}
		finally { RethrowExceptions = rethrow; }
		live.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); delayed.Clear();
		Time.time = Time.deltaTime = 0;
		Time.frameCount = 0;
		Time.timeScale = 1;
		EventSystems.EventSystem.current = null;
		PlayerPrefs.DeleteAll();
		LayerMask.ResetNames();
		Physics.queriesHitTriggers = true;
		Application.ClearListeners();
		UI.LayoutRebuilder.Process(false);
		DG.Tweening.DOTween.KillAll();
		Rewired.ReInput.Reset();
		DarkTonic.MasterAudio.MasterAudio.Reset();
	}

	internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnDisable = 5, OnDestroy = 6;
	static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
	static readonly Dictionary<Type, MethodInfo[]> cache = new();

	internal static void Send(Object target, int message)
	{
		var type = target.GetType();
		if (!cache.TryGetValue(type, out var ms))
		{
			cache[type] = ms = new MethodInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
				for (var t = type; t != null && ms[i] == null; t = t.BaseType)
					ms[i] = t.GetMethod(names[i], BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		}
		if (ms[message] == null) return;
		try
		{
			if (ms[message].Invoke(target, null) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
		}
		catch (TargetInvocationException e) { Report(e.InnerException); }
	}

	internal static void Report(Exception e)
	{
		Debug.LogException(e);
		if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
	}

	internal static Object Wake(Object o) { Send(o, Awake); Send(o, OnEnable); return o; }

	internal static void Enable(MonoBehaviour mb)
	{
		if (mb.onEnabled) return;
		mb.onEnabled = true;
		if (!mb.started) pendingStart.Add(mb);
		Send(mb, OnEnable);
	}

	internal static void Disable(MonoBehaviour mb)
	{
		if (!mb.onEnabled) return;
		mb.onEnabled = false;
		Send(mb, OnDisable);
	}

	internal static void ActivationChanged(GameObject go, bool was)
	{
		bool now = go.activeInHierarchy;
		if (was && !now) Deactivate(go);
		else if (!was && now) Activate(go);
	}

	internal static void Activate(MonoBehaviour mb)
	{
		if (!mb.awoken) { mb.awoken = true; Send(mb, Awake); }
		if (mb.isActiveAndEnabled) Enable(mb);
	}

	internal static void Activate(GameObject go)
	{
		foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Activate(mb);
		foreach (var ch in go.transform.children.ToArray()) if (ch.m_GO.activeInHierarchy) Activate(ch.m_GO);
	}

	static void Deactivate(GameObject go)
	{
		foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
		foreach (var ch in go.transform.children.ToArray()) Deactivate(ch.m_GO);
	}

	internal static void DestroyNow(Object o)
	{
		if (!Object.Alive(o)) return;
		if (o is GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			DestroyTree(go);
			go.transform.m_Parent?.children.Remove(go.transform);
			go.transform.m_Parent = null;
		}
		else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
		else if (o is Component c)
		{
			if (c is MonoBehaviour mb) Unload(mb, true);
			c.m_GO?.components.Remove(c);
			Kill(c);
		}
		else
		{
			if (o is ScriptableObject) { Send(o, OnDisable); Send(o, OnDestroy); }
			Kill(o);
		}
	}

	static void Unload(MonoBehaviour mb, bool disable)
	{
		if (disable) Disable(mb);
		mb.StopAllCoroutines();
		if (mb.awoken) Send(mb, OnDestroy);
	}

	static void DestroyTree(GameObject go)
	{
		foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Unload(mb, false);
		foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.m_GO);
		foreach (var c in go.components) Kill(c);
		go.components.Clear();
		Kill(go);
	}

	static void Kill(Object o)
	{
		o.destroyed = true;
		live.Remove(o);
		if (o is MonoBehaviour mb) behaviours.Remove(mb);
	}
}

public static class Time
{
	public static float deltaTime { get; internal set; }
	/// <summary>
	/// Step never scales deltaTime by timeScale, so both properties equal the value passed to Step,
	/// whereas Unity's deltaTime is unscaledDeltaTime times timeScale.
	/// </summary>
	public static float unscaledDeltaTime => deltaTime;
	public static float time { get; internal set; }
	public static int frameCount { get; internal set; }
	public static float timeScale { get; set; } = 1; // stored only
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
	internal readonly float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public abstract class CustomYieldInstruction : IEnumerator
{
	public abstract bool keepWaiting { get; }
	public object Current => null;
	public bool MoveNext() => keepWaiting;
	public virtual void Reset() { }
}

public sealed class WaitUntil : CustomYieldInstruction
{
	readonly Func<bool> predicate;
	public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
	public override bool keepWaiting => !predicate();
}

public sealed class WaitWhile : CustomYieldInstruction
{
	readonly Func<bool> predicate;
	public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
	public override bool keepWaiting => predicate();
}

public sealed class Coroutine : YieldInstruction
{
	readonly MonoBehaviour owner;
	internal readonly IEnumerator root;
	readonly Stack<IEnumerator> stack = new();
	readonly List<Coroutine> waiters = new();
	bool done;
	object wait;
	float resumeAt;
	int frame;

	internal Coroutine(MonoBehaviour owner, IEnumerator root) { this.owner = owner; this.root = root; stack.Push(root); }

	internal void Stop()
	{
		done = true;
		owner.routines.Remove(this);
		EngineHost.coroutines.Remove(this);
	}

	internal void Tick()
	{
		if (done || Time.frameCount <= frame || wait is WaitForSeconds && Time.time < resumeAt || wait is Coroutine { done: false }) return;
		Advance();
	}

	internal void Advance()
	{
		while (!done)
		{
			var top = stack.Peek();
			bool moved;
			try { moved = top.MoveNext(); }
			catch (Exception e) { Stop(); EngineHost.Report(e); return; }
			if (!moved)
			{
				stack.Pop();
				if (stack.Count > 0) continue;
				Stop();
				foreach (var w in waiters) if (!w.done && w.wait == this) w.Advance();
				return;
			}
			var cur = top.Current;
			if (cur is IEnumerator nested) { stack.Push(nested); continue; }
			if (cur is Coroutine co) { if (co.done) continue; co.waiters.Add(this); }
			wait = cur;
			frame = Time.frameCount;
			// Time.time here is never slowed by timeScale, so a WaitForSeconds ends after the same
			// span at any timeScale; Unity's WaitForSeconds waits in scaled time.
			if (cur is WaitForSeconds s) resumeAt = Time.time + s.seconds;
			return;
		}
	}
}
