// Stand-in for UnityEngine.Renderer, MeshRenderer, MeshFilter, Material, Shader, Texture, Texture2D, Sprite, Font and
// ParticleSystem (Unity engine): plain holders. Nothing is drawn; they keep what the game writes so it reads it back.
// Shader globals are output only: SetGlobalFloat keeps nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		[SerializeField] private string m_SortingLayerName = "Default";
		[SerializeField] private int m_SortingOrder;
		// Which slots already hold this renderer's own copy (made by `material`/`materials`, as Unity does).
		private bool[] instanced;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials == null || m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
				instanced = null;
			}
		}

		public Material[] sharedMaterials
		{
			get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				instanced = null;
			}
		}

		/// <summary>This renderer's own copy of the first material (made on first use).</summary>
		public Material material
		{
			get
			{
				if (m_Materials == null || m_Materials.Length == 0)
					return null;
				return Instance(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				int n = m_Materials == null ? 0 : m_Materials.Length;
				var result = new Material[n];
				for (int i = 0; i < n; i++)
					result[i] = Instance(i);
				return result;
			}
			set { sharedMaterials = value; }
		}

		private Material Instance(int index)
		{
			if (instanced == null || instanced.Length != m_Materials.Length)
				instanced = new bool[m_Materials.Length];
			if (!instanced[index] && m_Materials[index] != null)
			{
				Material copy = new Material(m_Materials[index]);
				copy.name = m_Materials[index].name + " (Instance)";
				m_Materials[index] = copy;
				instanced[index] = true;
			}
			return m_Materials[index];
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>Same mesh as sharedMesh (the stand-in makes no per-filter copy).</summary>
		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>A shader of that name (every name is found: shaders are not loaded).</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				found[name] = shader;
			}
			return shader;
		}

		public static void SetGlobalFloat(string name, float value)
		{
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private int queue = -1;

		/// <summary>A blank material (the asset loader's placeholder).</summary>
		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			queue = source.queue;
			name = source.name;
			foreach (var pair in source.floats)
				floats[pair.Key] = pair.Value;
			foreach (var pair in source.colors)
				colors[pair.Key] = pair.Value;
			foreach (var pair in source.textures)
				textures[pair.Key] = pair.Value;
		}

		public Shader shader { get; set; }

		/// <summary>The queue set on the material, else the geometry queue (2000).</summary>
		public int renderQueue
		{
			get { return queue < 0 ? 2000 : queue; }
			set { queue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetInt(string name, int value) { floats[name] = value; }

		public int GetInt(string name) { return (int)GetFloat(name); }

		public void SetColor(string name, Color value) { colors[name] = value; }

		public Color GetColor(string name)
		{
			Color value;
			return colors.TryGetValue(name, out value) ? value : new Color(1f, 1f, 1f, 1f);
		}

		public void SetTexture(string name, Texture value) { textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture value;
			return textures.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>Nothing is drawn; reports success.</summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		private Color[] pixels = new Color[0];
		private byte[] encoded;

		/// <summary>A 0x0 texture (the asset loader's placeholder).</summary>
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		/// <summary>The image file bytes last given to LoadImage (the stand-in does not decode pixels).</summary>
		internal byte[] EncodedBytes { get { return encoded; } }

		public Color GetPixel(int x, int y)
		{
			if (m_Width <= 0 || m_Height <= 0)
				return new Color(0f, 0f, 0f, 0f);
			// Repeat wrap, Unity's default for a new texture.
			x = ((x % m_Width) + m_Width) % m_Width;
			y = ((y % m_Height) + m_Height) % m_Height;
			return pixels[y * m_Width + x];
		}

		public void Apply()
		{
		}

		/// <summary>
		/// Keeps the bytes and returns true; a PNG's size is read from its header (pixels are not decoded and read as
		/// clear).
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			encoded = data;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				Resize(BigEndian(data, 16), BigEndian(data, 20));
			return true;
		}

		private void Resize(int width, int height)
		{
			m_Width = width < 0 ? 0 : width;
			m_Height = height < 0 ? 0 : height;
			pixels = new Color[m_Width * m_Height];
		}

		private static int BigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}

	public class Sprite : Object
	{
	}

	public class Font : Object
	{
	}

	public class ParticleSystem : Component
	{
		private bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }

		public void Play(bool withChildren) { playing = true; }

		public void Stop() { playing = false; }

		public void Stop(bool withChildren) { playing = false; }

		public void Clear()
		{
		}
	}
}
