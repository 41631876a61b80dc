// Stand-in for the game engine (not the engine itself): PlayerPrefs kept in a plain text file
// (one "key<TAB>type<TAB>value" a line, invariant culture), written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static string path = "PlayerPrefs.txt";
        static Dictionary<string, object> values;   // loaded lazily

        static Dictionary<string, object> Values { get { if (values == null) Load(path); return values; } }

        internal static void Load(string file)
        {
            path = file;
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t', 3);
                if (p.Length < 3) continue;
                string key = Unescape(p[0]);
                switch (p[1])
                {
                    case "int": values[key] = int.Parse(p[2], CultureInfo.InvariantCulture); break;
                    case "float": values[key] = float.Parse(p[2], CultureInfo.InvariantCulture); break;
                    case "string": values[key] = Unescape(p[2]); break;
                }
            }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                    : kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : Escape((string)kv.Value);
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(val).Append('\n');
            }
            // The whole file is rewritten on each Set; Unity writes to disk only on Save or when
            // the application quits.
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
    }
}
