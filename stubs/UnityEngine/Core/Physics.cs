// Stand-in for Unity's colliders, Physics2D and LayerMask (engine stand-in): the world-space box of a
// BoxCollider, point queries against Collider2D, layer names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	// The data gives no centre or size: the box sits on its object and takes the size of an NGUI widget
	// there (NGUI's auto-resize), else 1.
	public class BoxCollider : Collider
	{
		public Vector3 center { get { return Vector3.zero; } }
		public Vector3 size { get { return WidgetSize(m_go); } }

		// The box's corners through the transform.
		public Bounds bounds
		{
			get {
				Vector3 h = size * 0.5f;
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(Vector3.zero - h), Vector3.zero);
				for (int i = 1; i < 8; i++) {
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
				}
				return b;
			}
		}

		private static readonly Dictionary<Type, PropertyInfo[]> s_props = new Dictionary<Type, PropertyInfo[]>();

		// The size of the first component with int properties width and height (an NGUI widget).
		private static Vector3 WidgetSize(GameObject go)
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
			return Vector3.one;
		}
	}

	// No data or script gives a 2D collider a size: it is the point at its position.
	public class Collider2D : Behaviour
	{
		public bool OverlapPoint(Vector2 point)
		{
			Vector3 p = transform.position;
			return point.x == p.x && point.y == p.y;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		// The picture is orthographic, so any cast is a point query at the origin: the collider nearest
		// the camera (lowest z) that holds the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Collider2D best = null;
			foreach (Component c in Engine.s_all) {
				Collider2D col = c as Collider2D;
				if (col != null && col.isActiveAndEnabled && !col.m_destroyed && (layerMask & (1 << col.m_go.layer)) != 0
					&& col.OverlapPoint(origin) && (best == null || col.transform.position.z < best.transform.position.z)) {
					best = col;
				}
			}
			return new RaycastHit2D { collider = best };
		}
	}

	public struct LayerMask
	{
		private static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		private static readonly string[] s_names = new string[32];

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }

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
	}
}
