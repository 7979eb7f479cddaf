// Stand-in for UnityEngine.PlayerPrefs: settings kept in memory and saved to the file PlayerPrefs.txt in
// Application.persistentDataPath (by Save, and when the player quits); read again when that path changes.
// File lines: type (i, f or s) TAB key TAB value, with \ TAB and line breaks escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_loadedPath;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                // A change of path clears every value set since the last Save; Unity's PlayerPrefs
                // keeps its values in memory for the whole run.
                if (path != s_loadedPath)
                {
                    s_loadedPath = path;
                    s_values.Clear();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] t = line.Split('\t');
                            if (t.Length != 3)
                                continue;
                            string key = Unescape(t[1]);
                            if (t[0] == "i")
                                s_values[key] = int.Parse(t[2], CultureInfo.InvariantCulture);
                            else if (t[0] == "f")
                                s_values[key] = float.Parse(t[2], CultureInfo.InvariantCulture);
                            else
                                s_values[key] = Unescape(t[2]);
                        }
                    }
                }
                return s_values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : Escape((string)kv.Value);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        // Forgets the values in memory (unsaved ones are lost); they are read from the file on next use.
        internal static void Reset()
        {
            s_loadedPath = null;
            s_values.Clear();
        }
    }
}
