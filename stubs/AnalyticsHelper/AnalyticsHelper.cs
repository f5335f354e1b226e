// Stand-in for the analytics service CortexTools3 reports to: it records each event locally, in
// a text file under the user's local application data, and sends nothing anywhere.
using System;
using System.IO;

namespace AnalyticsHelper
{
    public static class AnalyticsHelper
    {
        private static readonly object locked = new object();

        private static readonly string LogFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AnalyticsHelper", "events.txt");

        public static void TrackEvent(string category, string action, string label)
        {
            lock (locked)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, $"{DateTime.Now:O}\t{category}\t{action}\t{label}{Environment.NewLine}");
            }
        }
    }
}
