// Stand-in for UnityEngine.PlayerPrefs: int, float and string values kept in one JSON file, PlayerPrefs.json in Engine.PlayerPrefsFolder, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Data;   // null: read the file on next access

        sealed class PrefsFile
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static string FilePath => Path.Combine(Engine.PlayerPrefsFolder, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_Data;
                PrefsFile file = JsonSerializer.Deserialize<PrefsFile>(File.ReadAllText(FilePath));
                foreach (var p in file.Ints) s_Data[p.Key] = p.Value;
                foreach (var p in file.Floats) s_Data[p.Key] = p.Value;
                foreach (var p in file.Strings) s_Data[p.Key] = p.Value;
                return s_Data;
            }
        }

        /// <summary>
        /// Unity keeps changes in memory and writes them on Save or when the application quits;
        /// this stub rewrites the whole file on every set and delete.
        /// </summary>
        static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            var file = new PrefsFile();
            foreach (var p in Data)
            {
                if (p.Value is int i) file.Ints[p.Key] = i;
                else if (p.Value is float f) file.Floats[p.Key] = f;
                else file.Strings[p.Key] = (string)p.Value;
            }
            Directory.CreateDirectory(Engine.PlayerPrefsFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
