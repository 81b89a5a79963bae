/*
 * Holds one folder as returned by the folder endpoints. ToString gives its title, or the localised
 * unsorted-folder label when Title is null.
 */
using Garsatra.Properties;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.Folder
{
    public class FolderItem
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("items_count")]
        public int ItemsCount { get; set; }

        [JsonProperty("access_policy")]
        public string AccessPolicy { get; set; }

        [JsonProperty("time")]
        public string Time { get; set; }

        [JsonProperty("id")]
        public string Identity { get; set; }

        public override string ToString()
        {
            return Title ?? Strings.Folder_Unsorted;
        }
    }
}
