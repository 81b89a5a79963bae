/*
 * Models the reply to the create request. Urls holds one PUT address per chunk, and Key carries
 * the upload's identity through the confirm and cancel requests. Key starts with an empty Etags
 * list, which the facade replaces with the per-chunk etags in URL order before the final confirm.
 */
using System.Collections.Generic;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload
{
    public sealed class UploadResponse : Core.Transport.Response
    {
        [JsonProperty("chunks_urls")]
        public List<string> Urls { get; set; }

        [JsonProperty("upload_url")]
        public string Url { get; set; }

        [JsonProperty("upload_key_new")]
        public Key Key { get; set; }

        [JsonProperty("headers")]
        public IEnumerable<Header> Headers { get; set; }
    }

    public sealed class Header
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public sealed class Key
    {

        [JsonProperty("server_key")]
        public string ServerKey { get; set; }

        [JsonProperty("common_id")]
        public string CommonId { get; set; }

        [JsonProperty("etags")]
        public List<string> Etags { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        public Key()
        {
            Etags = new List<string>();
        }
    }
}
