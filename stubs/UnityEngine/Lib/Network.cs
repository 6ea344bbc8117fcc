// Stand-in for Unity's WWW, Caching and the host setting behind them (engine stand-in): real HTTP, but only to
// the loopback servers that the host setting names; bundle downloads are kept under persistentDataPath/Caching/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class HostNetwork
	{
		private static Dictionary<string, string> s_map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static int s_busy;

		// "name=127.0.0.1:port,name2=127.0.0.1:port"; empty or null means none.
		public static void Configure(string mapping)
		{
			Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string entry in (mapping ?? "").Split(',')) {
				int eq = entry.IndexOf('=');
				if (eq > 0) {
					map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
				}
			}
			s_map = map;
		}

		public static bool IsConfigured { get { return s_map.Count > 0; } }

		// True while any WWW request is under way.
		public static bool Busy { get { return Volatile.Read(ref s_busy) > 0; } }

		internal static void Begin() { Interlocked.Increment(ref s_busy); }
		internal static void End() { Interlocked.Decrement(ref s_busy); }

		// The address a URL is really sent to: a mapped host goes to its loopback server, a loopback address
		// stays as it is, and anything else is refused (the real internet is never reached).
		internal static Uri Resolve(string url, out string error)
		{
			error = null;
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) {
				error = "Malformed URL: " + url;
				return null;
			}
			string target;
			if (s_map.TryGetValue(u.Host, out target)) {
				UriBuilder b = new UriBuilder(u);
				b.Scheme = "http";
				int colon = target.LastIndexOf(':');
				b.Host = colon > 0 ? target.Substring(0, colon) : target;
				b.Port = colon > 0 ? int.Parse(target.Substring(colon + 1)) : 80;
				return b.Uri;
			}
			IPAddress ip;
			if (u.IsLoopback || (IPAddress.TryParse(u.Host, out ip) && IPAddress.IsLoopback(ip))) {
				return u;
			}
			error = "Cannot resolve destination host";
			return null;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { UseProxy = false }) {
			Timeout = TimeSpan.FromSeconds(30)
		};

		private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		private volatile bool m_done;
		private volatile float m_progress;
		private string m_error;
		private byte[] m_bytes;
		private Dictionary<string, string> m_headers;
		private bool m_bundleLoaded;
		private AssetBundle m_bundle;

		public WWW(string url) : this(url, null) { }

		// cacheFile: where a successful download is stored (LoadFromCacheOrDownload).
		private WWW(string url, string cacheFile)
		{
			string error;
			Uri target = HostNetwork.Resolve(url, out error);
			if (target == null) {
				Finish(error);
				return;
			}
			HostNetwork.Begin();
			Task.Run(() => Fetch(target, cacheFile, m_cancel.Token));
		}

		private WWW() { }

		// Reads the cached copy when Caching has (url, version), with no request; else downloads and caches it on success.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string path = Caching.PathFor(url, version);
			if (!File.Exists(path)) {
				return new WWW(url, path);
			}
			WWW w = new WWW();
			try {
				w.m_bytes = File.ReadAllBytes(path);
				w.Finish(null);
			} catch (IOException e) {
				w.Finish(e.Message);
			}
			return w;
		}

		private async Task Fetch(Uri target, string cacheFile, CancellationToken ct)
		{
			string error = null;
			try {
				using (HttpResponseMessage resp = await s_http.GetAsync(target, HttpCompletionOption.ResponseHeadersRead, ct)) {
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) {
						headers[h.Key] = string.Join(", ", h.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) {
						headers[h.Key] = string.Join(", ", h.Value);
					}
					m_headers = headers;

					long total = resp.Content.Headers.ContentLength ?? -1;
					MemoryStream ms = new MemoryStream();
					using (Stream s = await resp.Content.ReadAsStreamAsync(ct)) {
						byte[] buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, ct)) > 0) {
							ms.Write(buf, 0, n);
							if (total > 0) {
								m_progress = Math.Min(0.99f, (float)ms.Length / total);
							}
						}
					}
					m_bytes = ms.ToArray();
					if (!resp.IsSuccessStatusCode) {
						error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					} else if (cacheFile != null) {
						Caching.Store(cacheFile, m_bytes);
					}
				}
			} catch (Exception e) {
				error = ct.IsCancellationRequested ? "Request aborted" : e.Message;
			} finally {
				Finish(error);
				HostNetwork.End();
			}
		}

		private void Finish(string error)
		{
			m_error = error;
			m_progress = 1f;
			m_done = true;
		}

		public bool isDone { get { return m_done; } }
		public override bool keepWaiting { get { return !m_done; } }
		public float progress { get { return m_progress; } }

		// null on success.
		public string error { get { return m_done ? m_error : null; } }

		public byte[] bytes { get { return m_done ? m_bytes ?? new byte[0] : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Dictionary<string, string> responseHeaders
		{
			get { return m_done && m_headers != null ? m_headers : new Dictionary<string, string>(); }
		}

		// The bundle in the download (one per WWW); null while loading or on error.
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null) {
					return null;
				}
				if (!m_bundleLoaded) {
					m_bundleLoaded = true;
					m_bundle = AssetBundle.LoadFromMemory(m_bytes);
				}
				return m_bundle;
			}
		}

		// Aborts a request under way.
		public void Dispose()
		{
			if (!m_done) {
				m_cancel.Cancel();
			}
		}
	}

	public static class Caching
	{
		// Always on and ready here.
		public static bool enabled { get { return true; } }
		public static bool ready { get { return true; } }

		private static string Folder { get { return Path.Combine(Application.persistentDataPath, "Caching"); } }

		internal static string PathFor(string url, int version)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(url + "\n" + version));
			return Path.Combine(Folder, Convert.ToHexString(hash).ToLowerInvariant());
		}

		internal static void Store(string path, byte[] data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string tmp = path + ".part";
			File.WriteAllBytes(tmp, data);
			File.Move(tmp, path, true);
		}

		public static bool IsVersionCached(string url, int version) { return File.Exists(PathFor(url, version)); }

		public static bool CleanCache()
		{
			if (Directory.Exists(Folder)) {
				Directory.Delete(Folder, true);
			}
			return true;
		}
	}
}
