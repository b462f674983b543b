// Stand-in for UnityEngine's drawing surface (Renderer and its kinds, Material, MaterialPropertyBlock,
// Shader, Texture, Texture2D, RenderTexture, Mesh, MeshFilter, Light, Projector): each draws nothing
// and holds the values that are read back from it (see README, stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public bool enabled = true;
		Material m_material;

		// Reading material gives this renderer its own copy of the shared material, once, as in Unity.
		public Material material
		{
			get
			{
				if (m_material != null && m_material.m_owner != this)
					m_material = new Material(m_material) { m_owner = this };
				return m_material;
			}
		}

		public Material sharedMaterial
		{
			get { return m_material; }
			set { m_material = value; }
		}

		// No mesh is drawn: the bounds are the point where the renderer stands.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}

	public partial class MeshRenderer : Renderer { }

	public partial class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;

		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public partial class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public sealed partial class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];

		// The arrays are copied in and out, as Unity's are.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
		}

		// No triangles are held, so there are no normals to work out.
		public void RecalculateNormals() { }
	}

	public partial class Material : Object
	{
		// The renderer whose own copy this is (see Renderer.material).
		internal Renderer m_owner;
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		Material() { }

		public Material(Material source)
		{
			name = source.name;
			m_props = new Dictionary<string, object>(source.m_props);
		}

		public Material(Shader shader) { }

		T Get<T>(string name, T fallback) { object v; return m_props.TryGetValue(name, out v) ? (T)v : fallback; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST", new Vector2(1f, 1f)); } set { m_props["_MainTex_ST"] = value; } }

		public void SetColor(string propertyName, Color color) { m_props[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, new Color(1f, 1f, 1f, 1f)); }
		public void SetVector(string propertyName, Vector4 vector) { m_props[propertyName] = vector; }
		public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }

		public void EnableKeyword(string keyword) { }
	}

	public sealed partial class MaterialPropertyBlock
	{
		public void Clear() { }
		public void AddColor(string name, Color value) { }
		public void AddVector(string name, Vector4 value) { }
		public void AddFloat(string name, float value) { }
	}

	public sealed partial class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;
		public int maximumLOD = int.MaxValue;

		public static void SetGlobalColor(string propertyName, Color color) { }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { }
		public static void SetGlobalFloat(string propertyName, float value) { }
		public static void SetGlobalTexture(string propertyName, Texture tex) { }
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { }

		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }

		// A clean engine (EngineLoop.Reset): no LOD limit.
		internal static void Reset()
		{
			globalMaximumLOD = int.MaxValue;
		}
	}

	public partial class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
	}

	public sealed partial class Texture2D : Texture
	{
		Texture2D() { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
		}

		// Reads the size from a PNG or JPEG header; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24)
				return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				m_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						m_height = (data[i + 5] << 8) | data[i + 6];
						m_width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public sealed partial class RenderTexture : Texture
	{
		public bool isPowerOfTwo;

		RenderTexture() { }

		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
		}
	}

	public sealed partial class Light : Behaviour { }

	public sealed partial class Projector : Behaviour
	{
		public Material material;
	}

	public enum FilterMode { Bilinear = 1 }
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
}
