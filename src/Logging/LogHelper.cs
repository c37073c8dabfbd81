using System;
using System.IO;

namespace IXVEVO.DynamicWallpaper.Logging
{
    /// <summary>
    /// Writes the watchdog's log into the product's data folder.
    /// </summary>
    internal static class LogHelper
    {
        internal static readonly string DataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IXVEVO", "DynamicWallpaper");

        public static void WriteWatchdogLog(string message)
        {
            Directory.CreateDirectory(DataFolder);
            File.AppendAllText(Path.Combine(DataFolder, "Watchdog.log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
        }
    }
}
