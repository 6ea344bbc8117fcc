// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (engine stand-in): ids, Unity's
// null test for destroyed objects, Instantiate (deep clone), Destroy at the end of the frame, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;
		internal int m_id = ++s_nextId;
		internal string m_name = "";
		internal bool m_destroyed;
		internal bool m_asset;	// loaded by Resources or a bundle: not to be destroyed

		public string name
		{
			get {
				Component c = this as Component;
				return c == null ? m_name : c.m_go != null ? c.m_go.m_name : "";
			}
			set {
				Component c = this as Component;
				if (c == null) {
					m_name = value;
				} else if (c.m_go != null) {
					c.m_go.m_name = value;
				}
			}
		}

		public int GetInstanceID() { return m_id; }

		// Assets (textures, materials) override this; the default is a shallow copy with a new id.
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_id = ++s_nextId;
			o.m_asset = false;
			// The default copy keeps the original's name, whereas Unity's Instantiate appends
			// "(Clone)" to the name of any object it copies.
			return o;
		}

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		public override int GetHashCode() { return m_id; }

		public static Object Instantiate(Object original) { return Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		private static Object Clone(Object original)
		{
			if (IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject go = comp != null ? comp.m_go : original as GameObject;
			if (go == null) {
				return original.CloneAsset();
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = Serial.CloneGroup(new GameObject[] { go }, map, true)[0];
			return comp != null ? (Object)map[comp] : clone;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.m_go : target as GameObject;
			if (go != null) {
				go.transform.root.m_go.m_keep = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> res = new List<T>();
			foreach (Component c in Engine.s_all) {
				T t = c as T;
				if (t != null && !c.m_destroyed && c.m_go.activeInHierarchy) {
					res.Add(t);
				}
			}
			return res.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		internal bool m_awoken, m_live, m_started;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.m_transform; } }
		internal virtual bool IsEnabled { get { return true; } }

		public bool CompareTag(string tag) { return m_go.CompareTag(tag); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set {
				if (m_enabled != value) {
					m_enabled = value;
					Engine.EnabledChanged(this);
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy; } }
		internal override bool IsEnabled { get { return m_enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_owner == this) {
				routine.m_done = true;
			}
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}
}
