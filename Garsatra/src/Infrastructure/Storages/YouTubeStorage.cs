/*
 * Holds the settings for a YouTube upload target. It is able to upload once an OAuth token
 * response is stored, and it can never be made the default storage. Description, Tags and Privacy
 * are persisted values. Each one copies itself into a non-persisted preview twin on every set, so
 * the preview can be edited on its own but resets whenever the saved value changes. Clone copies
 * these three and the token, while reset and private-data clearing drop only the token beyond the
 * base fields.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Xml.Serialization;
using Google.Apis.Auth.OAuth2.Responses;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.YouTube;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class YouTubeStorage : ServiceStorage
    {
        private string _description;
        private string _descriptionPreview;
        private string _tags;
        private string _tagsPreview;
        private int _privacy;
        private int _privacyPreview;
        private TokenResponse _token;

        public YouTubeStorage()
        {
            Service = ServicesMenu.Youtube;
            Id = Guid.NewGuid();
        }

        public override string Name => "YouTube";

        public override string GuideLink => "https://help.example/hc/en-us/articles/360017575360-YouTube";

        /// <summary>
        /// Falls back to a sample address until a login is known.
        /// </summary>
        public override string ServiceName => string.IsNullOrWhiteSpace(Login) ? "User@mail.example" : Login;

        public override Uploader ServiceUploader => YouTubeUploader.Instance;

        /// <summary>
        /// Only the presence of a token is checked, not whether it has expired.
        /// </summary>
        public override bool IsAbleToUpload => Token != null;

        public override bool IsRestricted => !LicenseManager.StorageYouTube;

        public override bool IsCanBeDefault => false;

        [DefaultValue(null)]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                // Writing the saved value overwrites any pending preview edit. Because the XML
                // serializer sets properties through their setters, loading settings also refills
                // the preview.
                DescriptionPreview = _description;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Excluded from serialization, so it lives only for the session and is rebuilt from
        /// Description.
        /// </summary>
        [XmlIgnore]
        public string DescriptionPreview
        {
            get { return _descriptionPreview; }
            set
            {
                _descriptionPreview = value;
                OnPropertyChanged("DescriptionPreview");
            }
        }

        [DefaultValue(null)]
        public string Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                // Same saved-to-preview sync as Description.
                TagsPreview = _tags;
                OnPropertyChanged("Tags");
            }
        }

        [XmlIgnore]
        public string TagsPreview
        {
            get { return _tagsPreview; }
            set
            {
                _tagsPreview = value;
                OnPropertyChanged("TagsPreview");
            }
        }

        [DefaultValue(null)]
        public int Privacy
        {
            get { return _privacy; }
            set
            {
                _privacy = value;
                // Same saved-to-preview sync as Description, for the privacy value.
                PrivacyPreview = _privacy;
                OnPropertyChanged("Privacy");
            }
        }

        /// <summary>
        /// Not persisted; it is refilled each time Privacy is set, including during
        /// deserialization.
        /// </summary>
        [XmlIgnore]
        public int PrivacyPreview
        {
            get { return _privacyPreview; }
            set
            {
                _privacyPreview = value;
                OnPropertyChanged("PrivacyPreview");
            }
        }

        [DefaultValue(null)]
        public TokenResponse Token
        {
            get { return _token; }
            set
            {
                _token = value;
                OnPropertyChanged("Token");
            }
        }

        /// <summary>
        /// Only the token is dropped here; Description, Tags and Privacy survive a reset apart from
        /// whatever the base method clears.
        /// </summary>
        public override void SetToDefault()
        {
            base.SetToDefault();
            Token = null;
        }

        public override object Clone()
        {
            var clone = new YouTubeStorage();
            CloneTo(clone);
            // These go through the public setters, so the clone's previews start equal to the
            // copied saved values rather than to this instance's previews.
            clone.Description = Description;
            clone.Tags = Tags;
            clone.Privacy = Privacy;
            // TokenResponse is a class, so the clone refers to the same token object as the
            // original.
            clone.Token = Token;
            return clone;
        }

        /// <summary>
        /// The token is the only credential this type adds, so it is the only field cleared beyond
        /// the base data.
        /// </summary>
        public override void ClearPrivateData()
        {
            base.ClearPrivateData();
            Token = null;
        }
    }
}
