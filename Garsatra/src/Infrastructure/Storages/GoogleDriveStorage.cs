using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Xml.Serialization;
using Google.Apis.Auth.OAuth2.Responses;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Google_Drive;
using DriveFile = Google.Apis.Drive.v3.Data.File;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// A Google Drive account. AccessLevel decides the sign-in's reach: the whole drive, or only
    /// the app's own folder.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class GoogleDriveStorage : ServiceStorage
    {
        private GoogleDriveAccess _accessLevel;
        private ShareType _linkShareType;
        private TokenResponse _token;
        private string _selectedFolderId;
        private ObservableCollection<DriveFile> _folders;

        public GoogleDriveStorage()
        {
            Service = ServicesMenu.GoogleDrive;
            Id = Guid.NewGuid();
        }

        public override string Name => "Google Drive";

        public override Uploader ServiceUploader => GoogleDriveUploader.Instance;

        public override bool IsAbleToUpload => Token != null;

        public override bool IsRestricted => !LicenseManager.StorageGoogleDrive;

        public GoogleDriveAccess AccessLevel
        {
            get => _accessLevel;
            set
            {
                _accessLevel = value;
                OnPropertyChanged(nameof(AccessLevel));
            }
        }

        /// <summary>
        /// Set from the plan when the account is added.
        /// </summary>
        public ShareType LinkShareType
        {
            get => _linkShareType;
            set
            {
                _linkShareType = value;
                OnPropertyChanged(nameof(LinkShareType));
            }
        }

        [DefaultValue(null)]
        public TokenResponse Token
        {
            get => _token;
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
                OnPropertyChanged(nameof(IsAbleToUpload));
            }
        }

        /// <summary>
        /// Null is the root of the drive.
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
        /// Subfolders of the selected folder, listed at run time.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<DriveFile> Folders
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
            Token = null;
            SelectedFolderId = null;
            Folders = null;
        }

        public override object Clone()
        {
            var clone = new GoogleDriveStorage();
            CloneTo(clone);
            clone.AccessLevel = AccessLevel;
            clone.LinkShareType = LinkShareType;
            clone.Token = Token;
            clone.SelectedFolderId = SelectedFolderId;
            clone.Folders = Folders;
            return clone;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();
            Token = null;
            Folders = null;
        }
    }
}
