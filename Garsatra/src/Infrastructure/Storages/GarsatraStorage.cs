using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Infrastructure.Entities;
using System.Configuration;

namespace Garsatra.Infrastructure.Storages
{
    /// <summary>
    /// The user's Garsatra cloud account. Its token and user name live in Properties.Garsatra,
    /// written by LoginManager and LicenseManager's plan check, so this entry holds only the
    /// service kind and its id.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class GarsatraStorage : ServiceStorage
    {
        #region Constructors

        public GarsatraStorage()
        {
            Service = ServicesMenu.Garsatra;
            Id = System.Guid.NewGuid();
        }

        #endregion

        #region Overrides of ServiceStorage

        public override string Name => "Garsatra";

        public override string ServiceName => Properties.Garsatra.Default.UserName;

        public override Uploader ServiceUploader => GarsatraUploader.Instance;
        /// <summary>
        /// Signed in means a stored token; whether it still works is the server's answer.
        /// </summary>
        public override bool IsAbleToUpload => !string.IsNullOrEmpty(Properties.Garsatra.Default.Token);
        public override bool IsRestricted => !Garsatra.Services.Managers.LicenseManager.StorageGarsatra;

        #endregion
    }
}
