// Stand-in for the Plugin.Settings library (Xam.Plugins.Settings is not served here):
// the members the app calls, with the values kept in a file under LocalApplicationData.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static Settings Current { get; } = new Settings();
    }

    public class Settings
    {
        /// <summary>
        /// Values live in one text file under LocalApplicationData in this stub, while
        /// Plugin.Settings keeps them in each platform's own preferences store.
        /// </summary>
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "settings.txt");

        Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }

        public bool Contains(string key) => Read().ContainsKey(key);

        public bool AddOrUpdateValue(string key, bool value)
        {
            var values = Read();
            values[key] = value.ToString();
            Write(values);
            return true;
        }

        public void Clear() => Write(new Dictionary<string, string>());
    }
}
