// Stand-in for the game's web servers (www.publisher.example, www.content.example): a static file server on
// 127.0.0.1 that answers by the request's last path segment: gamepackinfo.txt and oshirasetop.txt from
// stubs/Server/www/, and a bundle name (pack_6, ...) with the .json files of src/AssetBundleData/<name>/ packed
// into one bundle file (a JSON object from each prefab's path to its content). Anything else: 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public class StaticServer
	{
		// Answers by last path segment, before the files (for tests); times in UTC.
		public Dictionary<string, (byte[] body, System.DateTime lastModified)> Overrides = new Dictionary<string, (byte[] body, System.DateTime lastModified)>();

		public int Port { get; private set; }

		private readonly string m_root;
		private TcpListener m_listener;

		// root: the repository (holding src/ and stubs/).
		public StaticServer(string root)
		{
			m_root = root;
		}

		public void Start()
		{
			m_listener = new TcpListener(IPAddress.Loopback, 0);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		public void Stop()
		{
			m_listener.Stop();
		}

		private async Task Accept()
		{
			while (true) {
				TcpClient client;
				try {
					client = await m_listener.AcceptTcpClientAsync();
				} catch (Exception) {
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		private void Serve(TcpClient client)
		{
			using (client) {
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				while (string.IsNullOrEmpty(reader.ReadLine()) == false) {
				}
				string path = (request.Length > 1) ? request[1].Split('?')[0] : "";
				string name = path.Substring(path.LastIndexOf('/') + 1);

				(byte[] body, System.DateTime lastModified) answer;
				bool found = Overrides.TryGetValue(name, out answer) || Find(name, out answer);
				string head = found ? "HTTP/1.1 200 OK\r\n" : "HTTP/1.1 404 Not Found\r\n";
				byte[] body = found ? answer.body : Encoding.ASCII.GetBytes("not found: " + name);
				if (found) {
					head += "Last-Modified: " + answer.lastModified.ToString("r") + "\r\n";
				}
				head += "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(body, 0, body.Length);
			}
		}

		private bool Find(string name, out (byte[] body, System.DateTime lastModified) answer)
		{
			answer = (null, System.DateTime.MinValue);
			if (name == "gamepackinfo.txt" || name == "oshirasetop.txt") {
				string file = Path.Combine(m_root, "stubs", "Server", "www", name);
				if (File.Exists(file) == false) {
					return false;
				}
				answer = (File.ReadAllBytes(file), File.GetLastWriteTimeUtc(file));
				return true;
			}
			string dir = Path.Combine(m_root, "src", "AssetBundleData", name);
			if (name.Length == 0 || name.StartsWith(".") || Directory.Exists(dir) == false) {
				return false;
			}
			answer = (PackBundle(name, dir, out System.DateTime newest), newest);
			return true;
		}

		// The bundle file: "Assets/AssetBundleData/<name>/<path>.prefab" -> the content of <path>.json.
		private static byte[] PackBundle(string name, string dir, out System.DateTime newest)
		{
			newest = System.DateTime.MinValue;
			string[] files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = false })) {
				w.WriteStartObject();
				foreach (string file in files) {
					string rel = Path.GetRelativePath(dir, file).Replace('\\', '/');
					w.WritePropertyName("Assets/AssetBundleData/" + name + "/" + rel.Substring(0, rel.Length - 5) + ".prefab");
					w.WriteRawValue(File.ReadAllText(file));
					System.DateTime t = File.GetLastWriteTimeUtc(file);
					newest = (t > newest) ? t : newest;
				}
				w.WriteEndObject();
			}
			return ms.ToArray();
		}
	}
}
