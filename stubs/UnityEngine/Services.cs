// Stand-in for the Unity engine: the static services the scripts call (Time, Input, Debug,
// Application, SystemInfo, PlayerPrefs, Resources). Settings come from environment variables:
// UNITY_PERSISTENT_DATA_PATH (the save folder, default ./SaveData) and UNITY_WEB_HOST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        // Game time: it moves only as the player loop runs frames.
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Always the origin in this stub; Unity reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        // True during the one frame after a "key" command.
        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }

    public enum LogType
    {
        Error,
        Warning = 2,
        Log,
        Exception
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Write(exception.GetType().Name + ": " + exception.Message + " " + at, LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            string text = Convert.ToString(message);
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, type);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, LogType type)
        {
            // The stack trace is always empty in this stub; Unity passes one to these listeners.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }

        public static string productName { get { return Assembly.GetEntryAssembly()?.GetName().Name ?? "Game"; } }

        /// <summary>
        /// Fixed in this stub; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "SaveData") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }

        public static string deviceModel { get { return Environment.MachineName + " " + RuntimeInformation.OSArchitecture; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json in the save folder; Save writes it, and quitting saves.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Store Prefs
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Prefs.Ints[key] = value; }
        public static void SetFloat(string key, float value) { Prefs.Floats[key] = value; }
        public static void SetString(string key, string value) { Prefs.Strings[key] = value; }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        public static void Save()
        {
            if (store != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Reads the files shipped under Resources beside the program; a path has no extension.
    /// </summary>
    public static class Resources
    {
        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : Asset(file) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(Asset).OfType<T>().ToArray();
        }

        private static Object Asset(string file)
        {
            // Every file becomes a TextAsset in this stub, so loading any other type gives null;
            // Unity imports each asset as its own type.
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }
    }
}
