// Stand-in for the Unity engine's UnityEngine.Pool and UnityEngine.Video (time advances while playing).

namespace UnityEngine.Pool
{
	public class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
	{
		static readonly Stack<TCollection> pool = new();
		public static TCollection Get() => pool.Count > 0 ? pool.Pop() : new TCollection();
		public static void Release(TCollection toRelease) { toRelease.Clear(); pool.Push(toRelease); }
	}

	public class ListPool<T> : CollectionPool<List<T>, T> { }
	public class HashSetPool<T> : CollectionPool<HashSet<T>, T> { }
}

namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
		VideoClip() { }
		public double length { get; set; } // seconds; 0 (unknown) for placeholders unless the host sets it
	}

	public sealed class VideoPlayer : Behaviour
	{
		[SerializeField] VideoClip m_Clip;
		double from;
		float since = -1;
		double Length => m_Clip != null && m_Clip.length > 0 ? m_Clip.length : double.MaxValue;
		public VideoClip clip { get => m_Clip; set { m_Clip = value; Stop(); } }
		public double time { get => since >= 0 ? Math.Min(from + Time.time - since, Length) : from; set { from = value; if (since >= 0) since = Time.time; } }
		/// <summary>
		/// With no clip, Length is double.MaxValue, so this stays true after Play; Unity's player
		/// plays nothing without a clip.
		/// </summary>
		public bool isPlaying => since >= 0 && time < Length;
		public void Play() { if (since < 0) since = Time.time; }
		public void Pause() { from = time; since = -1; }
		public void Stop() { from = 0; since = -1; }
	}
}
