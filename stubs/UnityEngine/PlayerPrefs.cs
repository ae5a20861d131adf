// Stand-in for Unity's engine (UnityEngine): player preferences kept in a JSON file in a folder the host names.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string _folder;

        /// <summary>Folder of the prefs file (not a Unity API); null keeps the prefs in memory only.</summary>
        public static string Folder
        {
            get => _folder;
            set { _folder = value; _values = null; }
        }

        static string File => _folder == null ? null : Path.Combine(_folder, "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = File != null && System.IO.File.Exists(File)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File))
                    : new Dictionary<string, object>();
                return _values;
            }
        }

        /// <summary>
        /// Every set or delete writes the whole file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && (v is long || v is int || v is double) ? System.Convert.ToInt32(v) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }

        public static void Save()
        {
            if (File == null) return;
            Directory.CreateDirectory(_folder);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
        }
    }
}
