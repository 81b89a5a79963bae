using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.Managers
{
    /// <summary>
    /// Shortens links through the Garsatra API.
    /// </summary>
    public static class ShortLinkManager
    {
        /// <summary>
        /// Returns the given URL unchanged when the API gives no short link, so callers tell a failed
        /// shortening by comparing the two.
        /// </summary>
        public static async Task<string> ShortenURL(string url)
        {
            try
            {
                var parameters = new Dictionary<string, object> { { "url", url } };
                var token = CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(ShortenURL));
                if (!string.IsNullOrEmpty(token))
                    parameters.Add("access_token", token);

                var response = JsonConvert.DeserializeObject<ShortLinkResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/short_link/create", parameters));

                return response != null && response.Result && !string.IsNullOrEmpty(response.Url) ? response.Url : url;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(ShortenURL), ex);
                return url;
            }
        }
    }

    public sealed class ShortLinkResponse : Response
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
