/*
 * Sends one portion with HttpRequests.PutRequestWithData and parses the reply body as a JSON
 * string, which the facade uses as that portion's etag.
 */
using System.Threading;
using System.Threading.Tasks;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.Transport.MultipartUpload
{
    public static class S3PutRequest
    {
        public static async Task<string> Send(string address, byte[] buffer, int bytesCount, CancellationToken token) {
            return JsonConvert.DeserializeObject<string>(await HttpRequests.PutRequestWithData(address, buffer, bytesCount, token));
        }
    }
}
