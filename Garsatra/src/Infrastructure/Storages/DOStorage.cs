/*
 * Holds the settings for uploading to DigitalOcean Spaces: a fixed region list, the chosen region
 * and space, and public-file and CDN flags, alongside the login and password kept by the base
 * class. Region and space getters fall back to the first list entry when nothing is stored, and
 * BaseUrl and WebUrlHint build the Spaces host from the region name through RegionHelper. Setters
 * raise notices for the computed properties that read them, so bound views refresh IsAbleToUpload,
 * ServiceName and WebUrlHint.
 */
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.DigitalOcean;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Xml.Serialization;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class DOStorage : ServiceStorage
    {
        #region Constructors

        /// <summary>
        /// Each instance fills its own list of four region names; Regions is not serialized, so
        /// this list comes only from construction.
        /// </summary>
        public DOStorage()
        {
            Service = ServicesMenu.DigitalOcean;
            Id = System.Guid.NewGuid();

            if (Regions == null)
                Regions = new ObservableCollection<string>();
            else
                Regions.Clear();

            Regions.Add("Frankfurt 1");
            Regions.Add("New York 3");
            Regions.Add("San Francisco 2");
            Regions.Add("Singapore 1");

            if (Region == null)
                Region = Regions.FirstOrDefault();
        }

        #endregion

        #region Properties

        [DefaultValue(null)]
        public ObservableCollection<string> Spaces
        {
            get => _spaces;
            set
            {
                _spaces = value;
                OnPropertyChanged(nameof(Spaces));
            }
        }

        /// <summary>
        /// When nothing is stored and spaces are known the first one is reported, e.g. Spaces
        /// ["a","b"] gives "a"; with Spaces null the lifted comparison is false and the stored
        /// value is returned.
        /// </summary>
        [DefaultValue(null)]
        public string SelectedSpace
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_selectedSpace) && Spaces?.Count > 0)
                    return Spaces.FirstOrDefault();

                return _selectedSpace;
            }
            set
            {
                _selectedSpace = value;
                OnPropertyChanged(nameof(SelectedSpace));
                // ServiceName and WebUrlHint are computed from this value, so views bound to them
                // need these notices as well.
                OnPropertyChanged(nameof(IsAbleToUpload));
                OnPropertyChanged(nameof(ServiceName));
                OnPropertyChanged(nameof(WebUrlHint));
            }
        }

        [XmlIgnore]
        public ObservableCollection<string> Regions
        {
            get => _regions;
            set
            {
                _regions = value;
                OnPropertyChanged(nameof(Regions));
            }
        }

        /// <summary>
        /// Same fallback as SelectedSpace, so with the constructor's list an unset region reads
        /// "Frankfurt 1".
        /// </summary>
        [DefaultValue(null)]
        public string Region
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_region) && Regions?.Count > 0)
                    return Regions.FirstOrDefault();

                return _region;
            }
            set
            {
                _region = value;
                OnPropertyChanged(nameof(Region));
                OnPropertyChanged(nameof(IsAbleToUpload));
                OnPropertyChanged(nameof(WebUrlHint));
            }
        }

        [DefaultValue(false)]
        public bool IsMakeFilePublic
        {
            get => _isMakeFilePublic;
            set
            {
                _isMakeFilePublic = value;
                OnPropertyChanged(nameof(IsMakeFilePublic));
            }
        }

        [DefaultValue(false)]
        public bool IsUseCDN
        {
            get => _isUseCdn;
            set
            {
                _isUseCdn = value;
                OnPropertyChanged(nameof(IsUseCDN));
                OnPropertyChanged(nameof(WebUrlHint));
            }
        }

        #endregion

        #region Methods

        public override void SetToDefault()
        {
            base.SetToDefault();

            Spaces = null;
            SelectedSpace = null;
            // Regions is left in place, so Region reads back as the first listed region
            // afterwards.
            Region = null;
            IsMakeFilePublic = false;
            IsUseCDN = false;
        }

        /// <summary>
        /// Spaces and Regions are shared by reference, replacing the region list the new instance
        /// built itself; values pass through the getters, so a fallback space or region becomes an
        /// explicitly stored value in the copy.
        /// </summary>
        public override object Clone()
        {
            var item = new DOStorage();
            CloneTo(item);
            item.Spaces = Spaces;
            item.SelectedSpace = SelectedSpace;
            item.Regions = Regions;
            item.Region = Region;
            item.IsMakeFilePublic = IsMakeFilePublic;
            item.IsUseCDN = IsUseCDN;

            return item;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();

            // Drops the fetched space list; the stored SelectedSpace is left as it was.
            Spaces = null;
        }

        #endregion

        #region Fields

        private ObservableCollection<string> _spaces;
        private ObservableCollection<string> _regions;
        private string _selectedSpace;
        private string _region;
        private bool _isMakeFilePublic;
        private bool _isUseCdn;

        #endregion

        #region Overrides of ServiceStorage

        public override string Name => "DigitalOcean";
        public override string GuideLink => "https://help.example/hc/en-us/articles/360017575440-DigitalOcean";

        public override string ServiceName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(SelectedSpace))
                    return "Spaces";
                return $"Space: {SelectedSpace}";
            }
        }

        /// <summary>
        /// A user-set WebUrlPath wins; otherwise the host part is whatever
        /// RegionHelper.GetRegionByName returns for the region name, placed before
        /// digitaloceanspaces.com.
        /// </summary>
        public override string BaseUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(WebUrlPath))
                    return WebUrlPath;

                var hostname = RegionHelper.GetRegionByName(Region);

                return $"https://{hostname}.digitaloceanspaces.com";
            }
        }

        public override Uploader ServiceUploader => DigitalOceanUploader.Instance;
        /// <summary>
        /// Each value must be non-empty, the password after decryption; Region and SelectedSpace
        /// are read through their fallbacks, so a stored null still passes when the lists have
        /// entries.
        /// </summary>
        public override bool IsAbleToUpload =>
            !string.IsNullOrEmpty(Login) &&
            !string.IsNullOrEmpty(CryptoHelper.Decrypt(Password)) &&
            !string.IsNullOrEmpty(Region) &&
            !string.IsNullOrEmpty(SelectedSpace);

        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageDO;

        /// <summary>
        /// Places the space name as a subdomain of the region host, adding a cdn label when
        /// IsUseCDN is on.
        /// </summary>
        public override string WebUrlHint
        {
            get
            {
                if (IsUseCDN)
                    return $"https://{SelectedSpace}.{RegionHelper.GetRegionByName(Region)}.cdn.digitaloceanspaces.com";

                return $"https://{SelectedSpace}.{RegionHelper.GetRegionByName(Region)}.digitaloceanspaces.com";
            }
        }

        #endregion
    }
}
