// Stand-in for DOTween (DG.Tweening): material colour tweens that really run, advanced by EngineHost.Step.
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

// Only the quad eases are not linear.
public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }

public abstract class Tween
{
	internal bool active = true, complete, begun;
	internal float elapsed, duration;
	internal Ease ease = Ease.OutQuad;
	internal TweenCallback onComplete;
	internal abstract bool Alive { get; }
	internal abstract void Apply(float t, bool begin = false);

	internal void Finish()
	{
		if (!begun) Apply(0, begun = true);
		Apply(1);
		complete = true;
		active = false;
		DOTween.tweens.Remove(this);
		onComplete?.Invoke();
	}
}

public class Tweener : Tween
{
	readonly Material target;
	readonly string property;
	readonly Color end;
	Color start;

	internal Tweener(Material target, string property, Color end, float duration)
	{
		this.target = target; this.property = property; this.end = end; this.duration = duration;
		DOTween.tweens.Add(this);
	}

	internal override bool Alive => target;
	internal override void Apply(float t, bool begin)
	{
		if (begin) start = target.GetColor(property);
		else target.SetColor(property, Color.LerpUnclamped(start, end, t));
	}
}

public static class DOTween
{
	internal static readonly List<Tween> tweens = new();

	public static int KillAll(bool complete = false)
	{
		var all = tweens.ToArray();
		foreach (var t in all) t.Kill(complete);
		return all.Length;
	}

	/// <summary>
	/// There is no global time scale here: every active tween advances by exactly the dt passed in,
	/// whereas DOTween multiplies its tweens' time by DOTween.timeScale.
	/// </summary>
	internal static void Update(float dt)
	{
		foreach (var t in tweens.ToArray())
		{
			if (!t.active) continue;
			if (!t.Alive) { t.Kill(); continue; }
			if (!t.begun) t.Apply(0, t.begun = true);
			t.elapsed += dt;
			float p = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
			if (p >= 1) t.Finish();
			else t.Apply(t.ease switch
			{
				Ease.InQuad => p * p,
				Ease.OutQuad or Ease.Unset => 1 - (1 - p) * (1 - p),
				Ease.InOutQuad => p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p),
				_ => p,
			});
		}
	}
}

public static class TweenExtensions
{
	public static void Kill(this Tween t, bool complete = false)
	{
		if (t == null || !t.active) return;
		if (complete) { t.Finish(); return; }
		t.active = false;
		DOTween.tweens.Remove(t);
	}
	public static bool IsActive(this Tween t) => t != null && t.active;
	public static bool IsComplete(this Tween t) => t != null && t.complete;
}

public static class TweenSettingsExtensions
{
	public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
}

public static class ShortcutExtensions
{
	public static Tweener DOColor(this Material target, Color endValue, string property, float duration) => new(target, property, endValue, duration);
}
