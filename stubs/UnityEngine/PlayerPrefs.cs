// Stand-in for the Unity engine: PlayerPrefs. Settings kept in the file PlayerPrefs.txt in
// Application.persistentDataPath (one "int|string <tab> key <tab> value" line each, key and value
// escaped), written at every change and read again after HostLoop.Reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Unity keeps changes in memory until PlayerPrefs.Save or a normal quit, whereas this
            // stub rewrites the whole file on every set.
            Write();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Write();
        }

        // Forgets what was read, so that the file is read again (after HostLoop.Reset).
        internal static void Unload()
        {
            values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = Read();
                }
                return values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            var result = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return result;
            }
            foreach (var line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                int number;
                if (parts[0] == "int" && int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number))
                {
                    result[key] = number;
                }
                else if (parts[0] == "string")
                {
                    result[key] = text;
                }
            }
            return result;
        }

        private static void Write()
        {
            var lines = new List<string>();
            foreach (var pair in values)
            {
                string kind = pair.Value is int ? "int" : "string";
                string text = pair.Value is int ? ((int)pair.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : (string)pair.Value;
                lines.Add(kind + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(text));
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }
}
