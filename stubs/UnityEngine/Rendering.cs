// Stand-in for the Unity engine: rendering types that keep their values and draw nothing.
namespace UnityEngine
{
	/// <summary>
	/// Rendering types keep the values set on them and draw nothing.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material mat;
		[System.NonSerialized] bool ownMaterial;

		public Material sharedMaterial { get { return mat; } set { mat = value; ownMaterial = false; } }
		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get { if (!ownMaterial && mat != null) { mat = new Material(mat); ownMaterial = true; } return mat; }
			set { mat = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class LineRenderer : Renderer
	{
		internal float startWidth = 1, endWidth = 1;
		internal Color startColor = Color.white, endColor = Color.white;
		internal Vector3[] positions = new Vector3[0];

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Material : Object
	{
		internal Shader shader;
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public Material(Shader shader) { this.shader = shader; }
		internal Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name + " (Instance)"; }
	}

	public sealed class Shader : Object
	{
		Shader() { }
		/// <summary>
		/// Gives a new shader for any name, where Unity gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		Vector4[] tans = new Vector4[0];
		int[] tris = new int[0];
		internal Vector3 boundsMin, boundsMax;

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
		public Vector3[] normals { get { return Copy(norms); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
		public Color[] colors { set { cols = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
		public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); } }

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tans = new Vector4[0]; tris = new int[0];
			boundsMin = boundsMax = Vector3.zero;
		}

		// Each vertex gets the normalized, area-weighted sum of the (clockwise-front) normals of its triangles.
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				Vector3 f = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		public void RecalculateBounds()
		{
			boundsMin = boundsMax = verts.Length > 0 ? verts[0] : Vector3.zero;
			foreach (Vector3 v in verts) { boundsMin = Vector3.Min(boundsMin, v); boundsMax = Vector3.Max(boundsMax, v); }
		}
	}

	public class MeshFilter : Component
	{
		/// <summary>
		/// Reading mesh gives the shared mesh itself, where Unity's MeshFilter.mesh gives the
		/// filter its own copy on first read.
		/// </summary>
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1;
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public sealed class GL
	{
		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public sealed class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		/// <summary>
		/// Returns the value unchanged and draws nothing, unlike Unity, where the user can drag the
		/// slider.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f);
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300;
		public static FogMode fogMode { get; set; }

		internal static void Reset()
		{
			fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f); fogDensity = 0.01f;
			fogStartDistance = 0; fogEndDistance = 300; fogMode = default(FogMode);
		}
	}

	/// <summary>
	/// Has no members, so default(FogMode) is 0, which is none of Unity's fog modes.
	/// </summary>
	public enum FogMode { }

	public enum CameraClearFlags { Color = 2 }
}
