// Stands in for the Unity engine: PlayerPrefs, kept in a plain text file (the environment variable
// UNITY_PLAYERPREFS names it, else ./PlayerPrefs.txt) with one "key<TAB>type<TAB>value" line per key,
// type "int" or "float", numbers in the invariant culture. The file is read on first access and
// written by Save, as Unity does (the host calls Save when the game quits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string IntType = "int";
        private const string FloatType = "float";

        private class Entry
        {
            public string Type;
            public string Value;
        }

        // null until first access (and again after Reload).
        private static Dictionary<string, Entry> entries;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(path) ? "./PlayerPrefs.txt" : path;
            }
        }

        private static Dictionary<string, Entry> Entries
        {
            get
            {
                if (entries == null)
                    entries = Load();
                return entries;
            }
        }

        private static Dictionary<string, Entry> Load()
        {
            Dictionary<string, Entry> loaded = new Dictionary<string, Entry>();
            string path = FilePath;
            if (!File.Exists(path))
                return loaded;
            foreach (string line in File.ReadAllLines(path))
            {
                // The key is everything before the last two tabs.
                int valueTab = line.LastIndexOf('\t');
                if (valueTab <= 0)
                    continue;
                int typeTab = line.LastIndexOf('\t', valueTab - 1);
                if (typeTab < 0)
                    continue;
                Entry entry = new Entry();
                entry.Type = line.Substring(typeTab + 1, valueTab - typeTab - 1);
                entry.Value = line.Substring(valueTab + 1);
                loaded[line.Substring(0, typeTab)] = entry;
            }
            return loaded;
        }

        private static void Set(string key, string type, string value)
        {
            Entry entry = new Entry();
            entry.Type = type;
            entry.Value = value;
            Entries[key] = entry;
        }

        private static List<string> SortedKeys()
        {
            List<string> keys = new List<string>(Entries.Keys);
            keys.Sort(StringComparer.Ordinal);
            return keys;
        }

        // The stored int, or defaultValue if the key is missing or holds another type.
        public static int GetInt(string key, int defaultValue = 0)
        {
            Entry entry;
            int value;
            if (Entries.TryGetValue(key, out entry) && entry.Type == IntType
                && int.TryParse(entry.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, IntType, value.ToString(CultureInfo.InvariantCulture));
        }

        // The stored float, or defaultValue if the key is missing or holds another type.
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            Entry entry;
            float value;
            if (Entries.TryGetValue(key, out entry) && entry.Type == FloatType
                && float.TryParse(entry.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, FloatType, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteKey(string key)
        {
            Entries.Remove(key);
        }

        public static void DeleteAll()
        {
            entries = new Dictionary<string, Entry>();
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (string key in SortedKeys())
            {
                Entry entry = Entries[key];
                text.Append(key).Append('\t').Append(entry.Type).Append('\t').Append(entry.Value).Append('\n');
            }
            string path = FilePath;
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(path, text.ToString());
        }

        // For the host: drops what is in memory (unsaved changes too), so the next access reads the
        // file again, as a new run of the game would.
        internal static void Reload()
        {
            entries = null;
        }

        // For the host's `prefs` command: "key=value" lines sorted by key.
        public static List<string> Dump()
        {
            List<string> lines = new List<string>();
            foreach (string key in SortedKeys())
                lines.Add(key + "=" + Entries[key].Value);
            return lines;
        }
    }
}
