// Stand-in for Unity's player loop (engine stand-in): life cycle messages by reflection, SendMessage,
// coroutines, destroys at the end of the frame, and the order of one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> s_roots = new List<GameObject>();
		internal static readonly List<Component> s_all = new List<Component>();	// scene components, in creation order
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Action> s_later = new List<Action>();
		internal static string s_sceneToLoad;
		internal static bool s_inFrame;
		private static readonly List<Component> s_tick = new List<Component>();	// those with Update, LateUpdate or OnRenderObject
		private static readonly List<Component> s_pendingStart = new List<Component>();
		private static readonly List<Object> s_destroy = new List<Object>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Every method of that name on the class and its bases, most derived first, private ones included.
		internal static MethodInfo[] Methods(Type t, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!s_methods.TryGetValue(t, out d)) {
				s_methods[t] = d = new Dictionary<string, MethodInfo[]>();
			}
			MethodInfo[] res;
			if (!d.TryGetValue(name, out res)) {
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type b = t; b != null && b != typeof(Object); b = b.BaseType) {
					foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && !m.IsGenericMethodDefinition) {
							l.Add(m);
						}
					}
				}
				d[name] = res = l.ToArray();
			}
			return res;
		}

		private static MethodInfo Message(Type t, string name)
		{
			foreach (MethodInfo m in Methods(t, name)) {
				if (m.GetParameters().Length == 0) {
					return m;
				}
			}
			return null;
		}

		// Runs script code as Unity does: an exception is logged and the frame goes on; a method that
		// returns IEnumerator starts as a coroutine on that component.
		private static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try {
				IEnumerator e = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (e != null && mb != null) {
					StartCoroutine(mb, e);
				}
			} catch (Exception e) {
				Error(e);
			}
		}

		internal static void Call(Component c, string name)
		{
			MethodInfo m = Message(c.GetType(), name);
			if (m != null) {
				Invoke(c, m, null);
			}
		}

		internal static void Error(Exception e)
		{
			Host.Errors.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static Component Attach(GameObject go, Component c)
		{
			c.m_go = go;
			go.m_components.Add(c);
			return c;
		}

		internal static void Register(Component c)
		{
			s_all.Add(c);
			Type t = c.GetType();
			if (Message(t, "Update") != null || Message(t, "LateUpdate") != null || Message(t, "OnRenderObject") != null) {
				s_tick.Add(c);
			}
		}

		internal static void EnterScene(GameObject go)
		{
			go.m_scene = true;
			foreach (Component c in go.m_components) {
				Register(c);
			}
			foreach (Transform t in go.m_transform.m_children) {
				EnterScene(t.m_go);
			}
		}

		// Awake once (even when disabled), then OnEnable if enabled; Start waits for the next frame.
		internal static void Wake(Component c)
		{
			if (c.m_destroyed) {
				return;
			}
			if (!c.m_awoken) {
				c.m_awoken = true;
				Call(c, "Awake");
			}
			if (!c.m_destroyed && !c.m_live && c.IsEnabled && c.m_go.Live) {
				c.m_live = true;
				Call(c, "OnEnable");
				if (!c.m_started) {
					s_pendingStart.Add(c);
				}
			}
		}

		internal static void LiveChanged(GameObject go, bool was)
		{
			bool now = go.Live;
			if (!was && now) {
				Activate(go);
			} else if (was && !now) {
				Deactivate(go);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) {
				if (!go.Live) {
					return;
				}
				Wake(c);
			}
			foreach (Transform t in go.m_transform.m_children.ToArray()) {
				if (t.m_go.Live) {
					Activate(t.m_go);
				}
			}
		}

		private static void Disable(Component c)
		{
			if (c.m_live) {
				c.m_live = false;
				Call(c, "OnDisable");
			}
		}

		// OnDisable for what was enabled; the coroutines of the objects die.
		private static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) {
				Disable(c);
				StopCoroutines(c);
			}
			foreach (Transform t in go.m_transform.m_children.ToArray()) {
				Deactivate(t.m_go);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_go == null || !b.m_awoken || !b.m_go.Live) {
				return;
			}
			if (b.m_enabled) {
				Wake(b);
			} else {
				Disable(b);
			}
		}

		internal static void Broadcast(string name)
		{
			foreach (Component c in s_all.ToArray()) {
				if (!c.m_destroyed && c.m_awoken && c.m_go.Live) {
					Call(c, name);
				}
			}
		}

		// Calls the method on every script of an active object.
		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (go.m_destroyed || !go.activeInHierarchy) {
				return;
			}
			int found = 0;
			foreach (Component c in go.m_components.ToArray()) {
				if (c.m_destroyed || !(c is MonoBehaviour)) {
					continue;
				}
				MethodInfo m0 = null, m1 = null;
				foreach (MethodInfo m in Methods(c.GetType(), name)) {
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && m0 == null) {
						m0 = m;
					} else if (ps.Length == 1 && m1 == null && (!hasValue || (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))) {
						m1 = m;
					}
				}
				MethodInfo pick = hasValue ? (m1 ?? m0) : (m0 ?? m1);
				if (pick == null) {
					continue;
				}
				found++;
				object[] args = null;
				if (pick == m1) {
					Type pt = m1.GetParameters()[0].ParameterType;
					args = new object[] { hasValue ? value : pt.IsValueType ? Activator.CreateInstance(pt) : null };
				}
				Invoke(c, pick, args);
			}
			if (found == 0 && options == SendMessageOptions.RequireReceiver) {
				Error(new MissingMethodException("SendMessage " + name + " has no receiver!"));
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) {
				Error(new NullReferenceException("StartCoroutine: routine is null"));
				return null;
			}
			if (!owner.m_go.Live) {
				Error(new InvalidOperationException("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"));
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(Component owner)
		{
			foreach (Coroutine co in s_coroutines) {
				if (co.m_owner == owner) {
					co.m_done = true;
				}
			}
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.
		private static void Step(Coroutine co)
		{
			while (!co.m_done) {
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Error(e);
					co.m_done = true;
					return;
				}
				if (co.m_done) {
					return;
				}
				if (!more) {
					co.m_stack.Pop();
					co.m_done = co.m_stack.Count == 0;
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) {
					co.m_stack.Push(nested);
					continue;
				}
				co.m_wait = y;
				co.m_frame = Time.s_frame;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) {
					co.m_until = Time.s_time + w.m_Seconds;
				}
				return;
			}
		}

		// 0: null, WaitForSeconds and other values; 1: what waits on something else; 2: WaitForEndOfFrame.
		private static int Phase(object w)
		{
			if (w is WaitForEndOfFrame) {
				return 2;
			}
			return w is Coroutine || w is AsyncOperation || w is CustomYieldInstruction ? 1 : 0;
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.m_wait;
			if (co.m_frame >= Time.s_frame) {
				return w is WaitForEndOfFrame;
			}
			if (w is WaitForSeconds) {
				return Time.s_time >= co.m_until - 1e-5;
			}
			Coroutine c = w as Coroutine;
			if (c != null) {
				return c.m_done;
			}
			AsyncOperation op = w as AsyncOperation;
			if (op != null) {
				return op.isDone;
			}
			CustomYieldInstruction cy = w as CustomYieldInstruction;
			return cy == null || !cy.keepWaiting;
		}

		private static void RunCoroutines(int phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (co.m_done || Phase(co.m_wait) != phase) {
					continue;
				}
				if (co.m_owner.m_destroyed || !co.m_owner.m_go.Live) {
					co.m_done = true;
				} else if (Ready(co)) {
					Step(co);
				}
			}
		}

		private static void RunStarts()
		{
			while (s_pendingStart.Count > 0) {
				Component[] list = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (Component c in list) {
					if (!c.m_started && c.m_live && !c.m_destroyed) {
						c.m_started = true;
						Call(c, "Start");
					}
				}
			}
		}

		private static void Tick(string name)
		{
			foreach (Component c in s_tick.ToArray()) {
				if (c.m_live && c.m_started && !c.m_destroyed) {
					Call(c, name);
				}
			}
		}

		internal static void Destroy(Object o)
		{
			if (o != null) {
				s_destroy.Add(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) {
				return;
			}
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (o.m_asset || (go ?? c?.m_go)?.m_scene == false) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			} else if (go != null) {
				if (go.m_dying) {
					return;
				}
				go.m_dying = true;
				Deactivate(go);
				Finish(go, false);
				Finish(go, true);
				Transform p = go.m_transform.m_parent;
				if (!ReferenceEquals(p, null)) {
					p.m_children.RemoveAll(t => ReferenceEquals(t, go.m_transform));
					go.m_transform.m_parent = null;
				} else {
					s_roots.RemoveAll(r => ReferenceEquals(r, go));
				}
			} else if (c is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
			} else if (c != null) {
				Disable(c);
				StopCoroutines(c);
				if (c.m_awoken) {
					Call(c, "OnDestroy");
				}
				c.m_go.m_components.Remove(c);
				c.m_destroyed = true;
			} else {
				o.m_destroyed = true;
			}
		}

		// OnDestroy for every script that woke; then the whole tree counts as destroyed.
		private static void Finish(GameObject go, bool mark)
		{
			foreach (Component c in go.m_components.ToArray()) {
				if (mark) {
					c.m_destroyed = true;
				} else if (c.m_awoken && !c.m_destroyed) {
					Call(c, "OnDestroy");
				}
			}
			foreach (Transform t in go.m_transform.m_children.ToArray()) {
				Finish(t.m_go, mark);
			}
			go.m_destroyed |= mark;
		}

		// What OnDestroy destroys goes in the same frame.
		private static void RunDestroys()
		{
			while (s_destroy.Count > 0) {
				Object[] due = s_destroy.ToArray();
				s_destroy.Clear();
				foreach (Object o in due) {
					DestroyNow(o);
				}
			}
		}

		internal static GameObject Find(string name, bool fromRoot)
		{
			if (name.StartsWith("/")) {
				name = name.Substring(1);
				fromRoot = true;
			}
			string[] parts = name.Split(new char[] { '/' }, 2);
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject r in s_roots) {
				if (r.m_activeSelf && !r.m_destroyed) {
					list.Add(r);
				}
			}
			for (int i = 0; i < list.Count; i++) {
				GameObject go = list[i];
				if (go.m_name == parts[0]) {
					if (parts.Length == 1) {
						return go;
					}
					Transform t = go.m_transform.Find(parts[1]);
					if (t != null && t.m_go.activeInHierarchy) {
						return t.m_go;
					}
				}
				if (!fromRoot) {
					int at = i + 1;
					foreach (Transform c in go.m_transform.m_children) {
						if (c.m_go.m_activeSelf) {
							list.Insert(at++, c.m_go);
						}
					}
				}
			}
			return null;
		}

		internal static void Frame()
		{
			// While a download runs, a frame takes its real time, so the game's time-outs are real ones.
			if (HostNetwork.Busy) {
				Thread.Sleep((int)(Time.deltaTime * 1000));
			}
			Time.s_frame++;
			Input.NextFrame();
			s_inFrame = true;
			try {
				Action[] later;
				lock (s_later) {
					later = s_later.ToArray();
					s_later.Clear();
				}
				foreach (Action a in later) {
					try {
						a();
					} catch (Exception e) {
						Error(e);
					}
				}
				RunStarts();
				Tick("Update");
				RunCoroutines(0);
				RunCoroutines(1);
				Tick("LateUpdate");
				Tick("OnRenderObject");
				RunCoroutines(2);
				// Destroy takes effect only here, after LateUpdate, OnRenderObject and the
				// WaitForEndOfFrame coroutines, so an object destroyed in Update still gets all
				// three this frame. Unity completes destruction before rendering.
				RunDestroys();
			} finally {
				s_inFrame = false;
			}
			if (s_sceneToLoad != null) {
				string scene = s_sceneToLoad;
				s_sceneToLoad = null;
				Loader.LoadScene(scene);
			}
			s_all.RemoveAll(c => c.m_destroyed);
			s_tick.RemoveAll(c => c.m_destroyed);
			s_coroutines.RemoveAll(co => co.m_done);
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_roots.ToArray()) {
				DestroyNow(go);
			}
			s_roots.Clear();
			s_all.Clear();
			s_tick.Clear();
			s_coroutines.Clear();
			s_pendingStart.Clear();
			s_destroy.Clear();
			s_later.Clear();
			s_sceneToLoad = null;
		}
	}
}
