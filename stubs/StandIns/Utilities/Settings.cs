// Stand-in for the Utilities library: Settings, the program's folder.
using System;
using System.IO;

namespace Utilities
{
    /// <summary>Where the running program lives.</summary>
    public static class Settings
    {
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
