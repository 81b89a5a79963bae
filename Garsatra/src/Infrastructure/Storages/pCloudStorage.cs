using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Xml.Serialization;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.pCloud;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// A pCloud account; Host is the API host pCloud named at sign-in (the EU one or the US one).
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class pCloudStorage : ServiceStorage
    {
        private const string DefaultHost = "api.pcloud.com";

        public pCloudStorage()
        {
            Service = ServicesMenu.pCloud;
            Id = System.Guid.NewGuid();
            Host = DefaultHost;
        }

        /// <summary>
        /// Kept encrypted.
        /// </summary>
        [DefaultValue(null)]
        public string Token
        {
            get => _token;
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
                OnPropertyChanged(nameof(IsAbleToUpload));
            }
        }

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
        /// 0 is the root folder.
        /// </summary>
        [DefaultValue(0L)]
        public long SelectedFolderId
        {
            get => _selectedFolderId;
            set
            {
                _selectedFolderId = value;
                OnPropertyChanged(nameof(SelectedFolderId));
            }
        }

        /// <summary>
        /// Parent of the selected folder; null at the root.
        /// </summary>
        [DefaultValue(null)]
        public long? RootFolderId
        {
            get => _rootFolderId;
            set
            {
                _rootFolderId = value;
                OnPropertyChanged(nameof(RootFolderId));
            }
        }

        /// <summary>
        /// Subfolders of the selected folder, listed at run time.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<pCloudFolder> Folders
        {
            get => _folders;
            set
            {
                _folders = value;
                OnPropertyChanged(nameof(Folders));
            }
        }

        public override void SetToDefault()
        {
            base.SetToDefault();

            Host = DefaultHost;
            Token = null;
            IsPublicLinks = false;
            SelectedFolderId = 0;
            RootFolderId = null;
            Folders = null;
        }

        public override object Clone()
        {
            var item = new pCloudStorage();
            CloneTo(item);
            item.Token = Token;
            item.IsPublicLinks = IsPublicLinks;
            item.SelectedFolderId = SelectedFolderId;
            item.RootFolderId = RootFolderId;
            item.Folders = Folders;

            return item;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();

            Token = null;
        }

        private string _token;
        private bool _isPublicLinks;
        private long _selectedFolderId;
        private long? _rootFolderId;
        private ObservableCollection<pCloudFolder> _folders;

        public override string Name => "pCloud";

        public override Uploader ServiceUploader => pCloudUploader.Instance;

        public override bool IsAbleToUpload => Token != null;

        public override bool IsRestricted => !LicenseManager.StoragepCloud;
    }
}
