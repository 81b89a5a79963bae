/*
 * Calls the notification service's status-check address with a plain GET and returns the JSON
 * reply, whose only mapped field is uuid; unlike the list request, no query parameters are sent.
 */
using System.Threading.Tasks;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.Notification
{
    static class NotificationsCompareKeyRequest
    {
        internal class Status
        {
            [JsonProperty("uuid")]
            public string Uuid { get; set; }
        }

        public static async Task<Status> Send()
        {
            var response = await HttpRequests.GetRequest("https://notify.vendor.example/api/v1/notif/status/check");

            var obj = JsonConvert.DeserializeObject<Status>(response);

            return obj;
        }
    }
}
