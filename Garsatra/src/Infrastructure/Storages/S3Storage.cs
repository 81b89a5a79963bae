using Amazon;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.AmazonS3;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// An Amazon S3 bucket; Login holds the access key ID and Password the encrypted secret key.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class S3Storage : ServiceStorage
    {
        #region Constructors

        public S3Storage()
        {
            Service = ServicesMenu.AmazonS3;
            Id = System.Guid.NewGuid();
        }

        #endregion

        #region Properties

        [DefaultValue(null)]
        public ObservableCollection<string> Buckets
        {
            get => _buckets;
            set
            {
                _buckets = value;
                OnPropertyChanged(nameof(Buckets));
            }
        }

        [DefaultValue(null)]
        public string SelectedBucket
        {
            get => _selectedBucket;
            set
            {
                _selectedBucket = value;
                OnPropertyChanged(nameof(SelectedBucket));
                OnPropertyChanged(nameof(IsAbleToUpload));
                OnPropertyChanged(nameof(ServiceName));
                OnPropertyChanged(nameof(WebUrlHint));
            }
        }

        /// <summary>
        /// System name of the region, e.g. "eu-central-1"; a blank value reads as us-east-1. The
        /// uploader rewrites it with the bucket's real location.
        /// </summary>
        [DefaultValue(null)]
        public string Region
        {
            get => string.IsNullOrWhiteSpace(_region) ? RegionEndpoint.USEast1.SystemName : _region;
            set
            {
                _region = value;
                OnPropertyChanged(nameof(Region));
                OnPropertyChanged(nameof(WebUrlHint));
            }
        }

        /// <summary>
        /// Uploaded objects get the public-read ACL, so the links open without signing.
        /// </summary>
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

        #endregion

        #region Methods

        public override void SetToDefault()
        {
            base.SetToDefault();

            Buckets = null;
            SelectedBucket = null;
            Region = null;
            IsPublicLinks = false;
        }

        /// <summary>
        /// Creates an instance of the same type, so an S3Compatible entry clones as S3Compatible.
        /// </summary>
        public override object Clone()
        {
            var item = (S3Storage)base.Clone();
            item.Buckets = Buckets;
            item.SelectedBucket = SelectedBucket;
            item.Region = _region;
            item.IsPublicLinks = IsPublicLinks;

            return item;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();

            Buckets = null;
        }

        #endregion

        #region Fields

        private ObservableCollection<string> _buckets;
        private string _selectedBucket;
        private string _region;
        private bool _isPublicLinks;

        #endregion

        #region Overrides of ServiceStorage

        public override string Name => "Amazon S3";

        public override string ServiceName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(SelectedBucket))
                    return "Buckets";
                return $"Bucket: {SelectedBucket}";
            }
        }

        public override Uploader ServiceUploader => AmazonS3Uploader.Instance;

        public override bool IsAbleToUpload =>
            !string.IsNullOrEmpty(Login) &&
            !string.IsNullOrEmpty(CryptoHelper.Decrypt(Password)) &&
            !string.IsNullOrEmpty(SelectedBucket);

        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageS3;

        /// <summary>
        /// The bucket's virtual-hosted address; the uploader appends the path and file name to it.
        /// </summary>
        public override string BaseUrl => !string.IsNullOrWhiteSpace(WebUrlPath) ? WebUrlPath : WebUrlHint;

        public override string WebUrlHint => $"https://{SelectedBucket}.s3.{Region}.amazonaws.com";

        #endregion
    }
}
