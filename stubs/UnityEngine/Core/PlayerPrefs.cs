// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value preferences kept in
// <persistentDataPath>/playerprefs.json. The file is read at first use (again after EngineLoop.Reset) and written by
// Save, on quit and on reset.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "playerprefs.json";

		private sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store s_Store;
		private static bool s_Dirty;

		private static Store Values
		{
			get
			{
				if (s_Store == null)
				{
					string file = Path.Combine(Application.persistentDataPath, FileName);
					s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
					s_Dirty = false;
				}
				return s_Store;
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);

		public static int GetInt(string key, int defaultValue) => Values.ints.TryGetValue(key, out int v) ? v : defaultValue;

		public static float GetFloat(string key) => GetFloat(key, 0f);

		public static float GetFloat(string key, float defaultValue) => Values.floats.TryGetValue(key, out float v) ? v : defaultValue;

		public static string GetString(string key) => GetString(key, "");

		public static string GetString(string key, string defaultValue) => Values.strings.TryGetValue(key, out string v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			DeleteKey(key);
			Values.ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			DeleteKey(key);
			Values.floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			Values.strings[key] = value ?? "";
		}

		public static bool HasKey(string key) => Values.ints.ContainsKey(key) || Values.floats.ContainsKey(key) || Values.strings.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Store s = Values;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
			s_Dirty = true;
		}

		public static void Save()
		{
			string file = Path.Combine(Application.persistentDataPath, FileName);
			File.WriteAllText(file, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
			s_Dirty = false;
		}

		/// <summary>Writes the values if they changed since the last save (quit, reset).</summary>
		internal static void Flush()
		{
			if (s_Store != null && s_Dirty)
				Save();
		}

		internal static void ClearCache()
		{
			s_Store = null;
			s_Dirty = false;
		}
	}
}
