// Stand-in for the Unity player's side (engine stand-in): the host API that the player program and the
// tests drive the engine with (stubs/README.md).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		private static string s_dataRoot;

		// The game's src/ folder, found by walking up to a folder holding src/Scenes when not set.
		public static string DataRoot
		{
			get {
				foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
					for (DirectoryInfo d = new DirectoryInfo(start); s_dataRoot == null && d != null; d = d.Parent) {
						if (Directory.Exists(Path.Combine(d.FullName, "src", "Scenes"))) {
							s_dataRoot = Path.Combine(d.FullName, "src");
						}
					}
				}
				return s_dataRoot;
			}
			set { s_dataRoot = value; }
		}

		public static bool QuitRequested { get; internal set; }
		public static List<Exception> Errors { get; } = new List<Exception>();
		public static List<string> OpenedUrls { get; } = new List<string>();

		public static void Boot(string persistentDataPath, int seed = 0)
		{
			Engine.Reset();
			Time.s_frame = 0;
			Input.Reset();
			Random.InitState(seed);
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Reload();
			HostNetwork.Configure(Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "");
			Loader.Reset();
			Errors.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
		}

		public static void LoadScene(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void Frame() { Engine.Frame(); }

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / Time.Step - 1e-3); n > 0; n--) {
				Engine.Frame();
			}
		}

		public static void TouchDown(Vector2 screen) { Input.Queue(0, screen); }
		public static void TouchMove(Vector2 screen) { Input.Queue(1, screen); }
		public static void TouchUp() { Input.Queue(2, Vector2.zero); }
		public static void KeyUp(KeyCode key) { Input.QueueKey(key); }

		public static void Later(Action a)
		{
			lock (Engine.s_later) {
				Engine.s_later.Add(a);
			}
		}

		public static GameObject[] Roots { get { return Engine.s_roots.FindAll(go => !go.m_destroyed).ToArray(); } }
		public static GameObject Find(string nameOrPath) { return Engine.Find(nameOrPath, nameOrPath.Contains("/")); }

		// The centre of the object's collider (or its position) on the screen, through the camera with the
		// highest depth that draws its layer.
		public static Vector2 ScreenPoint(GameObject go)
		{
			BoxCollider b = go.GetComponent<BoxCollider>();
			Vector3 p = b != null ? b.bounds.center : go.transform.position;
			Camera[] cams = Camera.allCameras;
			for (int i = cams.Length - 1; i >= 0; i--) {
				if ((cams[i].cullingMask & (1 << go.layer)) != 0) {
					return cams[i].WorldToScreenPoint(p);
				}
			}
			return p;
		}

		public static void SetHosts(string mapping) { HostNetwork.Configure(mapping); }
	}
}
