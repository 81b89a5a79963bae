using Garsatra.Services.Managers;
using Garsatra.Services.Storages.FTP;

namespace Garsatra.Services.Storages.FTPS
{
    /// <summary>
    /// FTP over explicit TLS: the FTP upload with TLS on, under its own licence check.
    /// </summary>
    public sealed class FTPSUploader : FTPUploader
    {
        public new static readonly FTPSUploader Instance = new FTPSUploader();

        private FTPSUploader()
        {
        }

        public override bool IsRestricted => !LicenseManager.StorageFtps;

        protected override bool EnableSsl => true;
    }
}
