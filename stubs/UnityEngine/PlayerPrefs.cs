// Stand-in for the Unity 4 engine (UnityEngine): PlayerPrefs kept in one JSON file (PlayerPrefs.FilePath); headless, no rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		// key -> [type ("int" | "float" | "string"), value]
		static Dictionary<string, string[]> _prefs;
		static string _loadedFrom;

		public static string FilePath = "playerprefs.txt";

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				if (_prefs == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_prefs = new Dictionary<string, string[]>();
					try
					{
						if (File.Exists(FilePath))
							_prefs = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? _prefs;
					}
					catch (Exception e)
					{
						Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
					}
				}
				return _prefs;
			}
		}

		static void Set(string key, string type, string value)
		{
			Prefs[key] = new[] { type, value };
			// Writes the whole file on every set; Unity keeps changes in memory until Save or
			// quit.
			Save();
		}

		static string Get(string key, string type)
		{
			string[] v;
			return Prefs.TryGetValue(key, out v) && v.Length == 2 && v[0] == type ? v[1] : null;
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		public static void Save()
		{
			try
			{
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message);
			}
		}
	}
}
