using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.Transport
{
    /// <summary>
    /// The daily device report: the device id, the app version and the accounts that signed in on
    /// this device (SgsData keeps their tokens encrypted; they are sent decrypted). The server
    /// answers with the device state code SgsManager maps to SgsState.
    /// </summary>
    public static class SgsReportRequest
    {
        public static async Task<SgsReportResponse> Send()
        {
            var values = new Dictionary<string, object>
            {
                { "uuid", HardwareInfoHelper.GetDeviceHWID() },
                { "version", AssemblyHelper.InformationalVersion },
                { "tokens", (Settings.Default.SgsData ?? new List<string>()).Select(token => CryptoHelper.Decrypt(token, nameof(Send))).ToList() }
            };

            return JsonConvert.DeserializeObject<SgsReportResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/sgs/report", values));
        }
    }

    public sealed class SgsReportResponse
    {
        /// <summary>
        /// 0 none, 1 banned (free or banned accounts only), 2 force update, 4 login required.
        /// </summary>
        [JsonProperty("result")]
        public int Result { get; set; }
    }
}
