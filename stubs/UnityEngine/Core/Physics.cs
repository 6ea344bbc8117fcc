// Stand-in for Unity's colliders, Physics, Physics2D and LayerMask (engine stand-in): ray and point
// queries against the world-space boxes of BoxCollider and BoxCollider2D; layer names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Hittable(int layerMask)
		{
			return m_Enabled && !m_destroyed && m_go.Live && (layerMask & (1 << m_go.layer)) != 0;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		// Left at zero, the box takes the size of an NGUI widget on the object (NGUI's auto-resize).
		public Vector3 size
		{
			get { return m_Size != Vector3.zero ? m_Size : WidgetSize.Of(m_go, Vector3.one); }
			set { m_Size = value; }
		}
		public override Bounds bounds { get { return WidgetSize.WorldBox(transform, m_Center, size); } }
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Offset;
		[SerializeField] private Vector2 m_Size;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public Vector2 size
		{
			get { return m_Size != Vector2.zero ? m_Size : (Vector2)WidgetSize.Of(m_go, Vector3.one); }
			set { m_Size = value; }
		}
		public override Bounds bounds { get { return WidgetSize.WorldBox(transform, m_Offset, size); } }
	}

	internal static class WidgetSize
	{
		private static readonly Dictionary<Type, PropertyInfo[]> s_props = new Dictionary<Type, PropertyInfo[]>();

		// The size of the first component with int properties width and height (an NGUI widget).
		internal static Vector3 Of(GameObject go, Vector3 fallback)
		{
			foreach (Component c in go.m_components) {
				PropertyInfo[] p;
				Type t = c.GetType();
				if (!s_props.TryGetValue(t, out p)) {
					PropertyInfo w = Array.Find(t.GetProperties(), x => x.Name == "width");
					PropertyInfo h = Array.Find(t.GetProperties(), x => x.Name == "height");
					s_props[t] = p = w != null && h != null && w.PropertyType == typeof(int) && h.PropertyType == typeof(int) ? new PropertyInfo[] { w, h } : null;
				}
				if (p != null) {
					return new Vector3((int)p[0].GetValue(c), (int)p[1].GetValue(c), 0f);
				}
			}
			return fallback;
		}

		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
			for (int i = 1; i < 8; i++) {
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			}
			return b;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask)) {
				if (!any || h.distance < hitInfo.distance) {
					hitInfo = h;
					any = true;
				}
			}
			return any;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> res = new List<RaycastHit>();
			foreach (Component c in Engine.s_all) {
				Collider col = c as Collider;
				float d;
				if (col != null && col.Hittable(layerMask) && Hit(col.bounds, ray, out d) && d <= maxDistance) {
					res.Add(new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d });
				}
			}
			return res.ToArray();
		}

		// Slab test; flat boxes (a widget's zero depth) are hit where the ray crosses their plane.
		private static bool Hit(Bounds b, Ray r, out float dist)
		{
			double lo = 0, hi = double.PositiveInfinity;
			Vector3 min = b.min, max = b.max, o = r.origin, d = r.direction;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9) {
					if (o[i] < min[i] || o[i] > max[i]) {
						dist = 0f;
						return false;
					}
					continue;
				}
				double t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				lo = Math.Max(lo, Math.Min(t1, t2));
				hi = Math.Min(hi, Math.Max(t1, t2));
			}
			dist = (float)lo;
			return lo <= hi + 1e-6;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;

		// The picture is orthographic, so any cast is a point query at the origin: the collider nearest
		// the camera (lowest z) that holds the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Collider2D c = OverlapPoint(origin, layerMask);
			return c == null ? new RaycastHit2D() : new RaycastHit2D { collider = c, point = origin };
		}

		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			Collider2D best = null;
			foreach (Component c in Engine.s_all) {
				Collider2D col = c as Collider2D;
				if (col != null && col.isActiveAndEnabled && !col.m_destroyed && (layerMask & (1 << col.m_go.layer)) != 0
					&& col.OverlapPoint(point) && (best == null || col.transform.position.z < best.transform.position.z)) {
					best = col;
				}
			}
			return best;
		}
	}

	public struct LayerMask
	{
		private static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		internal static readonly string[] s_names = new string[32];

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) {
				int l = NameToLayer(n);
				if (l >= 0) {
					mask |= 1 << l;
				}
			}
			return mask;
		}

		// The built-in names, plus those a scene lists.
		internal static void Reset(IDictionary<int, string> scene)
		{
			Array.Clear(s_names, 0, 32);
			Array.Copy(s_builtIn, s_names, s_builtIn.Length);
			if (scene != null) {
				foreach (KeyValuePair<int, string> kv in scene) {
					s_names[kv.Key] = kv.Value;
				}
			}
		}

		static LayerMask() { Reset(null); }
	}
}
