/*
 * Chooses an uploader for a service name, an upload target or the configured default service, and
 * passes it with the file to the shared core UploadManager. Garsatra uploads can go to a folder
 * or, on success, open a share page for a chosen target with the new URL appended. IsAnyUploadable
 * reports whether at least one of the six known uploaders can upload.
 */
using System.Diagnostics;
using Core.Common.Managers;
using Core.Data.Helpers;
using Core.Data.Logger;
using Garsatra.Dropzone;
using Garsatra.Native;
using Garsatra.Properties;
using Service.AmazonS3;
using Service.Core;
using Service.Dropbox;
using Service.FTP;
using Service.Garsatra;
using Service.SFTP;
using Service.WebDAV;

namespace Garsatra.Services
{

    static class UploadManager
    {
        #region internal Static Methods

        internal static void Upload(string filePath, string serviceName)
        {
            Core.Common.Managers.UploadManager.Upload(GetUploader(serviceName), filePath);
        }

        internal static void Upload(string filePath)
        {
            // An unrecognized DefaultService value makes GetUploader throw here.
            Upload(filePath, Settings.Default.DefaultService);
        }

        internal static void UploadToGarsatra(this GarsatraUploader uploader, string filePath, SpecialShareTarget target)
        {
            var uploadParameters = new GarsatraUploadParameters(filePath);
            // Passing a callback, unlike the folder overload, makes a successful upload trigger
            // sharing to target.
            Core.Common.Managers.UploadManager.Upload(uploader, uploadParameters
                , (result) => { ShareGarsatraUrl(result, target); });
        }

        private static void ShareGarsatraUrl(UploadSuccessResult result, SpecialShareTarget target)
        {
            // An empty or null share URL for the target means nothing is opened.
            string shareUrl = SpecialShareTargetHelper.GetShareUrl(target);
            if (!string.IsNullOrEmpty(shareUrl))
            {
                try
                {
                    // The encoded upload URL is appended to the target's share URL, and the
                    // combined address is started as a process.
                    Process.Start(shareUrl + UrlHelper.Encode(result.Url));
                }
                catch (System.Exception error)
                {
                    // A failure to start is logged and not rethrown to the caller.
                    LogManager.WriteExceptionToLog(error, string.Empty);                    
                }
            }
        }

        internal static void UploadToGarsatra(this GarsatraUploader uploader, string filePath, string folderId)
        {
            var parameters = new GarsatraUploadParameters(filePath, folderId);
            Core.Common.Managers.UploadManager.Upload(uploader, parameters);
        }

        internal static Uploader GetUploader(string serviceName)
        {
            // Names must match exactly, case included; any other name throws
            // ArgumentOutOfRangeException.
            switch (serviceName)
            {
                case "GarsatraUploader":
                    return GarsatraUploader.Instance;
                case "SFTPUploader":
                    return SFTPUploader.Instance;
                case "FTPUploader":
                    return FTPUploader.Instance;
                case "WebDAVUploader":
                    return WebDAVUploader.Instance;
                case "AmazonS3Uploader":
                    return AmazonS3Uploader.Instance;
                case "DropboxUploader":
                    return DropboxUploader.Instance;
                default:
                    throw new System.ArgumentOutOfRangeException("serviceName", serviceName + " is not implemented");
            }
        }

        internal static Uploader GetUploader(UploadTarget target)
        {
            switch (target)
            {
                case UploadTarget.Garsatra:
                // Both Garsatra targets share the GarsatraUploader instance.
                case UploadTarget.GarsatraInMemory:
                    return GarsatraUploader.Instance;
                case UploadTarget.SFTP:
                    return SFTPUploader.Instance;
                case UploadTarget.FTP:
                    return FTPUploader.Instance;
                case UploadTarget.WebDAV:
                    return WebDAVUploader.Instance;
                case UploadTarget.AmazonS3:
                    return AmazonS3Uploader.Instance;
                case UploadTarget.Dropbox:
                    return DropboxUploader.Instance;
                default:
                    // Unlisted targets use the configured default service, which throws if that
                    // name is unknown.
                    return GetUploader(Settings.Default.DefaultService);
            }
        }

        internal static Uploader GetDefaultUploader()
        {
            return GetUploader(Settings.Default.DefaultService);
        }

        #endregion

        #region public Static Methods

        public static bool IsAnyUploadable()
        {
            // The checks short-circuit in order, so later uploaders' IsAbleToUpload is not read
            // once one returns true.
            return GarsatraUploader.Instance.IsAbleToUpload || SFTPUploader.Instance.IsAbleToUpload || FTPUploader.Instance.IsAbleToUpload || WebDAVUploader.Instance.IsAbleToUpload || AmazonS3Uploader.Instance.IsAbleToUpload || DropboxUploader.Instance.IsAbleToUpload;
        }

        #endregion

    }
}
