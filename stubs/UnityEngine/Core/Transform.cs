// Stand-in for Unity's Transform (engine stand-in): the hierarchy and local/world position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An index out of range in GetChild throws the list's ArgumentOutOfRangeException here, where
	/// Unity throws its own UnityException for a child out of bounds.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_pos;
		internal Quaternion m_rot = Quaternion.identity;
		internal Vector3 m_scale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
			set { m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
			set { m_rot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		/// <summary>
		/// Multiplies the local scales up the chain and ignores rotation, so under a rotated parent
		/// with non-uniform scale this can differ from Unity, which derives lossyScale from the
		/// world matrix.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = m_pos + m_rot * Vector3.Scale(m_scale, p);
			return m_parent == null ? w : m_parent.TransformPoint(w);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(m_rot) * ((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_pos);
			return new Vector3(Div(l.x, m_scale.x), Div(l.y, m_scale.y), Div(l.z, m_scale.z));
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == null) {
				parent = null;	// a destroyed parent counts as none
			}
			if (parent == m_parent) {
				return;
			}
			for (Transform t = parent; t != null; t = t.m_parent) {
				if (t == this) {
					Debug.LogError("Cannot make a transform a child of itself or of its own child.");
					return;
				}
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = m_go.Live;
			if (m_parent != null) {
				m_parent.m_children.Remove(this);
			} else {
				Engine.s_roots.Remove(m_go);
			}
			m_parent = parent;
			if (parent != null) {
				parent.m_children.Add(this);
			} else if (m_go.m_scene) {
				Engine.s_roots.Add(m_go);
			}
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				m_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.LiveChanged(m_go, was);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.m_children) {
					if (c.m_go.m_name == part) {
						next = c;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		// Walks the live child list by index, as Unity's enumerator does.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_children.Count; i++) {
				yield return m_children[i];
			}
		}
	}
}
