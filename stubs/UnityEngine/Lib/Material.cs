// Stand-in for Unity's Shader, Material, Renderer and MeshRenderer (engine stand-in): materials hold their properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		private Shader(string name) { this.name = name; }

		// Every name gives one shared shader of that name (there are no shader programs here).
		public static Shader Find(string name)
		{
			if (name == null) {
				return null;
			}
			Shader s;
			// An unknown name makes and keeps a new shader in this stub, unlike Unity's
			// Shader.Find, which returns null when it has no shader of that name.
			if (!s_shaders.TryGetValue(name, out s)) {
				s = new Shader(name);
				s_shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		internal Renderer m_owner;

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		public void SetFloat(string name, float value) { m_floats[name] = value; }
		public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetTexture(string name, Texture value) { m_textures[name] = value; }
	}

	public class Renderer : Component
	{
		[SerializeField] private Material[] m_materials = new Material[0];
		[SerializeField] private int m_sortingOrder;

		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }

		// The first read makes this renderer's own copy, as Unity; a renderer with none gets a default one.
		public Material material
		{
			get
			{
				if (m_materials.Length == 0) {
					m_materials = new Material[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
				}
				return Own(0);
			}
			set
			{
				if (m_materials.Length == 0) {
					m_materials = new Material[1];
				}
				m_materials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] res = new Material[m_materials.Length];
				for (int i = 0; i < res.Length; i++) {
					res[i] = Own(i);
				}
				return res;
			}
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		private Material Own(int i)
		{
			Material m = m_materials[i];
			if (m != null && m.m_owner != this) {
				m = new Material(m) { name = m.name + " (Instance)" };
				m.m_owner = this;
				m_materials[i] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
