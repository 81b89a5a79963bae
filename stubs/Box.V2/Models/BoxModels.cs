// Stand-in for Box.V2's models: the Box REST API's JSON objects, with the fields the app reads or sends.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.V2.Models
{
    public class BoxItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Null for the root folder.
        /// </summary>
        [JsonProperty("parent")]
        public BoxFolder Parent { get; set; }

        /// <summary>
        /// The folders above the item, from the root down.
        /// </summary>
        [JsonProperty("path_collection")]
        public BoxCollection<BoxFolder> PathCollection { get; set; }
    }

    public class BoxFolder : BoxItem
    {
        [JsonProperty("item_collection")]
        public BoxCollection<BoxItem> ItemCollection { get; set; }
    }

    public class BoxFile : BoxItem
    {
        [JsonProperty("shared_link")]
        public BoxSharedLink SharedLink { get; set; }
    }

    public class BoxSharedLink
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public class BoxUser
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class BoxCollection<T>
    {
        [JsonProperty("entries")]
        public List<T> Entries { get; set; }
    }

    public class BoxFileRequest
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("parent")]
        public BoxRequestEntity Parent { get; set; }

        /// <summary>
        /// Not sent: the upload attributes take only the name and the parent.
        /// </summary>
        [JsonIgnore]
        public BoxType? Type { get; set; }
    }

    public class BoxRequestEntity
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class BoxSharedLinkRequest
    {
        [JsonProperty("access")]
        public BoxSharedLinkAccessType? Access { get; set; }
    }

    public enum BoxType
    {
        file
    }

    public enum BoxSharedLinkAccessType
    {
        open,
        collaborators
    }

    /// <summary>
    /// Entries listed as BoxItem are made a BoxFolder or a BoxFile by their "type" field.
    /// </summary>
    internal class BoxItemConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(BoxItem);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var json = JObject.Load(reader);
            var type = (string)json["type"];
            BoxItem item = type == "folder" ? new BoxFolder() : type == "file" ? new BoxFile() : new BoxItem();
            serializer.Populate(json.CreateReader(), item);
            return item;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
