/*
 * Holds the first step of login and the models for the login reply. GenerateStateRequest.Send
 * posts the device uuid with nested version and platform objects to generate_state and returns the
 * state from the server. BaseLoginRequest.Send takes such a state with a code and returns a
 * LoginResponse. The other classes describe the user, features and packages in that reply, plus
 * DeviceInfoItem, a read-only device description filled in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API.Login
{
    public static class GenerateStateRequest
    {
        public static async Task<GenerateStateResponse> Send()
        {
            // Nested dictionaries are written as JSON objects inside the request, and channel is a
            // fixed string. full joins the four parts of the library version, for example 1.2.3.4.
            var version = new Dictionary<string, object>
            {
                {"info", AssemblyHelper.InformationalVersion},
                {"channel", "stable"},
                {"full", $"{AssemblyHelper.GetLibraryVersion.Major}.{AssemblyHelper.GetLibraryVersion.Minor}.{AssemblyHelper.GetLibraryVersion.Build}.{AssemblyHelper.GetLibraryVersion.Revision}"}
            };

            // bits is 64 on a 64-bit OS and 32 otherwise. device_name is the machine's network
            // name.
            var platform = new Dictionary<string, object>()
            {
                {"type", "Windows"},
                {"device_name", Environment.MachineName},
                {"bits", Environment.Is64BitOperatingSystem ? 64 : 32},
                {"version", Environment.OSVersion.Version},
                {"fullname", SystemInfoHelper.GetOSFriendlyName()}
            };

            // uuid is the same hardware id that feedback reports send as serial number and
            // DeviceInfoItem sends as device_id.
            var dictionary = new Dictionary<string, object>()
            {
                {"uuid", HardwareInfoHelper.GetDeviceHWID() },
                {"version", version },
                {"platform", platform }
            };

            return JsonConvert.DeserializeObject<GenerateStateResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/login/generate_state", dictionary));
        }
    }

    public sealed class GenerateStateResponse : Core.Transport.Response
    {
        [JsonProperty("state")]
        public string State { get; set; }
    }

    /// <summary>
    /// Token is the access token returned by the code exchange; User holds the account's default
    /// folder id, role, features and packages.
    /// </summary>
    public sealed class LoginResponse : Core.Transport.Response
    {
        [JsonProperty("access_token")]
        public string Token { get; set; }

        [JsonProperty("user")]
        public UserItem User { get; set; }
    }

    public sealed class UserItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("default_folder_id")]
        public string DefaultFolderId { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("features")]
        public List<FeatureItem> Features { get; set; }

        [JsonProperty("mail")]
        public string Mail { get; set; }

        [JsonProperty("packages")]
        public List<PackageItem> Packages { get; set; }

        [JsonProperty("id")]
        public string Identity { get; set; }
    }

    public sealed class FeatureItem
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("id")]
        public string Identity { get; set; }
    }

    public sealed class PackageItem
    {
        [JsonProperty("id")]
        public string Identity { get; set; }

        [JsonProperty("is_expired")]
        public bool IsExpired { get; set; }

        [JsonProperty("expires")]
        public int Expires { get; set; }
    }

    public sealed class DeviceInfoItem
    {
        /// <summary>
        /// All five values are set here and the properties have no setters, so each instance
        /// describes the current machine. Model gets a Server suffix on server editions, while Name
        /// is always empty and Type is always Windows.
        /// </summary>
        public DeviceInfoItem()
        {
            if (SystemInfoHelper.IsWindowsServer())
            {
                Model = Environment.OSVersion.VersionString + " Server";
            }
            else
            {
                Model = Environment.OSVersion.VersionString;
            }

            Name = string.Empty;
            Version = AssemblyHelper.GetLibraryVersion.ToString();
            Type = "Windows";
            DeviceFingerprint = HardwareInfoHelper.GetDeviceHWID();
        }

        [JsonProperty("type")]
        public string Type
        {
            get;
        }

        [JsonProperty("model")]
        public string Model
        {
            get;
        }

        [JsonProperty("name")]
        public string Name
        {
            get;
        }

        [JsonProperty("version")]
        public string Version
        {
            get;
        }

        [JsonProperty("device_id")]
        public string DeviceFingerprint
        {
            get;
        }
    }
}
