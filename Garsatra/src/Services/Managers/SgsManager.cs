/*
 * Sends a periodic report to the server and applies its answer to the stored SgsState.
 * InitBackgroundCheckSgs calls SendData at start, every three hours and on resume from sleep, but
 * SendData only reports when at least a day has passed since the stored SgsDate, so most calls
 * return early. A due run refreshes the video limit flag, sends a ping, posts the report, maps its
 * result through NextState and then stamps the date.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.Storages.Garsatra.Transport;
using Garsatra.Services.Storages.Core.Transport;

namespace Garsatra.Services.Managers
{
    public static class SgsManager
    {
        public static async Task InitBackgroundCheckSgs()
        {
            var timer = new System.Timers.Timer(TimeSpan.FromHours(3).TotalMilliseconds) { Enabled = true };
            timer.Elapsed += async (_, _) => await SendData();
            timer.Start();

            Microsoft.Win32.SystemEvents.PowerModeChanged += async (_, e) =>
            {
                if (e.Mode == Microsoft.Win32.PowerModes.Resume)
                {
                    await SendData();
                }
            };

            await SendData();
        }

        private static async Task SendData()
        {
            var updateDate = false;
            try
            {
                // A stored date equal to this fixed value is replaced by two days ago and nothing
                // is sent; the next call then finds 48 hours passed and reports.
                if (Settings.Default.SgsDate.Date == new DateTime(1991, 06, 20))
                {
                    Settings.Default.SgsDate = DateTime.UtcNow.AddDays(-2);
                    Settings.Default.Save();
                    return;
                }

                if (!IsReportDue(Settings.Default.SgsDate, DateTime.UtcNow))
                    return;
                updateDate = true;
            }
            catch
            {
                // If reading the date fails it is reset to now and the report is still sent, but
                // updateDate stays false so the date is not stamped again after success.
                Settings.Default.SgsDate = DateTime.UtcNow;
                Settings.Default.Save();
            }

            try
            {
                await CheckVideoLimits();
                await DataHubRequest.SendPingEvent();

                var response = await SgsReportRequest.Send();
                // Within this method the new state is written to disk only by the Save in the due
                // branch below.
                Settings.Default.SgsState = NextState(response.Result, Settings.Default.SgsState);

                if (updateDate)
                {
                    Settings.Default.SgsDate = DateTime.UtcNow;
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex, nameof(SendData));
            }
        }

        /// <summary>
        /// A stored date in the future (clock changed) does not block sending; the date is simply
        /// rewritten after success. Example: last sent 10:00 yesterday, now 09:00 today gives 23
        /// hours, so nothing is sent.
        /// </summary>
        internal static bool IsReportDue(DateTime lastReport, DateTime now)
        {
            return lastReport.Date > now.Date || (now - lastReport).TotalHours >= 24;
        }

        /// <summary>
        /// Maps the server result: 0 clears the state, 2 forces an update, 4 asks for sign-in, 1
        /// bans only free or banned accounts, and 3 or any other value keeps the current state.
        /// </summary>
        internal static SgsState NextState(int result, SgsState current)
        {
            switch (result)
            {
                case 0:
                    return SgsState.None;
                case 1:
                    return LicenseManager.FreeAccount || LicenseManager.BannedAccount ? SgsState.Banned : current;
                case 2:
                    return SgsState.ForceUpdate;
                case 4:
                    return SgsState.LoginRequired;
                default:
                    return current;
            }
        }

        private static async Task CheckVideoLimits()
        {
            try
            {
                // Queried only while the flag is false; once it turns true it is never asked
                // again. The value of the first entry in the returned map is used, and an empty
                // map gives false.
                if (!Settings.Default.IsTLE)
                {
                    var str = await HttpRequests.GetRequest(GarsatraConstants.ApiDomain + "/features/config");
                    var list = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, bool>>(str).FirstOrDefault();
                    Settings.Default.IsTLE = list.Value;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex, nameof(CheckVideoLimits));
            }
        }
    }
}
