// Stand-in for UnityEngine's Application, SystemInfo, Debug, Resources, Input, Caching and WWWForm.
// Device-facing calls are recorded through OutsideEffects; paths come from the environment
// (GAME_DATA is persistentDataPath, default ./data).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version { get { return "1.8"; } }

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA");
                var path = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "./data" : dir).TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        // Set by Quit(); the host reads it to stop its loop.
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            QuitRequested = true;
            OutsideEffects.Record("quit", "");
        }

        public static void OpenURL(string url) { OutsideEffects.Record("url", url); }
    }

    public static class SystemInfo
    {
        // Kept in a file under persistentDataPath: a new data folder is a new device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        public static string deviceModel { get { return "StandIn Phone"; } }
    }

    // Log lines go to stderr, so the host's screen on stdout stays readable.
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Object.Blank<T>(path); }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }

        // Host-facing: where the pointer is (screen and world coordinates are the same here).
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
    }

    // The bundle cache: url and hash of every bundle downloaded in this run.
    public static class Caching
    {
        static readonly HashSet<string> Cached = new HashSet<string>();

        internal static void Add(string url, Hash128 hash) { lock (Cached) Cached.Add(url + "#" + hash); }
        public static bool IsVersionCached(string url, Hash128 hash) { lock (Cached) return Cached.Contains(url + "#" + hash); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
