// Stand-in for Unity's asset loading (engine stand-in): prefab, scene and bundle JSON (stubs/README.md)
// into objects, Resources, AssetBundle, and placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Loader
	{
		// Where files come from: src/Resources, or the files of one bundle.
		internal sealed class Source
		{
			private readonly Dictionary<string, string> m_files;	// a bundle's: full path -> content
			private readonly Dictionary<string, string> m_names = new Dictionary<string, string>();	// lower-case path or file name -> full path
			internal readonly Dictionary<string, Object> m_cache = new Dictionary<string, Object>();

			internal Source(Dictionary<string, string> files)
			{
				m_files = files;
				if (files != null) {
					foreach (string k in files.Keys) {
						string low = k.ToLowerInvariant();
						m_names.TryAdd(low, k);
						m_names.TryAdd(low.Substring(low.LastIndexOf('/') + 1), k);
					}
				}
			}

			// The file's own name (the key for caching), or null when it is missing.
			internal string Find(string path, string ext)
			{
				if (m_files == null) {
					return !path.StartsWith("/") && File.Exists(Host.DataRoot + "/Resources/" + path + ext) ? path + ext : null;
				}
				string k;
				if (m_names.TryGetValue((path + ext).ToLowerInvariant(), out k)
					|| (ext == ".json" && m_names.TryGetValue((path + ".prefab").ToLowerInvariant(), out k))) {
					return k;
				}
				return null;
			}

			internal string Read(string key) { return m_files == null ? File.ReadAllText(Host.DataRoot + "/Resources/" + key) : m_files[key]; }
		}

		// One file being read: its nodes (for "#path" references) and its folder (for "asset:").
		internal sealed class Ctx
		{
			internal readonly Source m_src;
			internal readonly string m_path;
			internal GameObject m_root;
			internal List<GameObject> m_roots;	// a scene's roots
			private readonly List<KeyValuePair<Component, JsonElement>> m_pending = new List<KeyValuePair<Component, JsonElement>>();

			internal Ctx(Source src, string path)
			{
				m_src = src;
				m_path = path;
			}

			private string Dir { get { int i = m_path.LastIndexOf('/'); return i < 0 ? "" : m_path.Substring(0, i + 1); } }

			internal void Problem(string message) { Engine.Error(new FormatException(m_path + ": " + message)); }

			internal GameObject Build(JsonElement n, Transform parent)
			{
				JsonElement e;
				GameObject go = new GameObject(n.TryGetProperty("name", out e) ? e.GetString() : "GameObject", false);
				go.m_activeSelf = !n.TryGetProperty("active", out e) || e.GetBoolean();
				go.layer = n.TryGetProperty("layer", out e) ? e.GetInt32() : 0;
				go.tag = n.TryGetProperty("tag", out e) ? e.GetString() : "Untagged";
				Transform t = go.m_transform;
				if (n.TryGetProperty("position", out e)) {
					t.m_pos = (Vector3)Serial.Read(e, typeof(Vector3), this, null);
				}
				if (n.TryGetProperty("scale", out e)) {
					t.m_scale = (Vector3)Serial.Read(e, typeof(Vector3), this, null);
				}
				if (n.TryGetProperty("rotation", out e)) {
					t.m_rot = Quaternion.Euler((Vector3)Serial.Read(e, typeof(Vector3), this, null));
				}
				if (parent != null) {
					t.m_parent = parent;
					parent.m_children.Add(t);
				}
				if (n.TryGetProperty("components", out e)) {
					foreach (JsonElement spec in e.EnumerateArray()) {
						string tn = spec.GetProperty("type").GetString();
						Type ct = FindType(tn);
						if (ct == null || !typeof(Component).IsAssignableFrom(ct)) {
							Problem("unknown component type " + tn);
							continue;
						}
						Component c = ct == typeof(Transform) ? t : Engine.Attach(go, (Component)Serial.New(ct));
						m_pending.Add(new KeyValuePair<Component, JsonElement>(c, spec));
					}
				}
				if (n.TryGetProperty("children", out e)) {
					foreach (JsonElement child in e.EnumerateArray()) {
						Build(child, t);
					}
				}
				return go;
			}

			// Fields are set once every node exists, so references may point forward.
			internal void Apply()
			{
				foreach (KeyValuePair<Component, JsonElement> kv in m_pending) {
					Serial.Overwrite(kv.Key, kv.Value, this);
				}
				foreach (KeyValuePair<Component, JsonElement> kv in m_pending) {
					Serial.FillNulls(kv.Key, 0);
					foreach (RequireComponent r in kv.Key.GetType().GetCustomAttributes(typeof(RequireComponent), true)) {
						if (kv.Key.m_go.GetComponent(r.m_Type0) == null) {
							Serial.FillNulls(kv.Key.m_go.AddComponent(r.m_Type0), 0);
						}
					}
				}
			}

			// "res:Path" is in src/Resources, "asset:Name" beside this file.
			private bool Locate(string s, out Source src, out string path)
			{
				src = s.StartsWith("res:") ? s_res : m_src;
				path = s.StartsWith("res:") ? s.Substring(4) : s.StartsWith("asset:") ? Dir + s.Substring(6) : null;
				return path != null;
			}

			internal Object Reference(string s, Type t)
			{
				Source src;
				string path;
				if (s.StartsWith("#")) {
					return Node(s.Substring(1), t);
				}
				if (Locate(s, out src, out path)) {
					return Asset(src, path, t);
				}
				Problem("bad reference " + s);
				return null;
			}

			// "res:Path" or "asset:Name" for a [Serializable] class: that .json file, or a default instance.
			internal object Record(string s, Type t)
			{
				Source src;
				string path;
				string key = Locate(s, out src, out path) ? src.Find(path, ".json") : null;
				return Serial.FromJson(key == null ? null : src.Read(key), t, new Ctx(src, path));
			}

			private Object Node(string path, Type t)
			{
				string typeName = null;
				int colon = path.LastIndexOf(':');
				if (colon >= 0) {
					typeName = path.Substring(colon + 1);
					path = path.Substring(0, colon);
				}
				GameObject go = null;
				if (m_roots == null) {
					go = path == "" || m_root == null ? m_root : m_root.m_transform.Find(path)?.m_go;
				} else {
					string[] parts = path.Split(new char[] { '/' }, 2);
					go = m_roots.Find(r => r.m_name == parts[0]);
					if (go != null && parts.Length > 1) {
						go = go.m_transform.Find(parts[1])?.m_go;
					}
				}
				Object res = go == null ? null : typeName != null ? go.GetComponent(FindType(typeName) ?? typeof(void))
					: t.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(t);
				if (res == null || !t.IsInstanceOfType(res)) {
					Problem("no " + t.Name + " at #" + path + (typeName != null ? ":" + typeName : ""));
					return null;
				}
				return res;
			}
		}

		internal static readonly Source s_res = new Source(null);
		private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		private static bool s_loadedAll;

		// A class by full name (global or Namespace.Class) in any assembly, the engine's by its short name.
		internal static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) {
				return t;
			}
			t = Search(name);
			if (t == null && !s_loadedAll) {
				s_loadedAll = true;
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) {
					try {
						Assembly.Load(AssemblyName.GetAssemblyName(dll));
					} catch (Exception) {
					}
				}
				t = Search(name);
			}
			return s_types[name] = t;
		}

		private static Type Search(string name)
		{
			foreach (string n in new string[] { name, "UnityEngine." + name }) {
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type t = a.GetType(n);
					if (t != null) {
						return t;
					}
				}
			}
			return null;
		}

		internal static GameObject Prefab(Source src, string path)
		{
			string key = src.Find(path, ".json");
			Object cached;
			if (key == null) {
				return null;
			}
			if (src.m_cache.TryGetValue(key, out cached)) {
				return (GameObject)cached;
			}
			GameObject go = null;
			using (JsonDocument doc = JsonDocument.Parse(src.Read(key))) {
				JsonElement r = doc.RootElement;
				if (r.ValueKind == JsonValueKind.Object && (r.TryGetProperty("components", out _) || r.TryGetProperty("children", out _))) {
					Ctx ctx = new Ctx(src, path);
					go = ctx.m_root = ctx.Build(r, null);
					src.m_cache[key] = go;
					ctx.Apply();
				}
			}
			src.m_cache[key] = go;
			return go;
		}

		// One object per file and type (a missing file gives its placeholder once).
		private static Object Cached(Source src, string path, string ext, Type t, Func<string, Object> make)
		{
			string file = src.Find(path, ext), key = (file ?? path + ext) + ":" + t.FullName;
			Object o;
			if (!src.m_cache.TryGetValue(key, out o)) {
				o = make(file == null ? null : src.Read(file));
				if (o != null) {
					o.m_asset = true;
					o.name = path.Substring(path.LastIndexOf('/') + 1);
				}
				src.m_cache[key] = o;
			}
			return o;
		}

		// An asset by path (no extension) for the wanted type; missing art gives a placeholder when that
		// type is asked for, a missing prefab or text gives null.
		internal static Object Asset(Source src, string path, Type t)
		{
			bool any = t == typeof(Object);
			if (any || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
				GameObject go = Prefab(src, path);
				if (go != null || !any) {
					return go == null || t.IsInstanceOfType(go) ? go : go.GetComponent(t);
				}
			}
			if (t.IsAssignableFrom(typeof(TextAsset)) && (!any || src.Find(path, ".txt") != null)) {
				return Cached(src, path, ".txt", typeof(TextAsset), s => s == null ? null : new TextAsset(s));
			}
			if (t.IsAssignableFrom(typeof(Texture2D)) && (!any || src.Find(path, ".tex.json") != null)) {
				return Cached(src, path, ".tex.json", typeof(Texture2D), Texture);
			}
			if (t.IsAssignableFrom(typeof(AudioClip)) && (!any || src.Find(path, ".clip.json") != null)) {
				return Cached(src, path, ".clip.json", typeof(AudioClip), s => {
					float len = 1f;
					if (s != null) {
						using (JsonDocument doc = JsonDocument.Parse(s)) {
							len = doc.RootElement.GetProperty("length").GetSingle();
						}
					}
					return new AudioClip(len);
				});
			}
			if (t == typeof(Material)) {
				return Cached(src, path, ".mat", t, s => new Material(Shader.Find("Standard")));
			}
			// Any other asset class (e.g. skeleton data): its fields from Path.json, or a default instance.
			if (!any && !t.IsAbstract && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) {
				return Cached(src, path, ".json", t, s => (Object)Serial.FromJson(s, t, new Ctx(src, path)));
			}
			return null;
		}

		// {"width", "height", "fill", "rects": [{"rect": [x, y, w, h], "color"}]}, or a blank 4x4 white.
		private static Texture2D Texture(string json)
		{
			if (json == null) {
				Texture2D blank = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				blank.SetPixels(Array.ConvertAll(new Color[16], c => Color.white));
				blank.Apply();
				return blank;
			}
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				JsonElement r = doc.RootElement, e;
				int w = r.GetProperty("width").GetInt32(), h = r.GetProperty("height").GetInt32();
				Color fill = r.TryGetProperty("fill", out e) ? (Color)Serial.Read(e, typeof(Color), null, null) : Color.white;
				Color[] px = new Color[w * h];
				for (int i = 0; i < px.Length; i++) {
					px[i] = fill;
				}
				if (r.TryGetProperty("rects", out e)) {
					foreach (JsonElement spec in e.EnumerateArray()) {
						Rect rc = (Rect)Serial.Read(spec.GetProperty("rect"), typeof(Rect), null, null);
						Color c = (Color)Serial.Read(spec.GetProperty("color"), typeof(Color), null, null);
						for (int y = Math.Max(0, (int)rc.y); y < Math.Min(h, (int)(rc.y + rc.height)); y++) {
							for (int x = Math.Max(0, (int)rc.x); x < Math.Min(w, (int)(rc.x + rc.width)); x++) {
								px[y * w + x] = c;
							}
						}
					}
				}
				Texture2D tex = new Texture2D(w, h, TextureFormat.ARGB32, false);
				tex.SetPixels(px);
				tex.Apply();
				return tex;
			}
		}

		// src/Scenes/<name>.json: everything but DontDestroyOnLoad objects goes, then the roots are made.
		internal static void LoadScene(string name)
		{
			string file = Host.DataRoot + "/Scenes/" + name + ".json";
			if (!File.Exists(file)) {
				Engine.Error(new ArgumentException("Scene '" + name + "' couldn't be loaded: " + file + " is missing."));
				return;
			}
			foreach (GameObject go in Engine.s_roots.ToArray()) {
				if (!go.m_keep) {
					Engine.DestroyNow(go);
				}
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
				JsonElement r = doc.RootElement, e;
				Dictionary<int, string> layers = new Dictionary<int, string>();
				if (r.TryGetProperty("layers", out e)) {
					foreach (JsonProperty p in e.EnumerateObject()) {
						layers[int.Parse(p.Name)] = p.Value.GetString();
					}
				}
				LayerMask.Reset(layers);
				Ctx ctx = new Ctx(s_res, "Scenes/" + name) { m_roots = new List<GameObject>() };
				foreach (JsonElement n in r.GetProperty("roots").EnumerateArray()) {
					ctx.m_roots.Add(ctx.Build(n, null));
				}
				ctx.Apply();
				Serial.CloneGroup(ctx.m_roots, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), false);
			}
		}

		internal static void Reset()
		{
			s_res.m_cache.Clear();
			LayerMask.Reset(null);
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>
		/// Asking for a specific type that is missing gives a placeholder for a texture, audio
		/// clip, material or other asset class. Unity's Resources.Load gives null for these. Only a
		/// missing prefab or text asset, or any missing path asked for as Object, gives null here
		/// too.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) { return Loader.Asset(Loader.s_res, path, systemTypeInstance); }

		/// <summary>
		/// The asset is loaded within this call, not over later frames as in Unity.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_asset = Load(path, type) }; }

		// Nothing to free here; the operation completes in the next frame.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// A bundle file is one JSON object from each asset's full path to its content (a node, a JSON
	// document, or a string for text). Names match case-insensitively, by full path or file name.
	public sealed class AssetBundle : Object
	{
		private Loader.Source m_src;
		private string m_first;

		private AssetBundle() { }

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			try {
				Dictionary<string, string> files = new Dictionary<string, string>();
				AssetBundle ab = new AssetBundle();
				using (JsonDocument doc = JsonDocument.Parse(binary)) {
					foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
						files[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
						ab.m_first = ab.m_first ?? p.Name;
					}
				}
				ab.m_src = new Loader.Source(files);
				return ab;
			} catch (Exception e) {
				Debug.LogError("AssetBundle: not a bundle file: " + e.Message);
				return null;
			}
		}

		public Object mainAsset { get { return m_first == null ? null : LoadAsset(m_first); } }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

		public Object LoadAsset(string name, Type type)
		{
			if (m_src == null || name == null) {
				return null;
			}
			if (name.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) {
				name = name.Substring(0, name.Length - 7);
			}
			return Loader.Asset(m_src, name, type);
		}

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		/// <summary>
		/// As with Resources.LoadAsync, the asset is loaded during this call rather than later as
		/// in Unity.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { m_asset = LoadAsset(name, type) }; }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_src != null) {
				foreach (Object o in m_src.m_cache.Values) {
					if (o != null) {
						o.m_destroyed = true;
					}
				}
			}
			m_src = null;
		}
	}
}
