// Stand-in for UnityEngine's PlayerPrefs: int, float and string values kept in one JSON file,
// <persistentDataPath>/PlayerPrefs.json, written on Save and on every Set. A null key is "".
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(FilePath)))
                        values[p.Key] = p.Value.Type == JTokenType.Integer ? (int)p.Value
                            : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
                return values;
            }
        }

        internal static void Reload() => values = null;

        /// <summary>
        /// Every Set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key ?? ""] = value;
            Save();
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key ?? "", out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key ?? "");

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key ?? "")) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
