/*
 * Asks the notification service which notifications apply to this installation and returns the
 * JSON array reply. The query carries platform, device hardware ID, license plan, the signed-in
 * email if there is one, and the install date.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.Notification
{
    static class NotificationsListRequest
    {
        public static async Task<IEnumerable<global::Garsatra.Services.Notification>> Send()
        {
            // Values for a signed-out user are plan none and no email, because plan and email are
            // read only when a token is saved.
            var plan = "none";
            var email = "";

            if (!string.IsNullOrEmpty(Properties.Garsatra.Default.Token))
            {
                plan = LicenseManager.Plan;
                email = Properties.Garsatra.Default.Email;
            }

            var query = new Dictionary<string, dynamic>
            {
                { "platform", "win" },
                { "uuid", HardwareInfoHelper.GetDeviceHWID() }
            };

            var baseDate = new DateTime(1970, 1, 1);
            // Seconds since the Unix epoch, so an install date one day after the epoch gives
            // 86400.
            double installDate = Properties.Settings.Default.InstallDate.Subtract(baseDate).TotalSeconds;

            if (!string.IsNullOrEmpty(email))
            {
                query.Add("email", email);
            }

            query.Add("plan", plan);
            query.Add("install_date", installDate);

            var parameters = HttpRequests.ObjectToQuery(query);

            var response = await HttpRequests.GetRequest("https://notify.vendor.example/api/v1/notif/check" + parameters);

            var obj = JsonConvert.DeserializeObject<IEnumerable<global::Garsatra.Services.Notification>>(response);

            return obj;
        }
    }
}
