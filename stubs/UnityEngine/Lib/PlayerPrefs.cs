// Stand-in for Unity's PlayerPrefs (engine stand-in): typed keys kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		// Each key holds an int, a float or a string; the Get of another type gives the default.
		private static Dictionary<string, object> s_values = new Dictionary<string, object>();

		private class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions {
			WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
		};

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		public static int GetInt(string key, int defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value ?? ""; }

		public static void DeleteAll()
		{
			s_values.Clear();
			Save();
		}

		/// <summary>
		/// Changes reach the file only when Save or DeleteAll runs; Unity also writes them when the
		/// application quits, and Reload here drops whatever was not saved.
		/// </summary>
		public static void Save()
		{
			Store st = new Store();
			foreach (KeyValuePair<string, object> p in s_values) {
				if (p.Value is int) st.ints[p.Key] = (int)p.Value;
				else if (p.Value is float) st.floats[p.Key] = (float)p.Value;
				else st.strings[p.Key] = (string)p.Value;
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(st, s_json));
		}

		// Forgets unsaved changes and reads the file again (a fresh start of the app).
		internal static void Reload()
		{
			s_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) {
				return;
			}
			Store st = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_json);
			foreach (KeyValuePair<string, int> p in st.ints) s_values[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in st.floats) s_values[p.Key] = p.Value;
			foreach (KeyValuePair<string, string> p in st.strings) s_values[p.Key] = p.Value;
		}
	}
}
