/*
 * Holds process-wide HTTP settings: a user agent built once from OS name and app version, and an
 * HTTP 1.0 switch.
 */
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Services.Storages.Core
{
    public static class ServiceConstants
    {
        public static readonly string UserAgent = $"{SystemInfoHelper.GetOSFriendlyName()} ({AssemblyHelper.GetAppName} {AssemblyHelper.InformationalVersion})";
        public static bool IsUseHttp10 { get; set; }
    }
}
