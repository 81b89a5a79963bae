/*
 * Holds the settings for uploading to Dropbox: an access token, a refresh token and the
 * public-links choice, raising change notices for bound views. IsAbleToUpload needs only a
 * non-null token, and both SetToDefault and ClearPrivateData drop the two tokens. Port reads 443
 * when blank, and the web hint is the host formatted with an https scheme.
 */
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.DropBox;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using System.ComponentModel;
using System.Configuration;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class DropBoxStorage : ServiceStorage
    {
        #region Constructors

        public DropBoxStorage()
        {
            Service = ServicesMenu.DropBox;
            Id = System.Guid.NewGuid();
        }

        #endregion

        #region Properties

        [DefaultValue(false)]
        public bool IsPublicLinks
        {
            get => _isPublicLinks;
            set
            {
                _isPublicLinks = value;
                OnPropertyChanged(nameof(IsPublicLinks));
            }
        }

        /// <summary>
        /// Any non-null value, even an empty string, makes IsAbleToUpload true.
        /// </summary>
        [DefaultValue(null)]
        public string Token
        {
            get => _token;
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }

        [DefaultValue(null)]
        public string RefreshToken
        {
            get => _refreshToken;
            set
            {
                _refreshToken = value;
                OnPropertyChanged(nameof(RefreshToken));
            }
        }

        #endregion

        #region Methods

        public override void SetToDefault()
        {
            base.SetToDefault();

            IsPublicLinks = false;
            Token = null;
            RefreshToken = null;
        }

        public override object Clone()
        {
            var item = new DropBoxStorage();
            CloneTo(item);
            item.IsPublicLinks = IsPublicLinks;
            item.Token = Token;

            return item;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();

            Token = null;
            RefreshToken = null;
        }

        #endregion

        #region Fields

        private bool _isPublicLinks;
        private string _token;
        private string _refreshToken;

        #endregion

        #region Overrides of ServiceStorage

        public override string Name => "Dropbox";
        public override string GuideLink => "https://help.example/hc/en-us/articles/360017575320-Dropbox";

        public override Uploader ServiceUploader => DropBoxUploader.Instance;
        public override bool IsAbleToUpload => Token != null;
        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageDropBox;

        /// <summary>
        /// Interpolating the helper's result turns a null return into an empty string.
        /// </summary>
        public override string WebUrlHint => $"{UploaderHelper.FormatHostWithScheme("https", Host)}";

        #endregion

        /// <summary>
        /// A blank stored port reads as "443"; the setter takes any text and raises its notices by
        /// literal name, so a rename must update those strings.
        /// </summary>
        public override string Port
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_port))
                    return _port;

                return "443";
            }
            set
            {
                _port = value;
                OnPropertyChanged("Port");
                OnPropertyChanged("WebUrlHint");
            }
        }
    }
}
