/*
 * Finishes a multipart upload by serialising the whole Key, including its Etags list, to a JSON
 * string and posting it with the token to the confirm endpoint. The reply is parsed as a
 * ConfirmResponse, whose FileId identifies the stored file.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload
{
    public static class ConfirmRequest
    {
        public static async Task<ConfirmResponse> Send(Key key)
        {
            var uploadKey = JsonConvert.SerializeObject(key);
            var dictionary = new Dictionary<string, object>
            {
                { "access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
                { "upload_key", uploadKey }
            };

            return JsonConvert.DeserializeObject<ConfirmResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/rpc/file/multipart_upload/confirm", dictionary));
        }
    }

    public sealed class ConfirmResponse : Core.Transport.Response
    {
        [JsonProperty("file_id")]
        public string FileId { get; set; }
    }
}
