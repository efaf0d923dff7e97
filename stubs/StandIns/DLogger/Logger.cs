// Stand-in for the DLogger library: Logger, a thread-safe text log file.
using System;
using System.IO;

namespace DLogger
{
    /// <summary>
    /// Appends one line per message to a text file: local timestamp, level, message and, when
    /// given, the exception's full text. Safe to call from any thread; creates the folder.
    /// </summary>
    public class Logger
    {
        private readonly string _filePath;
        private readonly object _lock = new object();

        public Logger(string filePath)
        {
            _filePath = Path.GetFullPath(filePath);
        }

        public void Error(string message) => Write("ERROR", message, null);

        public void Error(string message, Exception ex) => Write("ERROR", message, ex);

        public void Warning(string message) => Write("WARNING", message, null);

        public void Warning(string message, Exception ex) => Write("WARNING", message, ex);

        public void Info(string message) => Write("INFO", message, null);

        public void Info(string message, Exception ex) => Write("INFO", message, ex);

        private void Write(string level, string message, Exception ex)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message
                + (ex != null ? " | " + ex : "") + Environment.NewLine;
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                File.AppendAllText(_filePath, line);
            }
        }
    }
}
