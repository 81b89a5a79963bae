/*
 * Confirms one uploaded part of a multipart upload by posting the token, the part's etag and the
 * upload key as a JSON string to the confirm_part endpoint. Only Id and ServerKey are copied into
 * the serialised key, so CommonId and the Etags list are left out of this request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload
{
    public static class ConfirmPartRequest
    {
        public static async Task<UploadResponse> Send(Key key, string etag)
        {
            var uploadKey = JsonConvert.SerializeObject(new Key
            {
                Id = key.Id,
                ServerKey = key.ServerKey
            });

            var dictionary = new Dictionary<string, object>
            {
                { "access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
                { "upload_key", uploadKey },
                { "etag", etag }
            };

            return JsonConvert.DeserializeObject<UploadResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/rpc/file/multipart_upload/confirm_part", dictionary));
        }
    }
}
