// Stand-in for Unity's renderers, Material, Shader, Mesh, MeshFilter and GL (engine not available here): nothing is drawn; the textures, sprites and meshes given are kept.

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
		}

		// Unity 4-era constructor from shader source text.
		public Material(string contents)
		{
		}

		public Material(Material source)
		{
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Texture mainTexture { get; set; }

		// No colour is set on any material here: Unity's default, white.
		public Color color { get { return Color.white; } }

		public bool SetPass(int pass) { return true; }

		internal override Object InstantiateCopy()
		{
			return new Material(this);
		}
	}

	public class Renderer : Component
	{
		Material own;

		// As in Unity, reading material gives this renderer its own material.
		public Material material
		{
			get
			{
				if (own == null)
				{
					own = new Material((Shader)null);
				}
				return own;
			}
			set { own = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		Vector3[] norms = new Vector3[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Bounds bounds { get; set; }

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

		internal override Object InstantiateCopy()
		{
			return new Mesh { verts = verts, uvs = uvs, tris = tris, norms = norms, bounds = bounds };
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshField;

		// As in Unity, reading mesh when none is set gives this filter a new, empty one.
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
	}

	// Immediate-mode drawing: nothing is drawn.
	public static class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(UnityEngine.Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void IssuePluginEvent(System.IntPtr callback, int eventID) { }
	}
}
