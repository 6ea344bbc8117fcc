// Stand-in for Unity's serializer and JsonUtility (engine stand-in): which fields are serialized, the
// deep copy behind Instantiate (references inside the copy remapped), and reading/writing JSON values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Serial
	{
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		// Unity's rules: public or [SerializeField], not static, const, readonly or [NonSerialized], of a
		// serializable kind.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] res;
			if (s_fields.TryGetValue(type, out res)) {
				return res;
			}
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				int at = 0;	// base classes' fields first, as Unity writes them
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
						&& IsSerializable(f.FieldType, true)) {
						l.Insert(at++, f);
					}
				}
			}
			return s_fields[type] = l.ToArray();
		}

		internal static FieldInfo Field(Type type, string name)
		{
			foreach (FieldInfo f in Fields(type)) {
				if (f.Name == name) {
					return f;
				}
			}
			return null;
		}

		private static bool IsAtom(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}

		private static Type ElementType(Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1) {
				return t.GetElementType();
			}
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		private static bool IsRecord(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum && !t.IsArray
				&& t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		internal static bool IsSerializable(Type t, bool allowList)
		{
			if (IsAtom(t) || typeof(Object).IsAssignableFrom(t) || IsRecord(t)) {
				return true;
			}
			Type e = ElementType(t);
			return allowList && e != null && IsSerializable(e, false);
		}

		internal static object New(Type t)
		{
			// Like Unity's serializer, a class with no parameterless constructor is made without one.
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				return Activator.CreateInstance(t, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- Instantiate ----

		// Clones the trees together (one map, so references between them are remapped), then puts them in
		// the scene and wakes them.
		internal static GameObject[] CloneGroup(IList<GameObject> originals, Dictionary<object, object> map, bool suffix)
		{
			GameObject[] res = new GameObject[originals.Count];
			List<Component> sources = new List<Component>();
			for (int i = 0; i < res.Length; i++) {
				res[i] = CloneTree(originals[i], map, sources);
			}
			foreach (Component s in sources) {
				Component d = (Component)map[s];
				foreach (FieldInfo f in Fields(s.GetType())) {
					f.SetValue(d, Copy(f.GetValue(s), map, 0));
				}
				Behaviour b = s as Behaviour;
				if (b != null) {
					((Behaviour)d).m_enabled = b.m_enabled;
				}
			}
			foreach (GameObject go in res) {
				if (suffix) {
					go.m_name += "(Clone)";
				}
				Engine.s_roots.Add(go);
				Engine.EnterScene(go);
			}
			foreach (GameObject go in res) {
				if (go.Live) {
					Engine.Activate(go);
				}
			}
			return res;
		}

		private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.m_name, false);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			Transform t = go.m_transform, st = src.m_transform;
			t.m_pos = st.m_pos;
			t.m_rot = st.m_rot;
			t.m_scale = st.m_scale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_components) {
				if (c != st && !c.m_destroyed) {
					map[c] = Engine.Attach(go, (Component)New(c.GetType()));
					sources.Add(c);
				}
			}
			foreach (Transform ch in st.m_children) {
				GameObject cg = CloneTree(ch.m_go, map, sources);
				cg.m_transform.m_parent = t;
				t.m_children.Add(cg.m_transform);
			}
			return go;
		}

		private static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string) {
				return v;
			}
			Object o = v as Object;
			if (o != null) {
				object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (IsAtom(t)) {
				return v;
			}
			Type e = ElementType(t);
			if (e != null) {
				IList src = (IList)v;
				IList dst = t.IsArray ? Array.CreateInstance(e, src.Count) : (IList)New(t);
				for (int i = 0; i < src.Count; i++) {
					if (t.IsArray) {
						dst[i] = Copy(src[i], map, depth);
					} else {
						dst.Add(Copy(src[i], map, depth));
					}
				}
				return dst;
			}
			// Records nested more than eight levels deep are shared with the original instead of
			// copied, while Unity's serializer goes down ten levels before it stops.
			if (!IsRecord(t) || depth > 7) {
				return v;
			}
			object r = New(t);
			foreach (FieldInfo f in Fields(t)) {
				f.SetValue(r, Copy(f.GetValue(v), map, depth + 1));
			}
			return r;
		}

		// As Unity's serializer leaves them: strings, arrays, lists and records are never null.
		internal static void FillNulls(object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType())) {
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null && depth < 7) {
					if (t == typeof(string)) {
						v = "";
					} else if (t.IsArray) {
						v = Array.CreateInstance(t.GetElementType(), 0);
					} else if (ElementType(t) != null || (IsRecord(t) && !t.IsValueType)) {
						v = New(t);
					}
					if (v != null) {
						f.SetValue(obj, v);
					}
				}
				if (v != null && !t.IsValueType && IsRecord(t) && depth < 7) {
					FillNulls(v, depth + 1);
				}
			}
		}

		// ---- reading JSON ----

		// Sets a field (or, when the loader asks, a public settable property) from JSON.
		internal static bool Set(object obj, string key, JsonElement v, Loader.Ctx ctx)
		{
			Type type = obj.GetType();
			FieldInfo f = Field(type, key);
			if (f != null) {
				f.SetValue(obj, Read(v, f.FieldType, ctx, f.GetValue(obj)));
				return true;
			}
			if (ctx == null) {
				return false;
			}
			for (Type t = type; t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0) {
					p.SetValue(obj, Read(v, p.PropertyType, ctx, null));
					return true;
				}
			}
			return false;
		}

		// For the loader (ctx given), a component's "type" names its class, and a key that cannot be set is
		// reported and skipped; JsonUtility ignores unknown keys.
		internal static void Overwrite(object obj, JsonElement json, Loader.Ctx ctx)
		{
			foreach (JsonProperty p in json.EnumerateObject()) {
				if (ctx == null) {
					Set(obj, p.Name, p.Value, null);
				} else if (p.Name != "type" || !(obj is Component)) {
					try {
						if (!Set(obj, p.Name, p.Value, ctx)) {
							ctx.Problem("no field or property '" + p.Name + "' on " + obj.GetType().Name);
						}
					} catch (Exception ex) {
						ctx.Problem(p.Name + " on " + obj.GetType().Name + ": " + ex.Message);
					}
				}
			}
		}

		// A t with the fields of the JSON text s, or a default one when s is null.
		internal static object FromJson(string s, Type t, Loader.Ctx ctx)
		{
			object o = New(t);
			if (s != null) {
				// Malformed text makes JsonDocument.Parse throw a JsonException, where Unity's
				// JsonUtility throws an ArgumentException.
				using (JsonDocument doc = JsonDocument.Parse(s)) {
					Overwrite(o, doc.RootElement, ctx);
				}
			}
			return o;
		}

		private static float[] Floats(JsonElement v)
		{
			float[] f = new float[v.GetArrayLength()];
			int i = 0;
			foreach (JsonElement e in v.EnumerateArray()) {
				f[i++] = e.GetSingle();
			}
			return f;
		}

		private static float At(float[] f, int i, float def) { return i < f.Length ? f[i] : def; }

		internal static object Read(JsonElement v, Type t, Loader.Ctx ctx, object current)
		{
			JsonValueKind k = v.ValueKind;
			if (k == JsonValueKind.Null) {
				return t.IsValueType ? New(t) : null;
			}
			if (t == typeof(string)) {
				return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
			if (t == typeof(bool)) {
				return k == JsonValueKind.True || (k == JsonValueKind.Number && v.GetDouble() != 0);
			}
			if (t.IsEnum) {
				return k == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			}
			if (t.IsPrimitive) {
				return k == JsonValueKind.String ? Convert.ChangeType(v.GetString(), t, System.Globalization.CultureInfo.InvariantCulture)
					: t == typeof(float) || t == typeof(double) ? Convert.ChangeType(v.GetDouble(), t)
					: Convert.ChangeType(v.TryGetInt64(out long n) ? n : (long)v.GetDouble(), t);
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				return k == JsonValueKind.String && ctx != null ? ctx.Reference(v.GetString(), t) : null;
			}
			if (k == JsonValueKind.Array && IsAtom(t)) {
				float[] f = Floats(v);
				if (t == typeof(Vector2)) {
					return new Vector2(At(f, 0, 0f), At(f, 1, 0f));
				}
				if (t == typeof(Vector3)) {
					return new Vector3(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f));
				}
				if (t == typeof(Color)) {
					return new Color(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f), At(f, 3, 1f));
				}
				if (t == typeof(Rect)) {
					return new Rect(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f), At(f, 3, 0f));
				}
			}
			Type e = ElementType(t);
			if (e != null && k == JsonValueKind.Array) {
				IList l = t.IsArray ? Array.CreateInstance(e, v.GetArrayLength()) : (IList)New(t);
				int i = 0;
				foreach (JsonElement x in v.EnumerateArray()) {
					object item = Read(x, e, ctx, null);
					if (t.IsArray) {
						l[i++] = item;
					} else {
						l.Add(item);
					}
				}
				return l;
			}
			if (k == JsonValueKind.String && ctx != null && (IsRecord(t) || t.IsValueType)) {
				return ctx.Record(v.GetString(), t);
			}
			if (k == JsonValueKind.Object && (IsRecord(t) || t.IsValueType)) {
				object r = current ?? New(t);
				Overwrite(r, v, ctx);
				return r;
			}
			if (ctx != null) {
				ctx.Problem("cannot read " + v.GetRawText() + " as " + t.Name);
			}
			return current;
		}

		// ---- writing JSON (JsonUtility's form: enums as numbers, references as instance ids) ----

		internal static string ToJson(object obj, bool pretty)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions {
				Indented = pretty, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				if (obj == null) {
					w.WriteStartObject();
					w.WriteEndObject();
				} else {
					Write(w, obj, obj.GetType(), 0);
				}
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		private static void Write(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) {
				w.WriteStringValue((string)v ?? "");
			} else if (t == typeof(bool)) {
				w.WriteBooleanValue((bool)v);
			} else if (t.IsEnum) {
				w.WriteNumberValue(Convert.ToInt64(v));
			} else if (t == typeof(float)) {
				w.WriteNumberValue((float)v);
			} else if (t == typeof(double)) {
				w.WriteNumberValue((double)v);
			} else if (t.IsPrimitive) {
				w.WriteNumberValue(Convert.ToInt64(v));
			} else if (typeof(Object).IsAssignableFrom(t)) {
				w.WriteStartObject();
				w.WriteNumber("instanceID", v == null ? 0 : ((Object)v).m_id);
				w.WriteEndObject();
			} else if (ElementType(t) != null) {
				w.WriteStartArray();
				if (v != null) {
					foreach (object x in (IList)v) {
						Write(w, x, ElementType(t), depth);
					}
				}
				w.WriteEndArray();
			} else {
				w.WriteStartObject();
				// Past eight levels of nesting a record is written as an empty object, while
				// Unity's limit is ten levels.
				if (depth <= 7) {
					object r = v ?? New(t);
					foreach (FieldInfo f in Fields(r.GetType())) {
						w.WritePropertyName(f.Name);
						Write(w, f.GetValue(r), f.FieldType, depth + 1);
					}
				}
				w.WriteEndObject();
			}
		}
	}
}

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj, bool prettyPrint) { return Serial.ToJson(obj, prettyPrint); }
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		// Unknown keys are ignored.
		public static object FromJson(string json, Type type) { return string.IsNullOrEmpty(json) ? null : Serial.FromJson(json, type, null); }
	}
}
