using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Xml.Serialization;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.OneDrive;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// A OneDrive account; the tokens stay in MSAL's cache, found again by UserId.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class OneDriveStorage : ServiceStorage
    {
        private string _userId;
        private string _selectedFolderId;
        private string _rootFolderId;
        private ObservableCollection<OneDriveFile> _folders;
        private ShareType _burgerShareType;

        public OneDriveStorage()
        {
            Service = ServicesMenu.OneDrive;
            Id = Guid.NewGuid();
        }

        public override string Name => "OneDrive";

        public override Uploader ServiceUploader => OneDriveUploader.Instance;

        public override bool IsAbleToUpload => !string.IsNullOrWhiteSpace(UserId);

        public override bool IsRestricted => !LicenseManager.StorageOneDrive;

        /// <summary>
        /// MSAL's home account id of the signed-in user.
        /// </summary>
        [DefaultValue(null)]
        public string UserId
        {
            get => _userId;
            set
            {
                _userId = value;
                OnPropertyChanged(nameof(UserId));
                OnPropertyChanged(nameof(IsAbleToUpload));
            }
        }

        /// <summary>
        /// Null until the folders are first listed, which selects the drive's root.
        /// </summary>
        [DefaultValue(null)]
        public string SelectedFolderId
        {
            get => _selectedFolderId;
            set
            {
                _selectedFolderId = value;
                OnPropertyChanged(nameof(SelectedFolderId));
            }
        }

        /// <summary>
        /// Parent of the selected folder.
        /// </summary>
        [DefaultValue(null)]
        public string RootFolderId
        {
            get => _rootFolderId;
            set
            {
                _rootFolderId = value;
                OnPropertyChanged(nameof(RootFolderId));
            }
        }

        [XmlIgnore]
        public ObservableCollection<OneDriveFile> Folders
        {
            get => _folders;
            set
            {
                _folders = value;
                OnPropertyChanged(nameof(Folders));
            }
        }

        /// <summary>
        /// Public gives an anonymous view link; otherwise the link opens for the owner only.
        /// </summary>
        public ShareType BurgerShareType
        {
            get => _burgerShareType;
            set
            {
                _burgerShareType = value;
                OnPropertyChanged(nameof(BurgerShareType));
            }
        }

        public override void SetToDefault()
        {
            base.SetToDefault();
            UserId = null;
            SelectedFolderId = null;
            RootFolderId = null;
            Folders = null;
        }

        public override object Clone()
        {
            var clone = new OneDriveStorage();
            CloneTo(clone);
            clone.UserId = UserId;
            clone.SelectedFolderId = SelectedFolderId;
            clone.RootFolderId = RootFolderId;
            clone.Folders = Folders;
            clone.BurgerShareType = BurgerShareType;
            return clone;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();
            UserId = null;
            Folders = null;
        }
    }

    /// <summary>
    /// A OneDrive folder as listed.
    /// </summary>
    public class OneDriveFile
    {
        public OneDriveFile(string id, string name, string parentId)
        {
            Id = id;
            Name = name;
            ParentId = parentId;
        }

        public string Id { get; }

        public string Name { get; }

        public string ParentId { get; }
    }
}
