// Unity engine stand-in: UnityEngine.PlayerPrefs, kept in the JSON file PlayerPrefs.json under
// Application.persistentDataPath (read on first use, written on Save and when the player quits).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = Read();
				return s_Values;
			}
		}

		// File shape: { "key": { "int": 1 } | { "float": 1.5 } | { "string": "text" }, ... }
		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path))
				return values;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						foreach (JsonProperty v in p.Value.EnumerateObject())
						{
							if (v.Name == "int")
								values[p.Name] = v.Value.GetInt32();
							else if (v.Name == "float")
								values[p.Name] = v.Value.GetSingle();
							else
								values[p.Name] = v.Value.GetString();
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
			return values;
		}

		public static void Save()
		{
			if (s_Values == null)
				return;
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> kv in s_Values)
					{
						w.WriteStartObject(kv.Key);
						if (kv.Value is int)
							w.WriteNumber("int", (int)kv.Value);
						else if (kv.Value is float)
							w.WriteNumber("float", (float)kv.Value);
						else
							w.WriteString("string", (string)kv.Value);
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, ms.ToArray());
			}
		}

		// Forgets what is in memory (unsaved changes too); the next use reads the file again.
		internal static void Unload() { s_Values = null; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
