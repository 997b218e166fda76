// Stand-in for Unity's rendering: cameras, renderers, meshes, materials, textures and sprites hold values only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? _aspect;
		public float orthographicSize = 5f;
		public DepthTextureMode depthTextureMode;
		// Width over height of the screen unless set.
		public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }
		// The first active and enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (var c in Engine.LiveComponents<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		Material _material;
		public Bounds bounds;
		/// <summary>
		/// Unity's getter gives a per-renderer copy of the shared material. Here, when none is set,
		/// it gives a new blank Material with no properties.
		/// </summary>
		public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }

	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh mesh { get => _mesh ?? (_mesh = new Mesh()); set => _mesh = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
	}

	// Properties are kept by name; an unset color reads (0,0,0,0), an unset float 0.
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
		public void SetColor(string name, Color value) => colors[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
		public void SetFloat(string name, float value) => floats[name] = value;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
	/// <summary>
	/// The depth argument is dropped here, while Unity's RenderTexture keeps it as its depth.
	/// </summary>
	public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		Sprite() { }
		/// <summary>
		/// The rect and pivot arguments are dropped here, while Unity's sprite keeps them as its
		/// rect and pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class TextMesh : Component { public string text; }

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	// The host sets the display's values.
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 320f;
	}
}
