// Engine stand-in: Unity's PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        // Like Unity, each key holds one value of one kind; setting it again replaces both.
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_Path;

        static Store Prefs
        {
            get
            {
                if (s_Store == null) Load();
                return s_Store;
            }
        }

        static void Load()
        {
            s_Path = Path.Combine(Application.persistentDataPath, FileName);
            s_Store = null;
            if (File.Exists(s_Path))
            {
                try
                {
                    s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(s_Path));
                }
                catch (JsonException e)
                {
                    Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message);
                }
            }
            if (s_Store == null) s_Store = new Store();
        }

        // Forgets what is held and loads again, from the current Application.persistentDataPath, on next use.
        internal static void Reload()
        {
            s_Store = null;
            s_Path = null;
        }

        static void Remove(string key)
        {
            Prefs.ints.Remove(key);
            Prefs.floats.Remove(key);
            Prefs.strings.Remove(key);
        }

        /// <summary>
        /// Unlike Unity, this stub has no SetString or DeleteAll, so string values can only come
        /// from the loaded file.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Prefs.floats[key] = value; }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Prefs.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key) =>
            Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);

        public static void DeleteKey(string key) { Remove(key); }

        /// <summary>
        /// Only Save writes the file, so anything set since the last Save is lost when the process
        /// ends, whereas Unity also writes prefs when the application quits.
        /// </summary>
        public static void Save()
        {
            Store store = Prefs;
            Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
            File.WriteAllText(s_Path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
