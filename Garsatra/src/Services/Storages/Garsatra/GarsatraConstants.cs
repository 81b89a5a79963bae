/*
 * Supplies the app's service URLs, taking each domain from the LaunchConfig registered in the
 * host's services and falling back to a fixed default when that value is null. The login request
 * strings are format templates: the doubled braces leave a literal {0} in each string, to be
 * filled with a state value.
 */
using Microsoft.Extensions.DependencyInjection;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Services.Storages.Garsatra
{
    public static class GarsatraConstants
    {
        private static LaunchConfig _config;
        /// <summary>
        /// Resolved on first use and then cached, so the host must already be built before any
        /// member of this class is read.
        /// </summary>
        private static LaunchConfig Config => _config ??= HostHelper.Host.Services.GetRequiredService<LaunchConfig>();
        public static string ApiDomain => Config.ApiDomain ?? "https://api.snapcloud.example";
        public static string BaseDomain => Config.BaseDomain ?? "https://snapcloud.example";
        public static string UpdateApiDomain => Config.UpdateApiDomain ?? "https://static.snapcloud.example/release";
        public static string DataHubUrl => Config.DataHubUrl ?? "https://datahub.snapcloud.example";

        /// <summary>
        /// Static readonly fields are computed once, when the type initializes, so these templates
        /// keep the domains seen at that moment even if the config changes later.
        /// </summary>
        public static readonly string FacebookLoginRequest = $"{ApiDomain}/redirect/facebook?state={{0}}";
        public static readonly string GarsatraLoginRequest = $"{BaseDomain}/?state={{0}}#login";
        public static readonly string ZoomLoginRequest = $"{ApiDomain}/login/zoom?state={{0}}";
        public static readonly string OneLoginLoginRequest = $"{BaseDomain}/?state={{0}}#sso";

        public static readonly string GoogleLoginRequest = $"{ApiDomain}/login/google?state={{0}}";
    }
}
