using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using IXVEVO.DynamicWallpaper.AppData;
using IXVEVO.DynamicWallpaper.Logging;

/// <summary>
/// A lightweight Watchdog process that monitors
/// IXVEVO.DynamicWallpaperBackground.exe and restarts it automatically
/// if it crashes or gets terminated.
/// </summary>
internal class Watchdog
{
    private const string MutexName = @"Global\IXVEVO.DynamicWallpaperWatchdog.SingleInstance";

    private static void Main()
    {
        try
        {
            MutexSecurity ms = new MutexSecurity();
            ms.AddAccessRule(new MutexAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                MutexRights.FullControl,
                AccessControlType.Allow));

            bool createdNew;
            using (Mutex singleInstanceMutex = new Mutex(false, MutexName, out createdNew, ms))
            {
                try
                {
                    if (!singleInstanceMutex.WaitOne(0))
                    {
                        LogHelper.WriteWatchdogLog("Another Watchdog instance is already running. Exiting.");
                        return;
                    }
                }
                catch (AbandonedMutexException)
                {
                    LogHelper.WriteWatchdogLog("Acquired abandoned mutex from previous instance.");
                }

                try
                {
                    Run();
                }
                finally
                {
                    singleInstanceMutex.ReleaseMutex();
                }
            }
        }
        catch (Exception ex)
        {
            LogHelper.WriteWatchdogLog("Watchdog failed to start: " + ex.Message);
        }
    }

    private static void Run()
    {
        const string target = "IXVEVO.DynamicWallpaperBackground.exe";
        string baseDir = AppDomain.CurrentDomain.BaseDirectory;
        string exePath = Path.Combine(baseDir, target);
        int restartDelayMs = 3000;

        var dynamicWallpaperAppData = DynamicWallpaperStorageDataHelper.GetAppData();

        LogHelper.WriteWatchdogLog("Watchdog starting. Base directory: " + baseDir);
        LogHelper.WriteWatchdogLog("Target executable: " + exePath);

        if (!File.Exists(exePath))
        {
            LogHelper.WriteWatchdogLog("ERROR: " + target + " not found at " + exePath);
            return;
        }

        DateTime windowStart = DateTime.Now;
        int restartCount = 0;

        while (dynamicWallpaperAppData.IsDynamicWallpaperOn)
        {
            // Reset counter if outside 15-second window
            if ((DateTime.Now - windowStart).TotalSeconds > 15)
            {
                restartCount = 0;
                windowStart = DateTime.Now;
            }

            restartCount++;
            if (restartCount >= 3)
            {
                dynamicWallpaperAppData.IsDynamicWallpaperOn = false;
                DynamicWallpaperStorageDataHelper.SetAppData(dynamicWallpaperAppData);
                LogHelper.WriteWatchdogLog("Watchdog stopping due to excessive restarts.");
                break;
            }

            Process process = new Process();
            process.StartInfo.FileName = exePath;
            process.StartInfo.WorkingDirectory = baseDir;

            try
            {
                process.Start();
                LogHelper.WriteWatchdogLog(string.Format("Started {0} (PID={1})", target, process.Id));

                process.WaitForExit();
                LogHelper.WriteWatchdogLog(string.Format("{0} exited with code {1}", target, process.ExitCode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteWatchdogLog("Failed to start " + target + ": " + ex.Message);
            }

            Thread.Sleep(restartDelayMs);
        }
    }
}
