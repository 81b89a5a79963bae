/*
 * Checks for, downloads and offers application updates through Velopack.
 * InitBackgroundCheckUpdates runs CheckUpdates at start, every four hours and on resume from
 * sleep; each check makes a new UpdateManager and replaces the stored update. Clicking the ready
 * notification calls RestartApp, which applies the last downloaded update.
 */
using System;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra;
using Velopack;

namespace Garsatra.Services.Managers
{
    public static class UpdaterService
    {
        /// <summary>
        /// Both fields are overwritten on every check, so RestartApp uses the latest pair.
        /// </summary>
        private static UpdateManager _updateManager;
        private static UpdateInfo _update;

        public static async Task InitBackgroundCheckUpdates()
        {
            var timer = new System.Timers.Timer(TimeSpan.FromHours(4).TotalMilliseconds) { Enabled = true };
            timer.Elapsed += async (_, _) => await CheckUpdates();
            timer.Start();

            Microsoft.Win32.SystemEvents.PowerModeChanged += async (_, e) =>
            {
                if (e.Mode == Microsoft.Win32.PowerModes.Resume)
                {
                    await CheckUpdates();
                }
            };

            await CheckUpdates();
        }

        public static void RestartApp()
        {
            // The update is scheduled to apply once this process exits, so this must run before
            // the exit call below.
            _updateManager.WaitExitThenApplyUpdates(_update);

            ApplicationManager.Instance.ActionExit();
        }

        private static async Task CheckUpdates()
        {
            try
            {
                // AllowVersionDowngrade lets a release older than the installed one be taken if
                // the server offers it.
                _updateManager = new UpdateManager(GarsatraConstants.UpdateApiDomain, new UpdateOptions()
                {
                    AllowVersionDowngrade = true,
                });

                _update = await _updateManager.CheckForUpdatesAsync();
                // Null means no newer release; nothing is downloaded or shown.
                if (_update == null)
                {
                    return;
                }

                await _updateManager.DownloadUpdatesAsync(_update);

                NotificationManager.ShowSimpleText(string.Format(Strings.About_DLLSetUp, _update.TargetFullRelease.Version), Strings.About_DLLSetUp_Header, clickAction: RestartApp);
                TriggersHelper.IsUpdateReady = true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("CheckUpdates", ex);
            }
        }
    }
}
