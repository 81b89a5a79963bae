/*
 * Holds the settings for uploading over FTP and is the base of the FTPS storage. Port accepts only
 * digit strings and reads 21 when blank; BaseUrl prefers a user-set WebUrlPath and otherwise joins
 * an ftp-scheme host with the path through UploaderHelper. Passive mode starts on and SetToDefault
 * restores it, and Clone builds an instance of the runtime type before copying state into it.
 */
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.FTP;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using System.ComponentModel;
using System.Configuration;
using System.Text.RegularExpressions;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class FtpStorage : ServiceStorage
    {
        /// <summary>
        /// Matches any run of non-digit characters, so the Port setter rejects values like "21a" or
        /// "-1" but lets "" through.
        /// </summary>
        private readonly Regex _regex = new("[^0-9]+");

        #region Constructors

        public FtpStorage()
        {
            Service = ServicesMenu.FTP;
            Id = System.Guid.NewGuid();
        }

        #endregion

        #region Overrides of ServiceStorage

        public override string Name => "FTP";

        public override string ServiceName
        {
            get
            {
                // Shows a placeholder until both login and host are filled, then "login/host",
                // e.g. "u/h".
                if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrWhiteSpace(Host))
                    return "Username/Host name";
                return $"{Login}/{Host}";
            }
        }

        public override Uploader ServiceUploader => FTPUploader.Instance;
        /// <summary>
        /// Requires a login and a non-empty decrypted password.
        /// </summary>
        public override bool IsAbleToUpload =>
            !string.IsNullOrEmpty(Login) &&
            !string.IsNullOrEmpty(CryptoHelper.Decrypt(Password));

        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageFtp;

        public override string BaseUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(WebUrlPath))
                    return WebUrlPath;

                var hostnameFormatted = UploaderHelper.FormatHostWithScheme("ftp", Host);

                return UploaderHelper.FormatHost(hostnameFormatted, Path);
            }
        }

        public override string WebUrlHint => $"{UploaderHelper.FormatHostWithScheme("ftp", Host)}";

        #endregion

        #region Properties
        public override string Port
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_port)) return _port;

                return "21";
            }
            set
            {
                // Rejected text is dropped without a change notice and the last accepted port
                // stays; an empty string is accepted and then reads as "21", while null makes
                // Regex.IsMatch throw ArgumentNullException.
                if (_regex.IsMatch(value))
                    return;

                _port = value;
                OnPropertyChanged("Port");
                OnPropertyChanged("WebUrlHint");
            }
        }

        [DefaultValue(true)]
        public bool IsPassiveMode
        {
            get => _isPassiveMode;
            set
            {
                _isPassiveMode = value;
                OnPropertyChanged(nameof(IsPassiveMode));
            }
        }
        #endregion

        #region Methods

        public override void SetToDefault()
        {
            base.SetToDefault();

            IsPassiveMode = true;
        }

        /// <summary>
        /// Creates an instance of the same runtime type, so cloning an FtpsStorage yields an FTPS entry.
        /// </summary>
        public override object Clone()
        {
            // CreateInstance needs a public parameterless constructor, which FtpStorage and
            // FtpsStorage both have; that constructor assigns the new instance's Service and Id
            // before CloneTo runs.
            var item = (FtpStorage)System.Activator.CreateInstance(GetType());

            CloneTo(item);
            item.IsPassiveMode = IsPassiveMode;

            return item;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts true, matching its DefaultValue, so a property absent from the XML still reads
        /// true after loading.
        /// </summary>
        private bool _isPassiveMode = true;

        #endregion
    }
}
