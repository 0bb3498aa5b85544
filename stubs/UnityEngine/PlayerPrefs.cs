// Stand-in for UnityEngine.PlayerPrefs (Unity engine): keys kept in prefs.json under
// Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Settings load lazily from prefs.json, reloading when the data path changes, and every Set or
	/// Delete rewrites the file at once; a key holds one type, as Set first removes it from all
	/// three tables.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Store Data
		{
			get
			{
				var path = FilePath;
				if (store == null || loadedFrom != path)
				{
					loadedFrom = path;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return store;
			}
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

		static void Set<T>(Dictionary<string, T> dict, string key, T value)
		{
			Remove(key);
			dict[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(Data.ints, key, value); }

		public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }

		public static void SetString(string key, string value) { Set(Data.strings, key, value); }

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }

		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out var v) ? v : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}
	}
}
