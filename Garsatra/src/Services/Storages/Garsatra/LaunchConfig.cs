/*
 * Holds the configurable service domains; any left null makes GarsatraConstants fall back to its
 * built-in default.
 */
namespace Garsatra.Services.Storages.Garsatra
{
    public class LaunchConfig
    {
        public string BaseDomain { get; set; }
        public string ApiDomain { get; set; }
        public string UpdateApiDomain { get; set; }
        public string DataHubUrl { get; set; }
    }
}
