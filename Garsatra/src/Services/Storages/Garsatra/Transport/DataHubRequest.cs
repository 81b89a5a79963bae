using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core.Transport;

namespace Garsatra.Services.Storages.Garsatra.Transport
{
    /// <summary>
    /// Usage events for the analytics endpoint at GarsatraConstants.DataHubUrl. Sending never
    /// throws: when offline or refused, the failure is only logged.
    /// </summary>
    public static class DataHubRequest
    {
        /// <summary>
        /// Posts the event name with the device id, the app version and the optional data.
        /// </summary>
        public static async Task Send(string eventName, Dictionary<string, object> data = null)
        {
            try
            {
                var values = new Dictionary<string, object>
                {
                    { "event", eventName },
                    { "uuid", HardwareInfoHelper.GetDeviceHWID() },
                    { "platform", "win" },
                    { "version", AssemblyHelper.InformationalVersion },
                    { "data", data ?? new Dictionary<string, object>() }
                };

                await HttpRequests.PostRequest(GarsatraConstants.DataHubUrl, values);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(DataHubRequest), ex, eventName);
            }
        }

        /// <summary>
        /// The daily sign of life, sent by SgsManager once per 24 hours.
        /// </summary>
        public static Task SendPingEvent()
        {
            return Send("ping");
        }
    }
}
