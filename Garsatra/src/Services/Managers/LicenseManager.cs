using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core.Transport;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.Storages.Garsatra.API.Login;
using Newtonsoft.Json;

namespace Garsatra.Services.Managers
{
    /// <summary>
    /// The user's plan as the Garsatra server reports it (POST ApiDomain/user/plan with the access
    /// token): the user's name, e-mail and id, the storages and features it includes, its packages
    /// and its limits. Until the server answers, and without a login, the account is free and
    /// unpaid, so every storage whose feature the plan lacks is restricted.
    /// </summary>
    public static class LicenseManager
    {
        private const string FreePlan = "free";
        private const string TrialPlan = "trial";
        private static readonly TimeSpan CheckInterval = TimeSpan.FromMinutes(5);

        private static DateTime _lastCheck = DateTime.MinValue;
        private static List<string> _features = new List<string>();
        private static PlanLimits _limits = new PlanLimits();

        /// <summary>
        /// Raised after every check, whether or not the server answered.
        /// </summary>
        public static event Action UpdateSettings;

        /// <summary>
        /// Lets bindings to the static Plan follow it.
        /// </summary>
        public static event EventHandler PlanChanged;

        /// <summary>
        /// Identity of the first package that has not expired; "free" when there is none.
        /// </summary>
        public static string Plan { get; private set; } = FreePlan;

        public static string AccountString => Plan;

        public static bool FreeAccount => Plan == FreePlan;

        /// <summary>
        /// A trial package that has expired with no other package active: the user is back on the
        /// free plan after a trial.
        /// </summary>
        public static bool TrialAccount { get; private set; }

        public static bool BannedAccount { get; private set; }

        /// <summary>
        /// The last check did not reach the server; the plan known before it is kept.
        /// </summary>
        public static bool ConnectionLost { get; private set; }

        /// <summary>
        /// An active package has an expiry date to show.
        /// </summary>
        public static bool ShowDate { get; private set; }

        public static string Promo { get; private set; }

        public static int ReferralCount { get; private set; }

        public static int GoogleDriveShareType { get; private set; }

        /// <summary>
        /// Only the storages the plan names are offered and usable.
        /// </summary>
        public static bool HideServices => HasFeature("hide_services");

        public static bool IsLimitsEnabled => _limits.Enabled;

        public static bool TemporaryDisabled => _limits.TemporaryDisabled;

        public static long MaxFileSize => _limits.MaxFileSize;

        public static long MaxStorageVolume => _limits.MaxStorageVolume;

        public static long CurrentStorageVolume => _limits.StorageVolume;

        public static int MonthlyUpload => _limits.MonthlyUpload;

        public static int UploadsThisPeriod => _limits.UploadsThisPeriod;

        /// <summary>
        /// Comma-separated extensions, or "All".
        /// </summary>
        public static string AllowedExtensions => _limits.AllowedExtensions ?? string.Empty;

        /// <summary>
        /// Every plan includes the Garsatra cloud; a banned account loses it.
        /// </summary>
        public static bool StorageGarsatra => !BannedAccount;
        public static bool StorageS3 => HasFeature("storage_s3");
        public static bool StorageS3Compatible => HasFeature("storage_s3_compatible");
        public static bool StorageDO => HasFeature("storage_do");
        public static bool StorageBox => HasFeature("storage_box");
        public static bool StorageDropBox => HasFeature("storage_dropbox");
        public static bool StorageFtp => HasFeature("storage_ftp");
        public static bool StorageFtps => HasFeature("storage_ftps");
        public static bool StorageSftp => HasFeature("storage_sftp");
        public static bool StorageWebdav => HasFeature("storage_webdav");
        public static bool StorageGoogleDrive => HasFeature("storage_google_drive");
        public static bool StorageGoogleCloud => HasFeature("storage_google_cloud");
        public static bool StorageYouTube => HasFeature("storage_youtube");
        public static bool StorageOneDrive => HasFeature("storage_onedrive");
        public static bool StoragepCloud => HasFeature("storage_pcloud");

        /// <summary>
        /// Checks the plan every hour and on resume from sleep, and once now. After each check the
        /// short-link setting follows the plan: off when signed out or when the check fails.
        /// </summary>
        public static async Task InitBackgroundCheckUserPlan()
        {
            UpdateSettings += () => Properties.Settings.Default.CanShortLink = !ConnectionLost && HasFeature("short_link");

            var timer = new System.Timers.Timer(TimeSpan.FromHours(1).TotalMilliseconds) { Enabled = true };
            timer.Elapsed += async (_, _) => await StartCheck(true);
            timer.Start();

            Microsoft.Win32.SystemEvents.PowerModeChanged += async (_, e) =>
            {
                if (e.Mode == Microsoft.Win32.PowerModes.Resume)
                {
                    await StartCheck(true);
                }
            };

            await StartCheck(true);
        }

        /// <summary>
        /// Asks the server for the plan. Without force, a check made less than five minutes ago
        /// is enough. Without a login the free plan applies and nothing is asked.
        /// </summary>
        public static async Task StartCheck(bool force = false)
        {
            if (!force && DateTime.UtcNow - _lastCheck < CheckInterval)
                return;
            _lastCheck = DateTime.UtcNow;

            try
            {
                var token = CryptoHelper.Decrypt(Properties.Garsatra.Default.Token, nameof(StartCheck));
                var response = new UserPlanResponse();
                if (!string.IsNullOrWhiteSpace(token))
                {
                    var values = new Dictionary<string, object> { { "access_token", token } };
                    response = JsonConvert.DeserializeObject<UserPlanResponse>(await HttpRequests.PostRequest(GarsatraConstants.ApiDomain + "/user/plan", values));
                }

                ApplyPlan(response);
                ConnectionLost = false;
            }
            catch (Exception ex)
            {
                ConnectionLost = true;
                LogManager.WriteExceptionToLog(ex);
            }

            UpdateSettings?.Invoke();
        }

        /// <summary>
        /// True when the Garsatra server answers at all.
        /// </summary>
        public static async Task<bool> CheckConnection()
        {
            try
            {
                await HttpRequests.GetRequest(GarsatraConstants.ApiDomain);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        private static void ApplyPlan(UserPlanResponse response)
        {
            var user = response?.User;
            var packages = user?.Packages ?? new List<PackageItem>();
            var active = packages.Where(package => !package.IsExpired).ToList();

            _features = user?.Features?.Where(feature => feature.Status == "active").Select(feature => feature.Identity).ToList() ?? new List<string>();
            _limits = response?.Limits ?? new PlanLimits();
            Plan = active.FirstOrDefault()?.Identity ?? FreePlan;
            TrialAccount = active.Count == 0 && packages.Any(package => package.Identity == TrialPlan);
            BannedAccount = user?.Role == "banned";
            ShowDate = active.Any(package => package.Expires > 0);
            Promo = response?.Promo;
            ReferralCount = response?.ReferralCount ?? 0;
            GoogleDriveShareType = response?.GoogleDriveShareType ?? 0;
            Properties.Garsatra.Default.UserName = user?.Name;
            Properties.Garsatra.Default.Email = user?.Mail;
            Properties.Garsatra.Default.UserId = user?.Identity;
            PlanChanged?.Invoke(null, EventArgs.Empty);
        }

        private static bool HasFeature(string identity)
        {
            return _features.Contains(identity);
        }

        private sealed class UserPlanResponse
        {
            [JsonProperty("user")]
            public UserItem User { get; set; }

            [JsonProperty("limits")]
            public PlanLimits Limits { get; set; }

            [JsonProperty("promo")]
            public string Promo { get; set; }

            [JsonProperty("referral_count")]
            public int ReferralCount { get; set; }

            [JsonProperty("google_drive_share_type")]
            public int GoogleDriveShareType { get; set; }
        }

        /// <summary>
        /// Limits of the Garsatra cloud. Before the server names them they are on and zero, so
        /// uploads to the cloud wait for a check.
        /// </summary>
        private sealed class PlanLimits
        {
            [JsonProperty("enabled")]
            public bool Enabled { get; set; } = true;

            [JsonProperty("temporary_disabled")]
            public bool TemporaryDisabled { get; set; }

            [JsonProperty("max_file_size")]
            public long MaxFileSize { get; set; }

            [JsonProperty("max_storage_volume")]
            public long MaxStorageVolume { get; set; }

            [JsonProperty("storage_volume")]
            public long StorageVolume { get; set; }

            [JsonProperty("monthly_upload")]
            public int MonthlyUpload { get; set; }

            [JsonProperty("uploads_this_period")]
            public int UploadsThisPeriod { get; set; }

            [JsonProperty("allowed_extensions")]
            public string AllowedExtensions { get; set; }
        }
    }
}
