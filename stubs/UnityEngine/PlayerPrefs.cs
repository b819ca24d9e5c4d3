// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): a key/value store of ints, floats and
// strings, read from Engine.SettingsPath/playerprefs.json on first use and written there by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> store;

		static string FilePath { get { return Path.Combine(Engine.SettingsPath, "playerprefs.json"); } }

		// File layout: { "key": { "int": 1 } | { "float": 1.5 } | { "string": "text" }, ... }
		static Dictionary<string, object> Store
		{
			get
			{
				if (store != null)
					return store;
				store = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					{
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						{
							foreach (JsonProperty v in p.Value.EnumerateObject())
							{
								if (v.Name == "int")
									store[p.Name] = v.Value.GetInt32();
								else if (v.Name == "float")
									store[p.Name] = v.Value.GetSingle();
								else
									store[p.Name] = v.Value.GetString();
							}
						}
					}
				}
				return store;
			}
		}

		public static void SetInt(string key, int value) { Store[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetFloat(string key, float value) { Store[key] = value; }

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetString(string key, string value) { Store[key] = value ?? ""; }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Store.ContainsKey(key); }

		public static void DeleteKey(string key) { Store.Remove(key); }

		/// <summary>
		/// Changes reach the file only here, while Unity also writes PlayerPrefs to disk by itself
		/// when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Engine.SettingsPath);
			using (var stream = File.Create(FilePath))
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> p in Store)
				{
					w.WriteStartObject(p.Key);
					if (p.Value is int)
						w.WriteNumber("int", (int)p.Value);
					else if (p.Value is float)
						w.WriteNumber("float", (float)p.Value);
					else
						w.WriteString("string", (string)p.Value);
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}
	}
}
