// Stand-in for Unity's GameObject (engine stand-in): activity with OnEnable/OnDisable, components,
// Find, SendMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_scene;	// in the scene; false for prefab templates, which have no life cycle
		internal bool m_keep;	// DontDestroyOnLoad
		internal bool m_dying;	// being destroyed
		private int m_layer;
		private string m_tag = "Untagged";

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool scene)
		{
			m_name = name;
			m_transform = new Transform();
			Engine.Attach(this, m_transform);
			if (scene) {
				m_scene = true;
				Engine.s_roots.Add(this);
				Engine.Register(m_transform);
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is accepted as the layer here. Unity accepts only 0 to 31 and reports an error
		/// for any other value.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }
		/// <summary>
		/// Any string is accepted as a tag here, and null becomes Untagged. Unity throws for a tag
		/// that is not defined in its tag manager.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return m_tag == tag; }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy); }
		}
		internal bool Live { get { return m_scene && !m_destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (value == m_activeSelf) {
				return;
			}
			bool was = Live;
			m_activeSelf = value;
			Engine.LiveChanged(this, was);
		}

		public static GameObject Find(string name) { return Engine.Find(name, false); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) {
				return null;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.m_Type0) == null) {
					AddComponent(r.m_Type0);
				}
			}
			Component c = Engine.Attach(this, (Component)Activator.CreateInstance(componentType, true));
			if (m_scene) {
				Engine.Register(c);
				if (Live) {
					Engine.Wake(c);
				}
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) {
				if (type.IsInstanceOfType(c) && !c.m_destroyed) {
					return c;
				}
			}
			return null;
		}

		// Whether the object is active or not, as Unity's.
		public T[] GetComponents<T>()
		{
			List<T> res = new List<T>();
			Collect(res, true, true);
			return res.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> res = new List<T>();
			Collect(res, includeInactive, false);
			return res.ToArray();
		}

		private void Collect<T>(List<T> res, bool includeInactive, bool selfOnly)
		{
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in m_components) {
				if (c is T && !c.m_destroyed) {
					res.Add((T)(object)c);
				}
			}
			if (!selfOnly) {
				foreach (Transform t in m_transform.m_children) {
					t.m_go.Collect(res, includeInactive, false);
				}
			}
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
	}
}
