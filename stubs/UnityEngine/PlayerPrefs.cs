// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available): int/float/string values persisted to
// Application.persistentDataPath/PlayerPrefs.json on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Nothing in this stub throws this exception, unlike Unity, which throws it when a value would
    /// make the stored prefs exceed their storage limit.
    /// </summary>
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, KeyValuePair<char, string>> values;
        static string loadedFrom;

        /// <summary>
        /// Prefs live in a JSON file, unlike Unity, which keeps them in the registry on Windows and
        /// in a plist on macOS.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, KeyValuePair<char, string>>();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    try
                    {
                        var raw = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
                        if (raw != null)
                            foreach (var kv in raw)
                                if (kv.Value != null && kv.Value.Length == 2 && kv.Value[0].Length == 1)
                                    values[kv.Key] = new KeyValuePair<char, string>(kv.Value[0][0], kv.Value[1]);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                    }
                }
                return values;
            }
        }

        static void Write()
        {
            var raw = new Dictionary<string, string[]>();
            foreach (var kv in values) raw[kv.Key] = new[] { kv.Value.Key.ToString(), kv.Value.Value };
            string path = FilePath;
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(raw));
            File.Move(tmp, path, true);
        }

        static void Set(string key, char type, string value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (gate)
            {
                Values[key] = new KeyValuePair<char, string>(type, value);
                // Every change is written to disk at once, unlike Unity, which writes prefs to
                // disk only on Save or when the application quits.
                Write();
            }
        }

        static bool TryGet(string key, char type, out string value)
        {
            lock (gate)
            {
                KeyValuePair<char, string> v;
                if (key != null && Values.TryGetValue(key, out v) && v.Key == type) { value = v.Value; return true; }
                value = null;
                return false;
            }
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return TryGet(key, 'i', out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v;
            return TryGet(key, 'f', out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return TryGet(key, 's', out v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate) return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (key != null && Values.Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Write();
            }
        }

        public static void Save() { lock (gate) { Values.GetHashCode(); Write(); } }

        // the next use reads the file again (StubEngine.Reset, or a new PEEKABOO_DATA)
        internal static void ReloadFromFile()
        {
            lock (gate)
            {
                values = null;
                loadedFrom = null;
            }
            SystemInfo.Forget();
        }
    }
}
