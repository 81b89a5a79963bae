/*
 * Builds the device and diagnostic payload for a feedback post and sends it. DeviceObject and its
 * HardwareObject read OS, app-version and hardware strings when they are constructed.
 * FeedbackRequest.Send puts a new DeviceObject into a dictionary with the message, email, ban
 * state, settings and authorised services. It adds the token, plan title and log entries when they
 * apply, posts the dictionary to the feedback endpoint and parses the reply as a Response.
 * Everything is read at send time, so each report reflects the machine's current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Extensions;
using Microsoft.Win32;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Core.Transport;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Garsatra.API
{
    /// <summary>
    /// The constructor fills every field, so creating one performs the registry read and all
    /// hardware queries. Json.NET serialises the properties under the snake_case names set on each
    /// one.
    /// </summary>
    public sealed class DeviceObject
    {
        [JsonProperty("os")]
        public string Os { get; set; }

        [JsonProperty("hardware")]
        public HardwareObject Hardware { get; set; }

        [JsonProperty("app_version")]
        public string AppVersion { get; set; }

        public DeviceObject()
        {
            Hardware = new HardwareObject();
            // The app name, the informational version and then the library version's build number
            // in parentheses.
            AppVersion = $"{AssemblyHelper.GetAppName} {AssemblyHelper.InformationalVersion} (build {AssemblyHelper.GetLibraryVersion.Build})";

            string releaseId;
            try
            {
                // Registry.GetValue returns null for a missing key and the empty default for a
                // missing value, and both still give a bracketed fragment with spaces around it.
                // Any exception, such as a security error, drops the fragment entirely.
                releaseId = $" ({Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "")}) ";
            }
            catch
            {
                releaseId = string.Empty;
            }
            var architecture = Environment.Is64BitOperatingSystem ? 64 : 86;
            // The friendly OS name, the release fragment, x64 or x86, and the framework version in
            // parentheses. When the fragment is empty, the name runs straight into the x.
            Os = $"{SystemInfoHelper.GetOSFriendlyName()}{releaseId}x{architecture} " +
                   $"(.NET Framework {SystemInfoHelper.GetNetFrameworkVersion()})";
        }
    }

    public static class FeedbackRequest
    {
        /// <summary>
        /// isAttachLogs defaults to true, so the activity log is attached unless the caller passes
        /// false.
        /// </summary>
        public static async Task<Response> Send(string message, string email, bool isAttachLogs = true)
        {
            var token = CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(Send));

            var values = new Dictionary<string, object>
            {
                {"email", email},
                {"message", message},
                {"sgs_locked", Properties.Settings.Default.SgsState == Infrastructure.Entities.SgsState.Banned},
                {"device", new DeviceObject()},
                {"settings", ApplicationSettingsBaseExtension.GetSettingsDictionary()},
                {"authorized_in", ServiceStorageHelper.GetAuthorizedServices().ToList()}
            };

            // Feedback without a token is still posted; the token and plan title are added only
            // when the decrypted token is not blank.
            if (!string.IsNullOrWhiteSpace(token))
            {
                values.Add("access_token", token);
                values.Add("plan_title", LicenseManager.AccountString);
            }

            await SetLogEntriesAsync(isAttachLogs, values);

            // Exceptions from the post or from deserialisation are not caught here and reach the
            // caller.
            return JsonConvert.DeserializeObject<Response>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/feedback", values));
        }

        private static async Task SetLogEntriesAsync(bool isAttachLogs, IDictionary<string, object> dictionary)
        {
            if (isAttachLogs)
            {
                // This is awaited before GetEntries, so the entries are read after it completes;
                // its return value is not used.
                await LogManager.GetLatestFatalErrors();
                dictionary.Add("activity", LogManager.GetEntries());
            }
        }
    }

    public class HardwareObject
    {

        [JsonProperty("cpu")]
        public string ProcessorDescription { get; set; }

        [JsonProperty("gpu")]
        public List<string> GraphicInfo { get; set; }

        [JsonProperty("ram")]
        public string OperationMemory { get; set; }

        [JsonProperty("drives")]
        public List<string> DisksInfo { get; set; }

        [JsonProperty("screens")]
        public List<string> ScreensInfo { get; set; }

        [JsonProperty("serial number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Each helper is queried once, here; each screen becomes one string with its device name,
        /// primary flag and bounds.
        /// </summary>
        public HardwareObject()
        {
            GraphicInfo = HardwareInfoHelper.GetDisplayInfo();
            OperationMemory = HardwareInfoHelper.GetPhysicalMemory();
            ProcessorDescription = HardwareInfoHelper.GetProcessorName();
            DisksInfo = HardwareInfoHelper.GetDisksMemoryInfo();
            ScreensInfo = WpfScreenHelper.Screen.AllScreens.Select(screen => $"DeviceName: {screen.DeviceName}, IsPrimary: {screen.Primary}, Bounds: {screen.Bounds}").ToList();
            SerialNumber = HardwareInfoHelper.GetDeviceHWID();
        }
    }
}
