using System;
using Garsatra.Services.Managers.Logger;
using Microsoft.Win32;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Autostart through the current user's Run key. The value is named after the application and
    /// starts the running executable with /osrun, so an autostart launch can be told apart.
    /// </summary>
    public static class StartupHelper
    {
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        private static string StartupCommand => $"\"{AssemblyHelper.GetPathToExe}\" /osrun";

        /// <summary>
        /// False when the entry could not be written; the error is logged.
        /// </summary>
        public static bool WriteAppToStartup()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
                {
                    key.SetValue(AssemblyHelper.GetAppName, StartupCommand);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(StartupHelper), nameof(WriteAppToStartup), ex);
                return false;
            }
        }

        /// <summary>
        /// True also when there was no entry to remove.
        /// </summary>
        public static bool RemoveAppFromStartup()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true))
                {
                    key?.DeleteValue(AssemblyHelper.GetAppName, false);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(StartupHelper), nameof(RemoveAppFromStartup), ex);
                return false;
            }
        }

        public static bool IsAppAlreadyInStartupSection()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKeyPath))
            {
                return key?.GetValue(AssemblyHelper.GetAppName) != null;
            }
        }

        /// <summary>
        /// Rewrites the entry when it is missing or starts another path, for example after the
        /// application was moved or updated into a new folder.
        /// </summary>
        public static void FixAppStartup()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKeyPath))
            {
                if (key?.GetValue(AssemblyHelper.GetAppName) as string == StartupCommand)
                    return;
            }

            WriteAppToStartup();
        }
    }
}
