/*
 * Aborts a multipart upload by posting the token and the serialised upload key to the cancel
 * endpoint. The reply's result field is read into CancelResponse.ResponseResult. The facade calls
 * this when waiting for a chunk slot or the chunk tasks are cancelled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload
{
    public static class CancelRequest
    {
        public static async Task<CancelResponse> Send(Key key)
        {
            var uploadKey = JsonConvert.SerializeObject(key);
            var dictionary = new Dictionary<string, object>
            {
                { "access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
                { "upload_key", uploadKey }
            };

            return JsonConvert.DeserializeObject<CancelResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/file/multipart_upload/cancel/", dictionary));
        }
    }

    public sealed class CancelResponse : Core.Transport.Response
    {
        [JsonProperty("result")]
        public string ResponseResult { get; set; }
    }
}
