/*
 * Reuses FtpStorage for FTPS, replacing only the name, uploader, license check and the scheme
 * placed in BaseUrl and WebUrlHint; port handling, passive mode, upload checks and cloning are
 * inherited.
 */
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.FTPS;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using System.ComponentModel;
using System.Configuration;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class FtpsStorage : FtpStorage
    {
        #region Constructors
        /// <summary>
        /// The base constructor runs first and sets the FTP service and an Id, which these lines
        /// overwrite, so the instance keeps the second Guid created.
        /// </summary>
        public FtpsStorage() : base()
        {
            Service = ServicesMenu.FTPS;
            Id = System.Guid.NewGuid();
        }

        #endregion

        #region Overrides
        public override string Name => "FTPS";
        public override Uploader ServiceUploader => FTPSUploader.Instance;

        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageFtps;

        /// <summary>
        /// Same rule as the base BaseUrl, with ftps as the scheme.
        /// </summary>
        public override string BaseUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(WebUrlPath))
                    return WebUrlPath;

                var hostnameFormatted = UploaderHelper.FormatHostWithScheme("ftps", Host);

                return UploaderHelper.FormatHost(hostnameFormatted, Path);
            }
        }
        public override string WebUrlHint => $"{UploaderHelper.FormatHostWithScheme("ftps", Host)}";
        #endregion
    }
}
