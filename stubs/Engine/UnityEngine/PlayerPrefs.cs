// Stand-in for UnityEngine.PlayerPrefs: string and int keys in one JSON file, prefs.json under
// Application.persistentDataPath, read lazily and written on every change and on Save().
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static JObject prefs;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static JObject Prefs
        {
            get
            {
                var file = FilePath;
                if (prefs == null || loadedFrom != file)
                {
                    prefs = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
                    loadedFrom = file;
                }
                return prefs;
            }
        }

        // Drops the cache; the next read loads the file again (PlayerLoop.Reset).
        internal static void Reload() { prefs = null; }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            var v = Prefs[key];
            return v != null && v.Type == JTokenType.String ? (string)v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            var v = Prefs[key];
            return v != null && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value ?? "";
            Save();
        }

        public static void SetInt(string key, int value)
        {
            // Each Set, and each DeleteKey that removes a key, writes the file at once, whereas
            // Unity by default writes preferences to disk only on Save() and when the application
            // quits.
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            if (Prefs.Remove(key))
                Save();
        }

        public static void Save() { File.WriteAllText(FilePath, Prefs.ToString()); }
    }
}
