// Stand-in for Box.V2's request sending: one HTTP exchange with the bearer token, refreshed once when Box answers 401.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Box.V2.Auth;
using Box.V2.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Box.V2
{
    internal class BoxService
    {
        internal static readonly HttpClient Http = new HttpClient();

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter(), new BoxItemConverter() }
        };

        private readonly AuthRepository _auth;

        internal BoxService(AuthRepository auth)
        {
            _auth = auth;
        }

        /// <summary>
        /// createRequest is called again for the retry after a refresh, so it must build a new
        /// message each time.
        /// </summary>
        internal async Task<T> SendAsync<T>(Func<HttpRequestMessage> createRequest)
        {
            var response = await SendWithTokenAsync(createRequest());
            if (response.StatusCode == HttpStatusCode.Unauthorized && _auth.Session?.RefreshToken != null)
            {
                response.Dispose();
                await _auth.RefreshAccessTokenAsync();
                response = await SendWithTokenAsync(createRequest());
            }

            using (response)
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), JsonSettings);
            }
        }

        internal static StringContent Json(object body)
        {
            return new StringContent(JsonConvert.SerializeObject(body, JsonSettings), System.Text.Encoding.UTF8, "application/json");
        }

        private Task<HttpResponseMessage> SendWithTokenAsync(HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _auth.Session?.AccessToken);
            return Http.SendAsync(request);
        }
    }
}
