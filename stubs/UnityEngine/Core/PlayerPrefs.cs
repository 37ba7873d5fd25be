// Stand-in for Unity's PlayerPrefs, Resources and TextAsset (UnityEngine): typed values kept in a file in the host's
// save folder; assets the host registers, or text files in Resources/ beside the game's binaries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        static string _folder;

        // Host: loads <folder>/prefs.txt (replacing what is in memory); Save() writes there.
        // A line: type (int/float/string), tab, key, tab, value; tabs, newlines and backslashes escaped.
        public static void SetSaveFolder(string folder)
        {
            _folder = folder;
            _values.Clear();
            string file = Path.Combine(folder, "prefs.txt");
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "int")
                    _values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "float")
                    _values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else
                    _values[key] = value;
            }
        }

        public static void Save()
        {
            // Until the host calls SetSaveFolder, Save writes nothing and values live only in
            // memory. Unity's PlayerPrefs always has a storage place.
            if (_folder == null)
                return;
            var text = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in _values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "prefs.txt"), text.ToString());
        }

        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value ?? ""; }

        // A value stored with another type gives the default.
        public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }

        internal static void Reset()
        {
            _values.Clear();
            _folder = null;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // Host: Load(path) returns this asset; a GameObject registered becomes a prefab.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
                go._prefab = true;
            _assets[path] = asset;
        }

        // A registered asset, else a TextAsset from Resources/<path>.csv|.txt|.json beside the binaries, else null.
        public static Object Load(string path)
        {
            if (_assets.TryGetValue(path, out Object asset))
                return asset;
            // Only these three extensions become a TextAsset. Unity also loads other text files,
            // such as .xml, .bytes or .html. Any other asset type gives null here unless it was
            // registered.
            foreach (string ext in new[] { ".csv", ".txt", ".json" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        internal static void Reset() { _assets.Clear(); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
