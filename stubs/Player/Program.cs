// Stand-in for the Unity player (host program): starts the server stand-in, loads the scene Main,
// runs frames, reads typed commands from standard input and prints what changed (stubs/README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using GameServer;

/// <summary>
/// Unlike the Unity player, which runs frames on its own in real time and takes touches from the
/// device, this host runs frames only while it handles a typed command or waits for the scene to
/// settle. It counts the time asked for in fixed steps of 1/30 s, so "wait 1" gives 30 Step calls
/// and "wait 0.01" gives none. Every touch and the back key are made up from the commands.
/// </summary>
public static class Program
{
	const float Dt = 1f / 30f;
	const int SettleFrames = 45, MaxFrames = 900;

	static string m_lastPart, m_lastDialogs = "dialogs: none", m_lastWebView = "webview: closed";
	static int m_errorCount, m_analyticsCount;
	static bool m_quit, m_quitRequested;
	static List<GameObject> m_active = new List<GameObject>();
	static Dictionary<AudioSource, AudioClip> m_playing = new Dictionary<AudioSource, AudioClip>();
	static List<string> m_sounds = new List<string>();
	static HashSet<AudioSource> m_muted = new HashSet<AudioSource>();

	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA");
		if (string.IsNullOrEmpty(data)) {
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
		}
		Directory.CreateDirectory(data);
		Host.Boot(data, Environment.TickCount);
		StaticServer server = new StaticServer(Path.GetDirectoryName(Host.DataRoot));
		server.Start();
		string addr = "127.0.0.1:" + server.Port;
		Host.SetHosts("www.publisher.example=" + addr + ",www.content.example=" + addr);
		Console.WriteLine("player: server " + addr + ", data " + data + "; commands: tap, hold, touch, drag, back, link, wait, screen, quit");
		Host.LoadScene("Main");
		Settle();
		Report();
		string line;
		while (!m_quit && (line = Console.ReadLine()) != null) {
			if (Command(line.Trim())) {
				Settle();
				Report();
			}
		}
		server.Stop();
		return 0;
	}

	// Runs one command; true when its effects are to be settled and reported.
	static bool Command(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return false;
		}
		float x, y, x2, y2;
		switch (words[0]) {
		case "tap":
		case "hold":
			string name = line.Substring(words[0].Length).Trim();
			float sec = Dt;
			if (words[0] == "hold") {
				int i = name.LastIndexOf(' ');
				if (i < 0 || !Num(name.Substring(i + 1), out sec)) {
					return Usage("hold <name or path> <seconds>");
				}
				name = name.Substring(0, i).Trim();
			}
			GameObject go = name.Length > 0 ? Host.Find(name) : null;
			// A name shared by a container and its button means the button.
			if (go != null && !HasCollider(go)) {
				go = m_active.Find(g => g.name == name && HasCollider(g)) ?? go;
			}
			if (go == null || !go.activeInHierarchy || !HasCollider(go)) {
				Console.WriteLine("no active object: " + name);
				return false;
			}
			Vector2 at = Host.ScreenPoint(go);
			if (at.x < 0 || at.y < 0 || at.x > Screen.width || at.y > Screen.height) {
				Console.WriteLine("not on screen: " + name);
				return false;
			}
			Host.TouchDown(at);
			Frames(Math.Max(sec, Dt));
			Host.TouchUp();
			return true;
		case "touch":
			if (words.Length != 3 || !Num(words[1], out x) || !Num(words[2], out y)) {
				return Usage("touch <x> <y>");
			}
			Host.TouchDown(new Vector2(x, y));
			Frames(Dt);
			Host.TouchUp();
			return true;
		case "drag":
			if (words.Length != 5 || !Num(words[1], out x) || !Num(words[2], out y) || !Num(words[3], out x2) || !Num(words[4], out y2)) {
				return Usage("drag <x1> <y1> <x2> <y2>");
			}
			Host.TouchDown(new Vector2(x, y));
			Frames(Dt);
			for (int i = 1; i <= 10 && !m_quit; i++) {
				Host.TouchMove(new Vector2(x + (x2 - x) * i / 10f, y + (y2 - y) * i / 10f));
				Frames(Dt);
			}
			Host.TouchUp();
			return true;
		case "back":
			// A shown web view takes the back key; only without one does the game get Escape.
			if (!UniWebView.BackKey()) {
				Host.KeyUp(KeyCode.Escape);
			}
			return true;
		case "link":
			if (words.Length != 2) {
				return Usage("link <url>");
			}
			UniWebView.FollowLink(words[1]);
			return true;
		case "wait":
			if (words.Length != 2 || !Num(words[1], out x)) {
				return Usage("wait <seconds>");
			}
			Frames(x);
			return true;
		case "screen":
			PrintScreen();
			return false;
		case "quit":
			m_quit = true;
			return false;
		}
		return Usage("tap <name or path> | hold <name or path> <seconds> | touch <x> <y> | drag <x1> <y1> <x2> <y2> | back | link <url> | wait <seconds> | screen | quit");
	}

	static bool Usage(string text)
	{
		Console.WriteLine("usage: " + text);
		return false;
	}

	static bool Num(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}

	static bool HasCollider(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		return c != null && c.enabled;
	}

	// One frame, then the per-frame watch: active objects, sounds that started, Application.Quit.
	static void Step()
	{
		Host.Frame();
		m_active = Collect();
		Dictionary<AudioSource, AudioClip> playing = new Dictionary<AudioSource, AudioClip>();
		foreach (GameObject go in m_active) {
			foreach (AudioSource src in go.GetComponents<AudioSource>()) {
				if (!src.isPlaying || src.clip == null) {
					continue;
				}
				AudioClip prev;
				bool muted = src.volume <= 0f, started = !m_playing.TryGetValue(src, out prev) || prev != src.clip;
				if (started || muted != m_muted.Contains(src)) {
					m_sounds.Add("sound: " + src.clip.name + " (" + go.name + ")" + (muted ? " muted" : started ? "" : " unmuted"));
				}
				playing[src] = src.clip;
				if (muted) { m_muted.Add(src); } else { m_muted.Remove(src); }
			}
		}
		m_playing = playing;
		if (Host.QuitRequested) {
			m_quit = m_quitRequested = true;
		}
	}

	static void Frames(float seconds)
	{
		int n = (int)Math.Round(seconds / Dt);
		for (int i = 0; i < n && !m_quit; i++) {
			Step();
		}
	}

	// Runs frames until the visible state has been still for 1.5 s (SettleFrames) with no download under way (at most 30 s).
	static void Settle()
	{
		string last = null;
		int still = 0;
		for (int i = 0; i < MaxFrames && still < SettleFrames && !m_quit; i++) {
			Step();
			string s = Snapshot();
			if (s == last && !HostNetwork.Busy && !(PartControl.Instance != null && PartControl.Instance.isFadeFlag)) {
				still++;
			} else {
				still = 0;
				last = s;
			}
		}
	}

	static List<GameObject> Collect()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject root in Host.Roots) {
			Collect(root.transform, list);
		}
		return list;
	}

	static void Collect(Transform t, List<GameObject> list)
	{
		if (!t.gameObject.activeSelf) {
			return;
		}
		list.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++) {
			Collect(t.GetChild(i), list);
		}
	}

	static string PathOf(GameObject go)
	{
		string p = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) {
			p = t.name + "/" + p;
		}
		return p;
	}

	static string Snapshot()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in m_active) {
			Vector3 p = go.transform.localPosition;
			sb.Append(PathOf(go)).Append(' ').Append(p.x).Append(',').Append(p.y).Append(',').Append(p.z);
			foreach (Component c in go.GetComponents<Component>()) {
				Behaviour b = c as Behaviour;
				if (b != null) {
					sb.Append(b.enabled ? " +" : " -");
				}
				UIWidget w = c as UIWidget;
				if (w != null) {
					Color col = w.color;
					sb.Append(' ').Append(col.r).Append(',').Append(col.g).Append(',').Append(col.b).Append(',').Append(col.a);
				}
				SkeletonAnimation sa = c as SkeletonAnimation;
				if (sa != null && sa.state != null && sa.state.GetCurrent(0) != null && !sa.state.GetCurrent(0).Loop) {
					sb.Append(' ').Append(sa.state.GetCurrent(0).Time);
				}
				UIPanel pn = c as UIPanel;
				if (pn != null) {
					sb.Append(' ').Append(pn.alpha);
				}
				UISprite sp = c as UISprite;
				if (sp != null) {
					sb.Append(' ').Append(sp.spriteName);
				}
				UILabel lb = c as UILabel;
				if (lb != null) {
					sb.Append(' ').Append(lb.text);
				}
				UIButton bt = c as UIButton;
				if (bt != null) {
					sb.Append(bt.isEnabled ? " on" : " off");
				}
			}
			sb.Append('\n');
		}
		sb.Append(Dialogs()).Append('\n').Append(WebView());
		return sb.ToString();
	}

	static string Dialogs()
	{
		DialogControl dc = DialogControl.Instance;
		List<string> names = new List<string>();
		for (int i = 0; dc != null && i < dc.getActiveDialogNum(); i++) {
			DialogBase d = dc.getActiveDialog(i);
			if (d != null && d.isOpen) {
				names.Add(d.name);
			}
		}
		return names.Count == 0 ? "none" : string.Join(", ", names);
	}

	static string WebView()
	{
		foreach (GameObject go in m_active) {
			UniWebView w = go.GetComponent<UniWebView>();
			if (w != null) {
				return w.url ?? "";
			}
		}
		return "closed";
	}

	static void Changed(ref string last, string now)
	{
		if (now != last) {
			Console.WriteLine(now);
			last = now;
		}
	}

	static void Report()
	{
		m_active = Collect();
		PartControl pc = PartControl.Instance;
		Changed(ref m_lastPart, "part: " + (pc == null ? "none" : pc.nowPart.ToString()));
		Changed(ref m_lastDialogs, "dialogs: " + Dialogs());
		Changed(ref m_lastWebView, "webview: " + WebView());
		foreach (string s in m_sounds) {
			Console.WriteLine(s);
		}
		m_sounds.Clear();
		GoogleAnalyticsV4 ga = GoogleAnalyticsV4.instance;
		for (; ga != null && m_analyticsCount < ga.calls.Count; m_analyticsCount++) {
			Console.WriteLine("analytics: " + ga.calls[m_analyticsCount]);
		}
		for (; m_errorCount < Host.Errors.Count; m_errorCount++) {
			string e = Host.Errors[m_errorCount].ToString();
			int nl = e.IndexOf('\n');
			Console.WriteLine("error: " + (nl < 0 ? e : e.Substring(0, nl).TrimEnd()));
		}
		if (m_quitRequested) {
			Console.WriteLine("quit");
		}
	}

	static void PrintScreen()
	{
		foreach (GameObject go in Collect()) {
			string p = PathOf(go);
			UIButton b = go.GetComponent<UIButton>();
			if (b != null) {
				Console.WriteLine("button " + p + (b.isEnabled ? " enabled" : " disabled"));
			}
			UILabel l = go.GetComponent<UILabel>();
			if (l != null && l.enabled) {
				Console.WriteLine("label " + p + " \"" + (l.text ?? "").Replace("\n", "\\n") + "\"");
			}
			UISprite s = go.GetComponent<UISprite>();
			if (s != null && s.enabled && !string.IsNullOrEmpty(s.spriteName)) {
				Console.WriteLine("sprite " + p + " " + s.spriteName);
			}
		}
	}
}
