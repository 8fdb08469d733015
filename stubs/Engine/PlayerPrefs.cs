// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, int and string settings kept in memory and saved
// as JSON to PlayerPrefs.json in the folder named by env GAME_PREFS_DIR (default ./prefs); loaded on first
// use, written by Save() and when the game quits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FILE_NAME = "PlayerPrefs.json";
        static Dictionary<string, object> s_Values;

        static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "prefs") : dir;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = LoadFile();
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>
        /// Rewrites the whole JSON file on each call. Unity keeps these values in a platform store
        /// instead, such as the registry on Windows.
        /// </summary>
        public static void Save()
        {
            JsonObject root = new JsonObject();
            JsonObject ints = new JsonObject(), strings = new JsonObject();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                if (kv.Value is int i) ints[kv.Key] = i;
                else strings[kv.Key] = (string)kv.Value;
            }
            root["ints"] = ints;
            root["strings"] = strings;
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, FILE_NAME), root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Stand-in only: forgets unsaved values and reads the file again on next use.</summary>
        public static void ReloadFromDisk()
        {
            s_Values = null;
        }

        static Dictionary<string, object> LoadFile()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = Path.Combine(Folder, FILE_NAME);
            if (!File.Exists(path))
                return values;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = doc.RootElement;
                    if (root.TryGetProperty("ints", out JsonElement ints))
                        foreach (JsonProperty p in ints.EnumerateObject())
                            values[p.Name] = (int)p.Value.GetDouble();
                    if (root.TryGetProperty("strings", out JsonElement strings))
                        foreach (JsonProperty p in strings.EnumerateObject())
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }
    }
}
