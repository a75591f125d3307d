// Stand-in for Rewired (input devices): the host sets button, axis, mouse and controller values.
using UnityEngine;

namespace Rewired;

public enum AxisRange { Full, Positive, Negative }
public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

public static class ReInput
{
	public static readonly PlayerHelper players = new();
	public static readonly ControllerHelper controllers = new();

	// host API; raises LastActiveControllerChanged on a change
	public static void SetLastActiveControllerType(ControllerType type)
	{
		if (type == controllers.last) return;
		controllers.last = type;
		controllers.Raise(type);
	}

	internal static void EndFrame() { foreach (var p in players.all.Values) p.previous = new(p.current); }
	internal static void Reset() { players.all.Clear(); controllers.Reset(); }

	public sealed class PlayerHelper
	{
		internal readonly Dictionary<int, Player> all = new();
		public Player GetPlayer(int playerId) => all.TryGetValue(playerId, out var p) ? p : all[playerId] = new Player(playerId);
	}

	public sealed class ControllerHelper
	{
		internal ControllerType last;
		public event Action<ControllerType> LastActiveControllerChanged;
		public Mouse Mouse { get; private set; } = new();
		public ControllerType GetLastActiveControllerType() => last;
		internal void Raise(ControllerType t) => LastActiveControllerChanged?.Invoke(t);
		internal void Reset() { last = ControllerType.Keyboard; LastActiveControllerChanged = null; Mouse = new(); }
	}
}

public sealed class Mouse
{
	public Vector2 screenPosition { get; private set; }
	// host API
	public void SetScreenPosition(Vector2 position) => screenPosition = position;
}

// One value per action: pressed > 0.5, negative < -0.5; Down/Up compare with the previous EngineHost.Step's end.
public sealed class Player
{
	internal Dictionary<string, float> current = new(), previous = new();
	internal Player(int id) => this.id = id;
	public int id { get; }
	float Now(string a) => current.GetValueOrDefault(a);
	float Before(string a) => previous.GetValueOrDefault(a);
	public bool GetButton(string actionName) => Now(actionName) > 0.5f;
	public bool GetButtonDown(string actionName) => Now(actionName) > 0.5f && !(Before(actionName) > 0.5f);
	public bool GetButtonUp(string actionName) => !(Now(actionName) > 0.5f) && Before(actionName) > 0.5f;
	public bool GetNegativeButton(string actionName) => Now(actionName) < -0.5f;
	public bool GetNegativeButtonDown(string actionName) => Now(actionName) < -0.5f && !(Before(actionName) < -0.5f);
	public bool GetNegativeButtonUp(string actionName) => !(Now(actionName) < -0.5f) && Before(actionName) < -0.5f;
	public float GetAxis(string actionName) => Now(actionName);
	/// <summary>
	/// Both GetAxis and GetAxisRaw return the stored value unchanged, while Rewired's GetAxis
	/// applies the input behavior's processing and its GetAxisRaw does not.
	/// </summary>
	public float GetAxisRaw(string actionName) => Now(actionName);
	// host API
	public void SetButton(string actionName, bool pressed) => current[actionName] = pressed ? 1 : 0;
	public void SetAxis(string actionName, float value) => current[actionName] = value;
}
