using System;
using System.Configuration;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.S3Compatible;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// A bucket on an S3-compatible server at Host:Port, addressed path-style.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class S3Compatible : S3Storage
    {
        /// <summary>
        /// Any non-digit character makes a port value rejected.
        /// </summary>
        private readonly Regex _regex = new Regex("[^0-9]+");

        public S3Compatible()
        {
            Service = ServicesMenu.S3Compatible;
            Id = Guid.NewGuid();
        }

        public override string Name => "S3 Compatible";

        public override Uploader ServiceUploader => S3CompatibleUploader.Instance;

        public override bool IsRestricted => !LicenseManager.StorageS3Compatible;

        public override string Port
        {
            // An empty stored port falls back to 443, the HTTPS default.
            get { return !string.IsNullOrWhiteSpace(_port) ? _port : "443"; }
            set
            {
                if (_regex.IsMatch(value)) return;
                _port = value;
                OnPropertyChanged("Port");
                OnPropertyChanged("WebUrlHint");
            }
        }

        /// <summary>
        /// With a blank host there is no address to build, so the hint is empty.
        /// </summary>
        public override string WebUrlHint => string.IsNullOrWhiteSpace(Host)
            ? ""
            : $"{UploaderHelper.FormatHostPort(Host, Convert.ToInt32(Port))}/{SelectedBucket}";
    }
}
