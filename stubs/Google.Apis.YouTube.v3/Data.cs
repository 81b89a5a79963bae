// Stand-in for Google.Apis.YouTube.v3.Data: the video resource's JSON with the fields the app sets or reads.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Google.Apis.YouTube.v3.Data
{
    public class Video
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("snippet")]
        public VideoSnippet Snippet { get; set; }

        [JsonProperty("status")]
        public VideoStatus Status { get; set; }
    }

    public class VideoSnippet
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("tags")]
        public IList<string> Tags { get; set; }
    }

    public class VideoStatus
    {
        /// <summary>
        /// "public", "unlisted" or "private".
        /// </summary>
        [JsonProperty("privacyStatus")]
        public string PrivacyStatus { get; set; }
    }
}
