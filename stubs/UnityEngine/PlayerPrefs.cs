// Stands in for the Unity engine: UnityEngine.PlayerPrefs, settings kept between runs, here in a JSON file
// (default: PlayerPrefs.json under Application's folder in the temp folder; the player or a test may set
// another path with SetPath). Each change is written at once.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static string sPath;
		static Store sStore;

		internal static void SetPath(string path)
		{
			sPath = path;
			sStore = null;
		}

		static Store Prefs {
			get {
				if (sStore == null) {
					if (sPath == null) {
						sPath = Path.Combine(Application.sRoot, "PlayerPrefs.json");
					}
					sStore = File.Exists(sPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(sPath)) : new Store();
				}
				return sStore;
			}
		}

		public static void SetInt(string key, int value)
		{
			Prefs.Strings.Remove(key);
			Prefs.Ints[key] = value;
			Save();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Prefs.Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs.Ints.Remove(key);
			Prefs.Strings[key] = value;
			Save();
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Prefs.Ints.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Prefs.Ints.Remove(key);
			Prefs.Strings.Remove(key);
			Save();
		}

		public static void Save()
		{
			Store store = Prefs;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(sPath)));
			File.WriteAllText(sPath, JsonSerializer.Serialize(store));
		}
	}
}
