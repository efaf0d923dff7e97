// Stand-in for System.Speech (Windows-only): SpeechSynthesizer, speaking through espeak-ng or espeak when installed.
using System.Diagnostics;
using System.IO;

namespace System.Speech.Synthesis
{
    /// <summary>
    /// Speaks text with espeak-ng (or espeak) found on PATH; without either, Speak does nothing.
    /// </summary>
    public class SpeechSynthesizer
    {
        private readonly string _engine = FindEngine();

        /// <summary>Speaks the text and returns when the speech has ended.</summary>
        public void Speak(string textToSpeak)
        {
            if (_engine == null || string.IsNullOrEmpty(textToSpeak))
                return;

            var info = new ProcessStartInfo(_engine, "--stdin")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(textToSpeak);
                process.StandardInput.Close();
                process.WaitForExit();
            }
        }

        private static string FindEngine()
        {
            string[] dirs = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator);
            foreach (string name in new[] { "espeak-ng", "espeak" })
            {
                foreach (string dir in dirs)
                {
                    if (dir.Length > 0 && File.Exists(Path.Combine(dir, name)))
                        return Path.Combine(dir, name);
                }
            }
            return null;
        }
    }
}
