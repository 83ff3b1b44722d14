// Stand-in for UnityEngine.PlayerPrefs: small settings kept in a file under the persistent data path.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Int settings by key; Save writes them (with those saved before) to PlayerPrefs.txt in the persistent data path.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> s_values = new Dictionary<string, int>();

        static string FilePath
        {
            get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        /// <summary>
        /// Reads the saved file again (or starts empty when there is none). One "key=value" line per setting.
        /// </summary>
        internal static void Reload()
        {
            s_values.Clear();
            string file = FilePath;
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int eq = line.LastIndexOf('=');
                int value;
                if (eq > 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    s_values[line.Substring(0, eq)] = value;
                }
            }
        }

        public static void SetInt(string key, int value)
        {
            s_values[key] = value;
        }

        public static void Save()
        {
            string file = FilePath;
            if (file == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, int> kv in s_values)
            {
                sb.Append(kv.Key.Replace("\n", " ")).Append('=').Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
        }
    }
}
