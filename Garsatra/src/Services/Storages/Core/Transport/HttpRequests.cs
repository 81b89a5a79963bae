using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Helpers;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Core.Transport
{
    /// <summary>
    /// Plain HTTP calls to the Garsatra API and to pre-signed storage addresses. Every request
    /// carries the application user agent and honours the /http10 switch.
    /// </summary>
    public static class HttpRequests
    {
        private static readonly HttpClient Client = new HttpClient();

        private static readonly object AwsClientLock = new object();
        private static HttpClient _awsClient;
        private static int _awsClientUsers;

        /// <summary>
        /// Posts the values as a JSON body and returns the response body, whatever the status code,
        /// so API error answers reach the caller's deserialisation.
        /// </summary>
        public static async Task<string> PostRequest(string url, Dictionary<string, object> values)
        {
            var request = CreateRequest(HttpMethod.Post, url);
            request.Content = new StringContent(JsonConvert.SerializeObject(values), Encoding.UTF8, RequestContentType.JSON);

            using (var response = await Client.SendAsync(request))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }

        public static async Task<string> GetRequest(string url)
        {
            using (var response = await Client.SendAsync(CreateRequest(HttpMethod.Get, url)))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Downloads and decodes an image. The result is frozen, so it can be used on any thread.
        /// </summary>
        public static async Task<BitmapSource> GetImageRequest(string url)
        {
            using (var response = await Client.SendAsync(CreateRequest(HttpMethod.Get, url)))
            {
                response.EnsureSuccessStatusCode();
                var bytes = await response.Content.ReadAsByteArrayAsync();

                using (var stream = new MemoryStream(bytes))
                {
                    var image = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    image.Freeze();
                    return image;
                }
            }
        }

        /// <summary>
        /// PUTs the first bytesCount bytes of the buffer through the shared storage client and
        /// returns the ETag header as sent, quotes included.
        /// </summary>
        public static async Task<string> PutRequestWithData(string address, byte[] buffer, int bytesCount, CancellationToken token)
        {
            var request = CreateRequest(HttpMethod.Put, address);
            request.Content = new ByteArrayContent(buffer, 0, bytesCount);

            using (var response = await _awsClient.SendAsync(request, token))
            {
                response.EnsureSuccessStatusCode();
                return response.Headers.ETag?.ToString();
            }
        }

        /// <summary>
        /// Builds "?key=value&amp;..." with encoded values; numbers use the invariant culture.
        /// </summary>
        public static string ObjectToQuery<T>(Dictionary<string, T> parameters)
        {
            return "?" + string.Join("&", parameters.Select(parameter =>
                $"{UrlHelper.Encode(parameter.Key)}={UrlHelper.Encode(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture))}"));
        }

        /// <summary>
        /// Takes a use of the client for storage uploads; it is created by the first user.
        /// </summary>
        public static void CreateAwsClient()
        {
            lock (AwsClientLock)
            {
                if (_awsClientUsers++ == 0)
                {
                    _awsClient = new HttpClient { Timeout = TimeSpan.FromMinutes(1) };
                }
            }
        }

        /// <summary>
        /// Gives back a use taken by CreateAwsClient; the last one disposes the client.
        /// </summary>
        public static void FreeAwsClient()
        {
            lock (AwsClientLock)
            {
                if (--_awsClientUsers == 0)
                {
                    _awsClient.Dispose();
                    _awsClient = null;
                }
            }
        }

        private static HttpRequestMessage CreateRequest(HttpMethod method, string url)
        {
            var request = new HttpRequestMessage(method, url)
            {
                Version = ServiceConstants.IsUseHttp10 ? HttpVersion.Version10 : HttpVersion.Version11
            };
            request.Headers.TryAddWithoutValidation("User-Agent", ServiceConstants.UserAgent);
            return request;
        }
    }
}
