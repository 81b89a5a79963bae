/*
 * Holds one JSON-serializable description of the running machine and program: a fixed type of
 * "Windows", the operating system's friendly name as the model, an empty name, and the executing
 * assembly's version. The constructor is private, so every caller shares the single Instance that
 * is built when the type is initialized.
 */
using System.Reflection;
using Newtonsoft.Json;
using Core.Data.Helpers;

namespace Garsatra.Server
{
    public sealed class DeviceInfoObject
    {
        [JsonProperty("type")]
        public string Type { get; } = "Windows";

        private DeviceInfoObject()
        {
            Model = SystemInfoHelper.GetOSFriendlyName(true);
            Name = string.Empty;
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        [JsonProperty("model")]
        public string Model { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("version")]
        public string Version { get; }

        public static readonly DeviceInfoObject Instance = new DeviceInfoObject();
    }
}
