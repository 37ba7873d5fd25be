// Stand-in for the anti-cheat library's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes): typed values
// kept through UnityEngine.PlayerPrefs as strings that carry their type, e.g. "int:5".
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static void SetTyped(string key, string type, string value)
        {
            // Stores under the key name as given, in readable text; the anti-cheat library
            // encrypts both the key name and the value before writing them to PlayerPrefs.
            PlayerPrefs.SetString(key, type + ":" + value);
        }

        // The stored text after "type:", or null when the key is missing or holds another type.
        static string GetTyped(string key, string type)
        {
            if (!PlayerPrefs.HasKey(key)) return null;
            string stored = PlayerPrefs.GetString(key);
            if (stored == null || !stored.StartsWith(type + ":", System.StringComparison.Ordinal)) return null;
            return stored.Substring(type.Length + 1);
        }

        public static void SetInt(string key, int value)
        {
            SetTyped(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            string text = GetTyped(key, "int");
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            SetTyped(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            string text = GetTyped(key, "float");
            return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetDouble(string key, double value)
        {
            SetTyped(key, "double", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static double GetDouble(string key, double defaultValue = 0d)
        {
            double value;
            string text = GetTyped(key, "double");
            return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetULong(string key, ulong value)
        {
            SetTyped(key, "ulong", value.ToString(CultureInfo.InvariantCulture));
        }

        public static ulong GetULong(string key, ulong defaultValue = 0)
        {
            ulong value;
            string text = GetTyped(key, "ulong");
            return text != null && ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            SetTyped(key, "bool", value ? "1" : "0");
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            string text = GetTyped(key, "bool");
            return text != null ? text == "1" : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            SetTyped(key, "string", value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string text = GetTyped(key, "string");
            return text ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
