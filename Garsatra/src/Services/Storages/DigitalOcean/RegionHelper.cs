using System.Collections.Generic;

namespace Garsatra.Services.Storages.DigitalOcean
{
    /// <summary>
    /// The Spaces regions DOStorage offers, by the names it shows.
    /// </summary>
    public static class RegionHelper
    {
        private static readonly Dictionary<string, string> Regions = new Dictionary<string, string>
        {
            { "Frankfurt 1", "fra1" },
            { "New York 3", "nyc3" },
            { "San Francisco 2", "sfo2" },
            { "Singapore 1", "sgp1" }
        };

        /// <summary>
        /// "Frankfurt 1" gives "fra1", the label of the region's endpoint; an unknown name gives null.
        /// </summary>
        public static string GetRegionByName(string name)
        {
            return name != null && Regions.TryGetValue(name, out var region) ? region : null;
        }
    }
}
