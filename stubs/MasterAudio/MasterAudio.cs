// Stand-in for Master Audio (DarkTonic.MasterAudio): keeps which sound groups play; a sound plays until stopped.
using UnityEngine;

namespace DarkTonic.MasterAudio;

public static class MasterAudio
{
	static readonly HashSet<string> playing = new();
	static readonly List<string> played = new();

	// since the last EngineHost.Reset
	public static IReadOnlyList<string> PlayedGroups => played;

	/// <summary>
	/// Here a group counts as playing until it is stopped; in Master Audio it also stops once its
	/// clip ends.
	/// </summary>
	public static bool PlaySound(string sType) { playing.Add(sType); played.Add(sType); return true; }
	public static bool PlaySoundAndForget(string sType) => PlaySound(sType);
	public static bool PlaySound3DAtTransform(string sType, Transform sourceTrans) => PlaySound(sType);
	public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans) => PlaySound(sType);
	public static void StopAllOfSound(string sType) => playing.Remove(sType);
	public static bool IsSoundGroupPlaying(string sType) => playing.Contains(sType);
	public static void StopEverything() => playing.Clear();
	internal static void Reset() { playing.Clear(); played.Clear(); }
}
