/*
 * Holds the settings for uploading to Box.com: a BoxToken, the public-links choice and the root
 * and selected folder ids, raising change notices for bound views. Both folder ids fall back so
 * that an unset id reads as the root id "0", and IsBackButtonEnabled compares them, so each id
 * setter re-announces it. SetToDefault, ClearPrivateData and Clone reset, strip or copy these
 * values after the base class handles its own, and IsAbleToUpload depends only on a token being
 * present.
 */
using Box.V2.Models;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Box;
using Garsatra.Services.Storages.Core;
using Garsatra.Infrastructure.Entities;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Xml.Serialization;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// Tells the settings provider to store instances as XML; XmlSerializer also omits a property
    /// whose value equals its DefaultValue.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class BoxStorage : ServiceStorage
    {
        #region Constructors

        public BoxStorage()
        {
            Service = ServicesMenu.Box;
            Id = System.Guid.NewGuid();
        }

        #endregion

        #region Properties

        [DefaultValue("/")]
        public override string Path
        {
            get => _path;
            set
            {
                _path = value;
                OnPropertyChanged(nameof(Path));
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
        /// Derived from the two ids, so it is kept out of JSON; with neither id set both read "0"
        /// and the result is false, while SelectedFolderId "123" gives true.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsBackButtonEnabled => SelectedFolderId != RootFolderId;

        [DefaultValue(null)]
        public BoxToken Token
        {
            get => _token;
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }

        /// <summary>
        /// A blank stored id reads as RootFolderId, so null with no root set returns "0".
        /// </summary>
        [DefaultValue(null)]
        public string SelectedFolderId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_selectedFolderId))
                    return RootFolderId;

                return _selectedFolderId;
            }
            set
            {
                _selectedFolderId = value;
                OnPropertyChanged(nameof(SelectedFolderId));
                OnPropertyChanged(nameof(IsBackButtonEnabled));
            }
        }

        /// <summary>
        /// Null or whitespace reads as "0", which SelectedFolderId also inherits through its own
        /// fallback.
        /// </summary>
        [DefaultValue(null)]
        public string RootFolderId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_rootFolderId))
                    return "0";

                return _rootFolderId;
            }
            set
            {
                _rootFolderId = value;
                OnPropertyChanged(nameof(RootFolderId));
                OnPropertyChanged(nameof(IsBackButtonEnabled));
            }
        }

        /// <summary>
        /// Not written to XML, so fetched folder listings are not persisted with the settings.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<BoxFolder> Folders
        {
            get => _folders;
            set
            {
                _folders = value;
                OnPropertyChanged(nameof(Folders));
            }
        }

        #endregion

        #region Methods

        public override void SetToDefault()
        {
            base.SetToDefault();

            Token = null;
            IsPublicLinks = false;
            // Setting both ids to null makes each read back as "0".
            RootFolderId = null;
            SelectedFolderId = null;
            Folders = null;
        }

        /// <summary>
        /// Token and Folders are copied by reference, so the clone shares the same BoxToken and
        /// collection; ids are copied through their getters, so a blank source id is stored in the
        /// clone as "0".
        /// </summary>
        public override object Clone()
        {
            var item = new BoxStorage();
            CloneTo(item);
            item.Token = Token;
            item.IsPublicLinks = IsPublicLinks;
            item.SelectedFolderId = SelectedFolderId;
            item.RootFolderId = RootFolderId;
            item.Folders = Folders;

            return item;
        }

        /// <summary>
        /// Dropping the token makes IsAbleToUpload false until a new token is assigned.
        /// </summary>
        public override void ClearPrivateData()
        {
            base.ClearPrivateData();

            Token = null;
            RootFolderId = null;
            Folders = null;
        }

        #endregion

        #region Fields

        private bool _isPublicLinks;
        private BoxToken _token;
        private string _selectedFolderId;
        private string _rootFolderId;
        private ObservableCollection<BoxFolder> _folders;

        #endregion
        #region Overrides of ServiceStorage

        public override string Name => "Box.com";
        public override string GuideLink => "https://help.example/hc/en-us/articles/360017630759-Box";

        public override Uploader ServiceUploader => BoxUploader.Instance;
        public override bool IsAbleToUpload => Token != null;
        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageBox;

        #endregion
    }
}
