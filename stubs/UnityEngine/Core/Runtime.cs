// Stand-in for Unity's Time, Screen, Application, Debug and Input (engine stand-in): a fixed time step
// of 1/30 s, a 1280 x 720 screen, and input fed by the host (Host.TouchDown/Move/Up, Host.KeyUp).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static int s_frame;

		internal static double s_time { get { return s_frame * (double)Step; } }
		public static float deltaTime { get { return Step; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static float time { get { return (float)s_time; } }
		// Game time too, so that runs repeat exactly.
		public static float realtimeSinceStartup { get { return (float)s_time; } }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application
	{
		private static string s_persistent = "";

		public static string persistentDataPath { get { return s_persistent; } internal set { s_persistent = value; } }
		public static string dataPath { get { return Host.DataRoot; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// The value is only stored and returned, and the time step above stays at 1/30 s; in Unity
		/// it sets the frame rate the player aims at.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage
		{
			get {
				SystemLanguage l;
				// The language comes from the GAME_LANGUAGE environment variable, matched ignoring
				// case, and falls back to Japanese when that is unset or names no SystemLanguage,
				// where Unity asks the operating system.
				return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out l) ? l : SystemLanguage.Japanese;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return HostNetwork.IsConfigured ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static bool HasProLicense() { return false; }
		/// <summary>
		/// The URL is only recorded for the host instead of being opened as Unity would.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }

		public static void Quit()
		{
			Host.QuitRequested = true;
			Engine.Broadcast("OnApplicationQuit");
		}
	}

	public enum LogType
	{
		Error, Assert, Warning, Log, Exception
	}

	public static class Debug
	{
		private static void Write(LogType type, object message)
		{
			// Messages are printed only when GAME_LOG is set, and then to standard error; the
			// context object taken by the two-argument overloads is dropped.
			if (Environment.GetEnvironmentVariable("GAME_LOG") != null) {
				Console.Error.WriteLine("[" + type + "] " + message);
			}
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		// There is no editor to pause and no scene view to draw in.
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// One touch (finger 0), mirrored as mouse button 0. Each queued touch event is seen by one frame.
	public static class Input
	{
		private static readonly Queue<KeyValuePair<int, Vector2>> s_events = new Queue<KeyValuePair<int, Vector2>>();
		private static readonly List<KeyCode> s_keysQueued = new List<KeyCode>();
		private static readonly List<KeyCode> s_keys = new List<KeyCode>();
		private static bool s_touching;
		private static Touch s_touch;

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return s_touching ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (!s_touching || index != 0) {
				throw new ArgumentException("Index out of bounds.");
			}
			return s_touch;
		}

		public static Vector3 mousePosition { get { return s_touch.position; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_touching && s_touch.phase != TouchPhase.Ended; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_touching && s_touch.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_touching && s_touch.phase == TouchPhase.Ended; }

		// A key from the host is pressed and released within one frame.
		public static bool GetKeyUp(KeyCode key) { return s_keys.Contains(key); }

		internal static void Queue(int kind, Vector2 pos) { s_events.Enqueue(new KeyValuePair<int, Vector2>(kind, pos)); }
		internal static void QueueKey(KeyCode key) { s_keysQueued.Add(key); }

		internal static void NextFrame()
		{
			s_keys.Clear();
			s_keys.AddRange(s_keysQueued);
			s_keysQueued.Clear();
			if (s_touching && s_touch.phase == TouchPhase.Ended) {
				s_touching = false;
			}
			Touch t = s_touch;
			if (s_events.Count > 0) {
				KeyValuePair<int, Vector2> e = s_events.Dequeue();
				if (e.Key == 0) {
					s_touching = true;
					t.phase = TouchPhase.Began;
				} else if (e.Key == 1 && s_touching) {
					t.phase = TouchPhase.Moved;
				} else if (e.Key == 2 && s_touching) {
					t.phase = TouchPhase.Ended;
				}
				if (e.Key != 2) {
					t.position = e.Value;
				}
			} else if (s_touching) {
				t.phase = TouchPhase.Stationary;
			}
			s_touch = t;
		}

		internal static void Reset()
		{
			s_events.Clear();
			s_keysQueued.Clear();
			s_keys.Clear();
			s_touching = false;
			s_touch = new Touch();
			multiTouchEnabled = true;
		}
	}
}
