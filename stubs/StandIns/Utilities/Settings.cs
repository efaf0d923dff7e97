// Stand-in for the Utilities library: Settings, the program's folder and its key=value settings file.
using System;
using System.Collections.Generic;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// Where the running program lives, and its settings: key=value lines of settings.txt beside
    /// the program, read once (no file, no settings).
    /// </summary>
    public class Settings
    {
        private static Settings _instance;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private Settings()
        {
            string path = GetRunningDirectory() + "settings.txt";
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                        _values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        /// <summary>The settings, read on first use.</summary>
        public static Settings Instance => _instance ?? (_instance = new Settings());

        /// <summary>The value of a setting, null when it is unset.</summary>
        public string this[string key]
        {
            get { return _values.TryGetValue(key, out string value) ? value : null; }
            set { _values[key] = value; }
        }

        /// <summary>The folder of the running program, ending with a directory separator.</summary>
        public static string GetRunningDirectory()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir += Path.DirectorySeparatorChar;
            return dir;
        }
    }
}
