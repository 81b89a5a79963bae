/*
 * Holds the settings for a WebDAV upload target. It can upload only with a login and a non-empty
 * decrypted password. Its base URL is built by the WebDAV uploader from the host and the numeric
 * port, which reads as 443 when unset.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using static System.Convert;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.WebDAV;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class WebDavStorage : ServiceStorage
    {
        private readonly Regex _regex = new Regex("[^0-9]+");

        public WebDavStorage()
        {
            Id = Guid.NewGuid();
            Service = ServicesMenu.WebDAV;
        }

        public override string Name => "WebDAV";

        public override Uploader ServiceUploader => WebDAVUploader.Instance;

        public override bool IsAbleToUpload => !string.IsNullOrEmpty(Login)
                                               && !string.IsNullOrEmpty(CryptoHelper.Decrypt(Password, "IsAbleToUpload"));

        public override bool IsRestricted => !LicenseManager.StorageWebdav;

        /// <summary>
        /// Port is digits-only or "443", so ToInt32 parses it directly. A digit string beyond the
        /// int range would make ToInt32 throw an OverflowException.
        /// </summary>
        public override string BaseUrl => WebDAVUploader.FormatWebDAVServer(Host, ToInt32(Port));

        /// <summary>
        /// The hint assumes https regardless of the configured port.
        /// </summary>
        public override string WebUrlHint => UploaderHelper.FormatHostWithScheme("https", Host) ?? "";

        public override string Port
        {
            get { return !string.IsNullOrWhiteSpace(_port) ? _port : "443"; }
            set
            {
                // Rejects any value containing a non-digit character without raising
                // notifications. An empty string is accepted and reads back as "443".
                if (_regex.IsMatch(value)) return;
                _port = value;
                OnPropertyChanged("Port");
                OnPropertyChanged("WebUrlHint");
            }
        }
    }
}
