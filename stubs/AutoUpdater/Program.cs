// Stand-in for AutoUpdater.exe, the separate updater that License.PerformUpdate and
// PerformUpdateNew start. It updates nothing: it appends the arguments it got and the content of
// the instruction file it was handed (Update.ini, or the XML after "All") to
// LocalApplicationData/VELVORIX/UpdaterLog/AutoUpdater.log and exits 0.
using System;
using System.IO;

namespace AutoUpdater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VELVORIX", "UpdaterLog");
            Directory.CreateDirectory(folder);
            string instructions = args.Length > 1 && args[0] == "All" ? args[1] : args.Length > 0 ? args[0] : null;
            string log = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] AutoUpdater {1}{2}{3}{2}",
                DateTime.Now, string.Join(" ", args), Environment.NewLine,
                instructions != null && File.Exists(instructions) ? File.ReadAllText(instructions) : "(no instruction file)");
            File.AppendAllText(Path.Combine(folder, "AutoUpdater.log"), log);
            return 0;
        }
    }
}
