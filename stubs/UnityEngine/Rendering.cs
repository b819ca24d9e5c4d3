// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, ParticleRenderer,
// ParticleSystem, Material, Shader, Texture, Texture2D, RenderTexture, Mesh, MeshFilter, CombineInstance, Light,
// RenderSettings, QualitySettings, Gizmos): nothing is drawn; objects hold what is written to them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>The shader of that name; the same name always gives the same shader.</summary>
		public static Shader Find(string name)
		{
			lock (shaders)
			{
				Shader s;
				if (!shaders.TryGetValue(name, out s))
					shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		// the renderer this material was copied for by Renderer.material(s)
		internal Renderer owner;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			foreach (KeyValuePair<string, Color> c in source.colors)
				colors[c.Key] = c.Value;
		}

		/// <summary>Unity's old form that builds a shader from its source text; the text is not compiled here.</summary>
		public Material(string contents) { shader = new Shader(); }

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		/// <summary>The "_Color" property.</summary>
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string name, Color value) { colors[name] = value; }

		/// <summary>The colour last set under that name; white (the usual default of a shader's colour) before that.</summary>
		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : Color.white;
		}

		public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName); }

		public void SetFloat(string name, float value) { }

		public void SetTextureOffset(string name, Vector2 value) { }

		public void SetTextureScale(string name, Vector2 value) { }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Renderer : Component
	{
		Material[] materialList;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		/// <summary>The materials as assets, shared with copies of this renderer; a renderer starts with one blank material.</summary>
		public Material[] sharedMaterials
		{
			get
			{
				if (materialList == null)
					materialList = new Material[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
				return materialList;
			}
			set { materialList = value; }
		}

		public Material sharedMaterial
		{
			get { Material[] m = sharedMaterials; return m.Length > 0 ? m[0] : null; }
			set
			{
				Material[] m = (Material[])sharedMaterials.Clone();
				if (m.Length > 0)
					m[0] = value;
				materialList = m.Length > 0 ? m : new Material[] { value };
			}
		}

		/// <summary>The materials of this renderer alone: on first use each shared one is replaced by a copy, as Unity does.</summary>
		public Material[] materials
		{
			get
			{
				Material[] m = sharedMaterials;
				bool own = true;
				foreach (Material x in m)
					own &= x == null || x.owner == this;
				if (!own)
				{
					m = (Material[])m.Clone();
					for (int i = 0; i < m.Length; i++)
						if (m[i] != null && m[i].owner != this)
							m[i] = new Material(m[i]) { name = m[i].name + " (Instance)", owner = this };
					materialList = m;
				}
				return m;
			}
			set { materialList = value; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}

		/// <summary>Nothing is drawn, so the renderer is a point at its transform.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds { get; set; }
	}

	public class ParticleRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public bool enableEmission { get; set; } = true;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		/// <summary>Nothing is drawn, so the combined geometry is not built.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { }

		public void Optimize() { }

		public void RecalculateNormals() { }

		public void RecalculateBounds() { }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public float intensity { get; set; } = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }

		/// <summary>One quality level, the first.</summary>
		public static int GetQualityLevel() { return 0; }
	}

	/// <summary>Editor drawing aids: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
