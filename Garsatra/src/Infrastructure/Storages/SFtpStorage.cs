/*
 * Holds the settings for one sFTP upload target, serialized as XML through the settings system and
 * handed to the shared SFTP uploader. Uploading needs a login plus either a non-empty decrypted
 * password or a key path. Beyond the base storage fields, it adds a key path and key passphrase.
 * Reset and private-data clearing wipe both, and Clone copies both. The port accepts digits only
 * and reads as 22 when unset.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.SFTP;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class SFtpStorage : ServiceStorage
    {
        private readonly Regex _regex = new Regex("[^0-9]+");
        private string _rsaKeyPassword;
        private string _rsaKeyPath;

        public SFtpStorage()
        {
            Service = ServicesMenu.SFTP;
            Id = Guid.NewGuid();

            if (!string.IsNullOrWhiteSpace(RsaKeyPath) && !File.Exists(RsaKeyPath))
            {
                RsaKeyPath = null;
            }
        }

        public override string Name => "sFTP";

        /// <summary>
        /// Shows a placeholder until both the login and the host are filled in.
        /// </summary>
        public override string ServiceName => (string.IsNullOrWhiteSpace(Login) || string.IsNullOrWhiteSpace(Host))
            ? "Username/Host name"
            : $"{Login}/{Host}";

        public override Uploader ServiceUploader => SFTPUploader.Instance;

        /// <summary>
        /// The password is kept encrypted and is decrypted here only to test it for emptiness. A
        /// key path alone is enough to count as able to upload.
        /// </summary>
        public override bool IsAbleToUpload => !string.IsNullOrEmpty(Login)
                                               && (!string.IsNullOrEmpty(CryptoHelper.Decrypt(Password, "IsAbleToUpload"))
                                                   || !string.IsNullOrEmpty(RsaKeyPath));

        public override bool IsRestricted => !LicenseManager.StorageSftp;

        /// <summary>
        /// An explicit web URL path wins. Otherwise the URL is built from the host with an sftp
        /// scheme, followed by the remote Path.
        /// </summary>
        public override string BaseUrl => !string.IsNullOrWhiteSpace(WebUrlPath)
            ? WebUrlPath
            : UploaderHelper.FormatHost(UploaderHelper.FormatHostWithScheme("sftp", Host), Path);

        public override string WebUrlHint => UploaderHelper.FormatHostWithScheme("sftp", Host) ?? "";

        public override string Port
        {
            // Blank or unset reads as the standard SSH port.
            get { return !string.IsNullOrWhiteSpace(_port) ? _port : "22"; }
            set
            {
                // The pattern matches any non-digit character, so input like "22a" or "-1" is
                // dropped without a change notification. An empty string passes and then reads
                // back as "22".
                if (_regex.IsMatch(value)) return;
                _port = value;
                OnPropertyChanged("Port");
                OnPropertyChanged("WebUrlHint");
            }
        }

        [DefaultValue(null)]
        public string RsaKeyPassword
        {
            get { return _rsaKeyPassword; }
            set
            {
                _rsaKeyPassword = value;
                OnPropertyChanged("RsaKeyPassword");
            }
        }

        [DefaultValue(null)]
        public string RsaKeyPath
        {
            get { return _rsaKeyPath; }
            set
            {
                _rsaKeyPath = value;
                OnPropertyChanged("RsaKeyPath");
                // IsRsaKeyPathExists and IsAbleToUpload are computed from the key path, so bound
                // views are told to re-read them.
                OnPropertyChanged("IsRsaKeyPathExists");
                OnPropertyChanged("IsAbleToUpload");
            }
        }

        /// <summary>
        /// True whenever a non-blank path is set; the file itself is not checked here.
        /// </summary>
        public bool IsRsaKeyPathExists => !string.IsNullOrWhiteSpace(RsaKeyPath);

        public override void SetToDefault()
        {
            base.SetToDefault();
            RsaKeyPassword = null;
            RsaKeyPath = null;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();
            RsaKeyPassword = null;
            RsaKeyPath = null;
        }

        /// <summary>
        /// CloneTo handles the base fields; the key path and passphrase exist only on this type, so
        /// they are copied here.
        /// </summary>
        public override object Clone()
        {
            var clone = new SFtpStorage();
            CloneTo(clone);
            clone.RsaKeyPassword = RsaKeyPassword;
            clone.RsaKeyPath = RsaKeyPath;
            return clone;
        }
    }
}
