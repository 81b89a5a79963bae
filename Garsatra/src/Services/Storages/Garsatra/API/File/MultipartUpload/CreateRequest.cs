/*
 * Starts a multipart upload by posting the file's name, MIME type, size and chunk layout to the
 * create endpoint, and returns the UploadResponse that holds the chunk URLs and the upload key.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload
{
    public static class CreateRequest
    {
        /// <summary>
        /// countChunk, maxChunk and lastChunk default to 0 and are always sent. The facade passes
        /// the chunk count, the full chunk size and the last chunk's size.
        /// </summary>
        public static async Task<UploadResponse> Send(string filePath, string folderId, int width, int height, int countChunk = 0, int maxChunk = 0, int lastChunk = 0)
        {
            var fileExt = Path.GetExtension(filePath);

            var dictionary = new Dictionary<string, object>
            {
                { "access_token", CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send)) },
                { "title", Path.GetFileName(filePath) },
                { "mime_type", Mimes.GetMimeType(fileExt) },
                { "size", new FileInfo(filePath).Length },
                { "count_chunk", countChunk },
                { "last_chunk", lastChunk },
                { "max_chunk", maxChunk }
        };

            // A zero width or height and an empty folder id are left out of the request rather
            // than sent.
            if (width != 0)
            {
                dictionary.Add("width", width);
            }

            if (height != 0)
            {
                dictionary.Add("height", height);
            }

            if (!string.IsNullOrEmpty(folderId))
            {
                dictionary.Add("folder_id", folderId);
            }

            return JsonConvert.DeserializeObject<UploadResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/rpc/file/multipart_upload/create", dictionary));
        }

        public class ChunkUrl
        {
            [JsonProperty("upload_url")]
            public string Url { get; set; }
        }
    }
}
