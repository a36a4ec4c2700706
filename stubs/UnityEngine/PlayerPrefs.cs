// Stand-in for Unity's engine (UnityEngine core): PlayerPrefs kept in memory and saved to playerprefs.json in UNITY_PREFS_DIR (default: working folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Unity keeps prefs in the platform's own store; this stub writes one JSON object with
		/// Ints, Floats and Strings maps instead. A key sits in at most one of the maps because
		/// each Set removes it from all three first.
		/// </summary>
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store _store;
		static string _path;

		// Loaded on first use, and again when UNITY_PREFS_DIR points elsewhere.
		static Store Data
		{
			get
			{
				string path = Path.Combine(Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") ?? Directory.GetCurrentDirectory(), "playerprefs.json");
				if (_store == null || path != _path)
				{
					_path = path;
					_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return _store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Data.Floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Save(); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { var d = Data; d.Ints.Clear(); d.Floats.Clear(); d.Strings.Clear(); Save(); }

		/// <summary>Every change is saved at once; this writes the file again.</summary>
		public static void Save()
		{
			var store = Data;
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			File.WriteAllText(_path, JsonSerializer.Serialize(store));
		}

		static void Remove(string key) { var d = Data; d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key); }
	}
}
