// Stand-in for the engine's saved preferences (not the engine itself): kept in a file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    values = File.Exists(path) ? File.ReadLines(path).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out string value) ? int.Parse(value) : 0;

        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        /// <summary>
        /// Each set rewrites the file at once, unlike Unity, which keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            File.WriteAllLines(loadedFrom, values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }
}
