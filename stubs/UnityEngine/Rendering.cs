// Stand-in for the Unity engine's rendering types: they hold the values set on them; nothing is drawn.

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] m_Materials = new Material[1];
		bool instanced;

		public Material sharedMaterial { get => m_Materials[0]; set => m_Materials[0] = value; }
		public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
		// own copies, made on first read
		public Material material { get => materials[0]; set { sharedMaterial = value; instanced = true; } }
		public Material[] materials
		{
			get
			{
				if (!instanced)
					for (int i = 0; i < m_Materials.Length; i++)
						m_Materials[i] = m_Materials[i] == null ? new Material() : new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
				instanced = true;
				return sharedMaterials;
			}
			set { sharedMaterials = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public static class Shader
	{
		static readonly Dictionary<string, int> ids = new();
		public static int PropertyToID(string name) => ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count + 1;
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> props = new();
		readonly Dictionary<int, Vector2> offsets = new();

		public Material() { }
		public Material(Material source) { m_Name = source.m_Name; props = new(source.props); offsets = new(source.offsets); }

		static int Id(string n) => Shader.PropertyToID(n);
		T Get<T>(int id) => props.TryGetValue(id, out var v) && v is T t ? t : default;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public bool HasProperty(int id) => props.ContainsKey(id) || offsets.ContainsKey(id);
		public bool HasProperty(string name) => HasProperty(Id(name));
		public Color GetColor(int id) => Get<Color>(id);
		public Color GetColor(string name) => GetColor(Id(name));
		public void SetColor(int id, Color c) => props[id] = c;
		public void SetColor(string name, Color c) => SetColor(Id(name), c);
		public float GetFloat(int id) => Get<float>(id);
		public float GetFloat(string name) => GetFloat(Id(name));
		public void SetFloat(int id, float v) => props[id] = v;
		public void SetFloat(string name, float v) => SetFloat(Id(name), v);
		public Texture GetTexture(int id) => Get<Texture>(id);
		public Texture GetTexture(string name) => GetTexture(Id(name));
		public void SetTexture(int id, Texture t) => props[id] = t;
		public void SetTexture(string name, Texture t) => SetTexture(Id(name), t);
		public Vector2 GetTextureOffset(int id) => offsets.GetValueOrDefault(id);
		public Vector2 GetTextureOffset(string name) => GetTextureOffset(Id(name));
		public void SetTextureOffset(int id, Vector2 v) => offsets[id] = v;
		public void SetTextureOffset(string name, Vector2 v) => SetTextureOffset(Id(name), v);
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width, m_Height;
		[SerializeField] internal Color[] pixels;
		protected Texture() { }
		public int width => m_Width;
		public int height => m_Height;
		internal virtual Color[] Pixels => pixels ??= new Color[m_Width * m_Height];
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		/// <summary>
		/// Out-of-range coordinates are always clamped here; Unity clamps or repeats them according
		/// to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => Pixels[Math.Clamp(x, 0, m_Width - 1) + Math.Clamp(y, 0, m_Height - 1) * m_Width];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[x + y * m_Width] = c; }
		public Color[] GetPixels() => (Color[])Pixels.Clone();
		public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
		/// <summary>
		/// Empty, because pixels are read straight from the array; Unity's Apply uploads the
		/// changes to the GPU.
		/// </summary>
		public void Apply() { }
		// the pixels' raw bytes (four floats each here), and back
		public byte[] GetRawTextureData() => System.Runtime.InteropServices.MemoryMarshal.AsBytes(Pixels.AsSpan()).ToArray();
		public void LoadRawTextureData(byte[] data) => System.Runtime.InteropServices.MemoryMarshal.Cast<byte, Color>(data).CopyTo(Pixels);
	}

	public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2, Default = 7, RFloat = 14, R8 = 16 }

	public struct RenderTextureDescriptor
	{
		public int width, height, depthBufferBits;
		public RenderTextureFormat colorFormat;
		public Rendering.TextureDimension dimension;
		public bool enableRandomWrite;
		public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat = RenderTextureFormat.Default, int depthBufferBits = 0)
		{
			this.width = width; this.height = height; this.colorFormat = colorFormat; this.depthBufferBits = depthBufferBits;
			dimension = Rendering.TextureDimension.Tex2D; enableRandomWrite = false;
		}
	}

	// CPU pixels, allocated on first use; GetPixel, SetPixel and Clear are host helpers.
	public class RenderTexture : Texture
	{
		bool created;
		public RenderTextureFormat format;
		public int depth;
		public bool enableRandomWrite;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			m_Width = width; m_Height = height; this.depth = depth; this.format = format;
		}
		public RenderTexture(RenderTextureDescriptor desc) : this(desc.width, desc.height, desc.depthBufferBits, desc.colorFormat) => enableRandomWrite = desc.enableRandomWrite;
		public RenderTextureDescriptor descriptor => new(m_Width, m_Height, format, depth) { enableRandomWrite = enableRandomWrite };
		internal override Color[] Pixels { get { created = true; return base.Pixels; } }
		public bool Create() => created = true;
		public bool IsCreated() => created;
		public void Release() { pixels = null; created = false; }
		public Color GetPixel(int x, int y) => Pixels[x + y * m_Width];
		public void SetPixel(int x, int y, Color c) => Pixels[x + y * m_Width] = c;
		public void Clear(Color c) => Array.Fill(Pixels, c);
		/// <summary>
		/// Always allocates a new texture; Unity's GetTemporary can hand back a pooled texture that
		/// was released earlier.
		/// </summary>
		public static RenderTexture GetTemporary(RenderTextureDescriptor desc) => new(desc);
		public static RenderTexture GetTemporary(int width, int height) => new(width, height, 0);
		public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
	}

	public static class Graphics
	{
		// nearest sampling
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source == null || dest == null || source.Pixels.Length == 0) return;
			var dst = dest.Pixels;
			for (int y = 0; y < dest.height; y++)
				for (int x = 0; x < dest.width; x++)
					dst[x + y * dest.width] = source.Pixels[x * source.width / dest.width + y * source.height / dest.height * source.width];
		}
	}

	public sealed class Sprite : Object
	{
		Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>
		/// The pivot argument is dropped, while a Unity sprite keeps it as its pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect };
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public int shortNameHash { get; internal set; }
		public int fullPathHash => shortNameHash;
		public float normalizedTime { get; internal set; }
		public bool IsName(string n) => Animator.StringToHash(n) == shortNameHash || n == name;
	}

	// Normalized time does not advance.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new();
		AnimatorStateInfo state;

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			bool same = state.shortNameHash == stateNameHash;
			state = new AnimatorStateInfo
			{
				shortNameHash = stateNameHash, name = same ? state.name : null,
				normalizedTime = float.IsNegativeInfinity(normalizedTime) ? (same ? state.normalizedTime : 0) : normalizedTime,
			};
		}
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
			state.name = stateName;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;

		T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
		public void SetFloat(int id, float v) => parameters[id] = v;
		public void SetFloat(string name, float v) => SetFloat(StringToHash(name), v);
		public float GetFloat(int id) => Get<float>(id);
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public void SetBool(int id, bool v) => parameters[id] = v;
		public void SetBool(string name, bool v) => SetBool(StringToHash(name), v);
		public bool GetBool(int id) => Get<bool>(id);
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public void SetInteger(int id, int v) => parameters[id] = v;
		public void SetInteger(string name, int v) => SetInteger(StringToHash(name), v);
		/// <summary>
		/// The trigger stays set because no state machine runs; in Unity a transition that uses a
		/// trigger resets it.
		/// </summary>
		public void SetTrigger(int id) => parameters[id] = true;
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
	}

	public class Projector : Behaviour
	{
		public float orthographicSize = 2, aspectRatio = 1;
		public Material material;
	}

	public static class Gizmos
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; }
		/// <summary>
		/// Both draw nothing in this stub; in Unity they draw into the Scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }
}
