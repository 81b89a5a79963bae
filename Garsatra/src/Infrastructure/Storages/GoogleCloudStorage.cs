using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using Google.Apis.Auth.OAuth2.Responses;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Google_Cloud;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// A Google Cloud Storage bucket of one of the signed-in account's projects; Path is the folder
    /// inside the bucket.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class GoogleCloudStorage : ServiceStorage
    {
        private TokenResponse _token;
        private ObservableCollection<GoogleStorageProject> _projects;
        private string _selectedProjectId;
        private ObservableCollection<string> _buckets;
        private string _selectedBucket;

        public GoogleCloudStorage()
        {
            Service = ServicesMenu.GoogleCloud;
            Id = Guid.NewGuid();
        }

        public override string Name => "Google Cloud";

        public override Uploader ServiceUploader => GoogleCloudUploader.Instance;

        public override bool IsAbleToUpload => Token != null && !string.IsNullOrEmpty(SelectedBucket);

        public override bool IsRestricted => !LicenseManager.StorageGoogleCloud;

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
        /// Filled at sign-in only, so it is saved.
        /// </summary>
        [DefaultValue(null)]
        public ObservableCollection<GoogleStorageProject> Projects
        {
            get => _projects;
            set
            {
                _projects = value;
                OnPropertyChanged(nameof(Projects));
            }
        }

        [DefaultValue(null)]
        public string SelectedProjectId
        {
            get => _selectedProjectId;
            set
            {
                _selectedProjectId = value;
                OnPropertyChanged(nameof(SelectedProjectId));
            }
        }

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
            }
        }

        public override void SetToDefault()
        {
            base.SetToDefault();
            Token = null;
            Projects = null;
            SelectedProjectId = null;
            Buckets = null;
            SelectedBucket = null;
        }

        public override object Clone()
        {
            var clone = new GoogleCloudStorage();
            CloneTo(clone);
            clone.Token = Token;
            clone.Projects = Projects;
            clone.SelectedProjectId = SelectedProjectId;
            clone.Buckets = Buckets;
            clone.SelectedBucket = SelectedBucket;
            return clone;
        }

        public override void ClearPrivateData()
        {
            base.ClearPrivateData();
            Token = null;
        }
    }

    /// <summary>
    /// A Google Cloud project as listed at sign-in.
    /// </summary>
    public class GoogleStorageProject
    {
        public GoogleStorageProject()
        {
        }

        public GoogleStorageProject(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
