using System;
using System.ComponentModel;
using System.Configuration;
using System.Xml.Serialization;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Storages.Core;
using Garsatra.ViewModels.Base;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// One upload account kept in Settings.Default.ServicesCollection. The concrete storages the
    /// XML of that collection may hold are listed in ServiceStorage.Serialization.cs.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public abstract partial class ServiceStorage : DefaultPropertyChanged, ICloneable
    {
        #region Properties

        public Guid Id
        {
            get => _id;
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public ServicesMenu Service
        {
            get => _service;
            set
            {
                _service = value;
                OnPropertyChanged(nameof(Service));
            }
        }

        [DefaultValue(null)]
        public string CustomName
        {
            get => _customName;
            set
            {
                _customName = value;
                OnPropertyChanged(nameof(CustomName));
            }
        }

        [DefaultValue(null)]
        public string Login
        {
            get => _login;
            set
            {
                _login = value;
                OnPropertyChanged(nameof(Login));
                OnPropertyChanged(nameof(ServiceName));
                OnPropertyChanged(nameof(IsAbleToUpload));
            }
        }

        /// <summary>
        /// Kept encrypted; readers go through CryptoHelper.Decrypt.
        /// </summary>
        [DefaultValue(null)]
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
                OnPropertyChanged(nameof(IsAbleToUpload));
            }
        }

        [DefaultValue(null)]
        public string Host
        {
            get => _host;
            set
            {
                _host = value;
                OnPropertyChanged(nameof(Host));
                OnPropertyChanged(nameof(ServiceName));
                OnPropertyChanged(nameof(WebUrlHint));
            }
        }

        /// <summary>
        /// Storages with a standard port override the getter to show it when nothing is stored.
        /// </summary>
        [DefaultValue(null)]
        public virtual string Port
        {
            get => _port;
            set
            {
                _port = value;
                OnPropertyChanged(nameof(Port));
            }
        }

        [DefaultValue(null)]
        public virtual string Path
        {
            get => _path;
            set
            {
                _path = value;
                OnPropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// Address typed by the user for links; when set it replaces the generated BaseUrl.
        /// </summary>
        [DefaultValue(null)]
        public string WebUrlPath
        {
            get => _webUrlPath;
            set
            {
                _webUrlPath = value;
                OnPropertyChanged(nameof(WebUrlPath));
            }
        }

        [DefaultValue(false)]
        public bool IsOverwriteFiles
        {
            get => _isOverwriteFiles;
            set
            {
                _isOverwriteFiles = value;
                OnPropertyChanged(nameof(IsOverwriteFiles));
            }
        }

        /// <summary>
        /// Disabled while a connection test runs; not saved.
        /// </summary>
        [XmlIgnore]
        public bool IsTestButtonActive
        {
            get => _isTestButtonActive;
            set
            {
                _isTestButtonActive = value;
                OnPropertyChanged(nameof(IsTestButtonActive));
            }
        }

        public abstract string Name { get; }

        public virtual string GuideLink => null;

        /// <summary>
        /// The account shown for the entry; signing in fills Login for the OAuth services.
        /// </summary>
        public virtual string ServiceName => Login;

        [Newtonsoft.Json.JsonIgnore]
        public abstract Uploader ServiceUploader { get; }

        public abstract bool IsAbleToUpload { get; }

        public abstract bool IsRestricted { get; }

        public virtual bool IsCanBeDefault => true;

        public virtual string BaseUrl => WebUrlPath;

        public virtual string WebUrlHint => null;

        #endregion

        #region Methods

        /// <summary>
        /// Clears what the user entered; Id, Service and CustomName stay.
        /// </summary>
        public virtual void SetToDefault()
        {
            Login = null;
            Password = null;
            Host = null;
            // Empty rather than null: the Port setters of the subclasses test the value with a
            // regex, and the getters then show the standard port.
            Port = string.Empty;
            Path = null;
            WebUrlPath = null;
            IsOverwriteFiles = false;
        }

        /// <summary>
        /// Drops credentials before the settings are reported.
        /// </summary>
        public virtual void ClearPrivateData()
        {
            Login = null;
            Password = null;
        }

        /// <summary>
        /// Storages with fields of their own override this; the others get a new instance of their
        /// own type with the common fields copied.
        /// </summary>
        public virtual object Clone()
        {
            var item = (ServiceStorage)Activator.CreateInstance(GetType());
            CloneTo(item);

            return item;
        }

        /// <summary>
        /// Copies the common fields, the Id included; Service stays as the target's constructor set
        /// it.
        /// </summary>
        protected void CloneTo(ServiceStorage item)
        {
            item.Id = Id;
            item.CustomName = CustomName;
            item.Login = Login;
            item.Password = Password;
            item.Host = Host;
            item._port = _port;
            item._path = _path;
            item.WebUrlPath = WebUrlPath;
            item.IsOverwriteFiles = IsOverwriteFiles;
        }

        #endregion

        #region Fields

        protected string _port;
        protected string _path;

        private Guid _id;
        private ServicesMenu _service;
        private string _customName;
        private string _login;
        private string _password;
        private string _host;
        private string _webUrlPath;
        private bool _isOverwriteFiles;
        private bool _isTestButtonActive = true;

        #endregion
    }
}
