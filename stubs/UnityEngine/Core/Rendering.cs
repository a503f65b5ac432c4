// Stand-in for Unity's renderers, Material, Shader, Mesh, MeshFilter and GL (engine not available here): nothing is drawn, the values given are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		internal string source;

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		public static int PropertyToID(string name)
		{
			return name.GetHashCode();
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		// Unity 4-era constructor from shader source text.
		public Material(string contents)
		{
			shader = new Shader { source = contents, name = contents };
		}

		public Material(Material source)
		{
			shader = source.shader;
			foreach (KeyValuePair<string, object> e in source.props)
			{
				props[e.Key] = e.Value;
			}
			name = source.name;
		}

		public Shader shader { get; set; }
		public int passCount { get { return 1; } }

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public bool HasProperty(string name) { return props.ContainsKey(name) || name == "_MainTex" || name == "_Color"; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return props.TryGetValue(name, out object v) ? (Color)v : Color.white; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return props.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public bool SetPass(int pass) { return true; }

		internal override Object InstantiateCopy()
		{
			return new Material(this);
		}
	}

	public class Renderer : Component
	{
		Material shared;
		Material own;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (own == null)
				{
					own = shared == null ? new Material((Shader)null) : new Material(shared);
					shared = own;
				}
				return own;
			}
			set
			{
				own = value;
				shared = value;
			}
		}

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; own = null; }
		}

		public Material[] materials
		{
			get { return new[] { material }; }
			set { material = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Material[] sharedMaterials
		{
			get { return new[] { shared }; }
			set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, s);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		Vector3[] norms = new Vector3[0];
		Color[] cols = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			verts = new Vector3[0];
			uvs = new Vector2[0];
			tris = new int[0];
			norms = new Vector3[0];
			cols = new Color[0];
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		// Flat normals facing -z (toward the camera), one per vertex.
		public void RecalculateNormals()
		{
			norms = new Vector3[verts.Length];
			for (int i = 0; i < norms.Length; i++)
			{
				norms[i] = Vector3.back;
			}
		}

		public void MarkDynamic() { }

		internal override Object InstantiateCopy()
		{
			Mesh m = new Mesh { verts = verts, uvs = uvs, tris = tris, norms = norms, cols = cols, bounds = bounds };
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshField;

		// As in Unity, reading mesh gives this filter its own copy of a shared one.
		public Mesh mesh
		{
			get
			{
				if (meshField == null)
				{
					meshField = new Mesh();
				}
				return meshField;
			}
			set { meshField = value; }
		}

		public Mesh sharedMesh
		{
			get { return meshField; }
			set { meshField = value; }
		}
	}

	// Immediate-mode drawing: nothing is drawn; the last primitive's vertices are kept.
	public static class GL
	{
		public const int LINES = 1;
		public const int LINE_STRIP = 2;
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;

		internal static readonly List<Vector3> vertices = new List<Vector3>();
		internal static int mode;
		internal static UnityEngine.Color color = UnityEngine.Color.white;

		public static void Begin(int m)
		{
			mode = m;
			vertices.Clear();
		}

		public static void End() { }
		public static void Color(UnityEngine.Color c) { color = c; }
		public static void Vertex3(float x, float y, float z) { vertices.Add(new Vector3(x, y, z)); }
		public static void Vertex(Vector3 v) { vertices.Add(v); }
		public static void TexCoord2(float x, float y) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { }
		public static void LoadPixelMatrix() { }
		public static void Clear(bool clearDepth, bool clearColor, UnityEngine.Color backgroundColor) { }
		public static void IssuePluginEvent(System.IntPtr callback, int eventID) { }
		public static void IssuePluginEvent(int eventID) { }
	}
}
