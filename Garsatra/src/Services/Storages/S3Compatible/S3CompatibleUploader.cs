/*
 * Uploads a local file to an S3-compatible object store and reports the outcome as success,
 * cancellation or failure result objects. UploadFile validates the stored credentials and checks
 * that the bucket exists, which may also rewrite the stored Region. If overwriting is off, it
 * lists the target folder so a new file name can be chosen. It then sends the file through
 * TransferUtility while forwarding progress to the progress bar. Each helper builds its own
 * AmazonS3Client from the same host, port, region and decrypted password, and cancellation or
 * errors abort unfinished multipart uploads for the object key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.S3.Util;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.S3Compatible.Transport;
using S3Storage = Garsatra.Infrastructure.Storages.S3Storage;

namespace Garsatra.Services.Storages.S3Compatible
{
    public sealed class S3CompatibleUploader : Uploader
    {
        /// <summary>
        /// The constructor is private, so callers use this one instance.
        /// </summary>
        public static readonly S3CompatibleUploader Instance = new S3CompatibleUploader();
        /// <summary>
        /// Progress key of the most recent UploadFile call, read by the static progress handler,
        /// which receives no other link to its upload.
        /// </summary>
        private static Guid _key;

        private S3CompatibleUploader()
        {
        }

        public override bool IsRestricted => !LicenseManager.StorageS3Compatible;

        public override async Task<UploadResult> UploadFile(UploadParameters parameters)
        {
            // Set before any progress call so that both SetProgress and the event handler report
            // to this upload's bar.
            _key = parameters.UploadProgressKey;
            // Stays null until the request key is built, so failures before that point make
            // AbortMultipartUploadAsync return at once.
            string objectKey = null;
            try
            {
                // Invalid settings throw ArgumentNullException, which the general catch turns into
                // a plain UploadFailResult.
                Validate(parameters.ServiceStorage);

                // Must run before the config is built, because EnsureBucketAvailable may replace
                // the stored Region with the bucket's reported location.
                if (!await EnsureBucketAvailable(parameters.ServiceStorage))
                    return new UploadFailResult(404,
                        string.Format(Strings.Notify_WrongS3CompatibleBucket,
                            ((S3Storage) parameters.ServiceStorage).SelectedBucket));


                // ForcePathStyle puts the bucket name in the URL path instead of the host name;
                // ServiceURL is built from the storage host and port.
                var config = new AmazonS3Config
                {
                    RegionEndpoint = RegionEndpoint.GetBySystemName(((S3Storage) parameters.ServiceStorage).Region),
                    ServiceURL = UploaderHelper.FormatHostPort(parameters.ServiceStorage.Host,
                        Convert.ToInt32(parameters.ServiceStorage.Port)),
                    ForcePathStyle = true
                };

                using (var client = new AmazonS3Client(parameters.ServiceStorage.Login,
                           CryptoHelper.Decrypt(parameters.ServiceStorage.Password, nameof(UploadFile)), config))
                {
                    var fileTransferUtility = new TransferUtility(client);
                    var fileName = UploaderHelper.PrepareFileName(System.IO.Path.GetFileName(parameters.FilePath));

                    // With overwriting off, the names already in the target folder are passed to
                    // the helper so it can pick a name that does not clash.
                    if (!parameters.ServiceStorage.IsOverwriteFiles)
                    {
                        var names = await GetExistingFileNames(parameters.ServiceStorage);
                        fileName = UploaderHelper.GetNewFileName(fileName, names);
                    }

                    ProgressBarManager.SetProgress(_key, 0);

                    // The object key joins the trimmed folder and file name, for example Path
                    // "/docs/" and "a.txt" give "docs/a.txt".
                    var request = new TransferUtilityUploadRequest
                    {
                        BucketName = ((S3Storage) parameters.ServiceStorage).SelectedBucket,
                        FilePath = parameters.FilePath,
                        Key = PrepareS3Folder(parameters.ServiceStorage.Path, fileName)
                    };

                    if (((S3Storage) parameters.ServiceStorage).IsPublicLinks) request.CannedACL = S3CannedACL.PublicRead;
                    objectKey = request.Key;

                    // The handler reads the static _key rather than anything captured from this
                    // call.
                    request.UploadProgressEvent += UploadRequest_UploadPartProgressEvent;
                    await fileTransferUtility.UploadAsync(request, parameters.CToken);
                    // Covers a cancellation that is observed after UploadAsync returns instead of
                    // being thrown.
                    if (parameters.CToken.IsCancellationRequested)
                    {
                        ProgressBarManager.HideProgress(_key);
                        await AbortMultipartUploadAsync(parameters.ServiceStorage, objectKey);
                        return new UploadCanceledResult();
                    }

                    // The public URL is built with FormatPath, not from the object key used for
                    // the upload.
                    var resultUrl = parameters.ServiceStorage.BaseUrl +
                                    UploaderHelper.FormatPath(parameters.ServiceStorage.Path, fileName);

                    ProgressBarManager.HideProgress(_key);
                    return new UploadSuccessResult(resultUrl);
                }
            }
            catch (OperationCanceledException) when (parameters.CToken.IsCancellationRequested)
            {
                // Reached only when the token was really cancelled; other
                // OperationCanceledExceptions fall through to the general catch below.
                ProgressBarManager.HideProgress(_key);
                await AbortMultipartUploadAsync(parameters.ServiceStorage, objectKey);
                return new UploadCanceledResult();
            }
            catch (Exception ex)
            {
                ProgressBarManager.HideProgress(_key);
                LogManager.WriteExceptionToLog(ex);
                await AbortMultipartUploadAsync(parameters.ServiceStorage, objectKey);
                return new UploadFailResult();
            }
        }

        private static void UploadRequest_UploadPartProgressEvent(object sender, UploadProgressArgs e)
        {
            // PercentDone runs from 0 to 100 and is scaled to a fraction, so 45 becomes 0.45.
            ProgressBarManager.SetProgress(_key, e.PercentDone / 100.0);
        }

        public override void CancelUploadFile(UploadParameters parameters)
        {
            // UploadFile notices this through parameters.CToken, either as an exception or through
            // its later check.
            parameters.CancelTokenSource.Cancel();
        }

        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                Validate(service);
                var buckets = await S3CompatibleListBucketsRequest.ListBuckets(service);
                // A null list gives null > 0, which is false, so both null and empty bucket lists
                // report no connection.
                return buckets?.Count > 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        private static void Validate(ServiceStorage service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service), "Invalid service data");
            if (string.IsNullOrEmpty(service.Login))
                throw new ArgumentNullException(nameof(service.Login), "Invalid access key ID");
            // The password is decrypted only to test that it is not empty.
            if (string.IsNullOrEmpty(CryptoHelper.Decrypt(service.Password, nameof(Validate))))
                throw new ArgumentNullException(nameof(service.Password), "Invalid secret access key");
            // The cast throws InvalidCastException for storages that are not S3Storage; that
            // exception is also turned into a failure by the callers.
            if (((S3Storage) service).Region == null)
                throw new ArgumentNullException(nameof(S3Storage.Region), "Invalid region");
        }

        private static async Task<bool> EnsureBucketAvailable(ServiceStorage service)
        {
            var config = new AmazonS3Config
            {
                RegionEndpoint = RegionEndpoint.GetBySystemName(((S3Storage) service).Region),
                ServiceURL = UploaderHelper.FormatHostPort(service.Host, Convert.ToInt32(service.Port)),
                ForcePathStyle = true
            };

            using (var client = new AmazonS3Client(service.Login, CryptoHelper.Decrypt(service.Password, nameof(EnsureBucketAvailable)), config))
            {
                // A missing bucket returns false, which UploadFile reports as a 404 result.
                if (!await AmazonS3Util.DoesS3BucketExistV2Async(client,
                        ((S3Storage) service).SelectedBucket)) return false;
                try
                {
                    var location = await client.GetBucketLocationAsync(new GetBucketLocationRequest
                    {
                        BucketName = ((S3Storage) service).SelectedBucket
                    });
                    // Writes onto the passed storage object, so clients built later in the same
                    // upload use the bucket's real region; an empty location keeps the configured
                    // one.
                    if (!string.IsNullOrEmpty(location.Location.Value))
                        ((S3Storage) service).Region = location.Location.Value;
                    return true;
                }
                catch (Exception ex)
                {
                    // A failed location lookup is logged but does not block the upload, since the
                    // bucket is already known to exist.
                    LogManager.WriteExceptionToLog(ex);
                    return true;
                }
            }
        }

        private static async Task AbortMultipartUploadAsync(ServiceStorage service, string key)
        {
            // Only the unfinished multipart uploads for this upload's object key are aborted.
            if (key == null) return;
            try
            {
                var config = new AmazonS3Config
                {
                    RegionEndpoint = RegionEndpoint.GetBySystemName(((S3Storage) service).Region),
                    ServiceURL = UploaderHelper.FormatHostPort(service.Host, Convert.ToInt32(service.Port)),
                    ForcePathStyle = true
                };

                using (var client = new AmazonS3Client(service.Login, CryptoHelper.Decrypt(service.Password, nameof(AbortMultipartUploadAsync)), config))
                {
                    var bucket = ((S3Storage) service).SelectedBucket;
                    // Prefix matching also returns uploads for longer keys, for example
                    // "docs/a.txt.bak" for "docs/a.txt", so the loop below compares keys exactly.
                    var uploads = await client.ListMultipartUploadsAsync(new ListMultipartUploadsRequest
                    {
                        BucketName = bucket,
                        Prefix = key
                    });
                    foreach (var upload in uploads.MultipartUploads)
                        if (upload.Key == key)
                            await client.AbortMultipartUploadAsync(bucket, upload.Key, upload.UploadId);
                }
            }
            catch (AmazonS3Exception ex)
            {
                // Abort errors are logged and swallowed so they never replace the cancel or fail
                // result already chosen.
                LogManager.WriteExceptionToLog(ex);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        private static async Task<HashSet<string>> GetExistingFileNames(ServiceStorage service)
        {
            var names = new HashSet<string>();

            var config = new AmazonS3Config
            {
                RegionEndpoint = RegionEndpoint.GetBySystemName(((S3Storage) service).Region),
                ServiceURL = UploaderHelper.FormatHostPort(service.Host, Convert.ToInt32(service.Port)),
                ForcePathStyle = true
            };

            using (var s3Client = new AmazonS3Client(service.Login, CryptoHelper.Decrypt(service.Password, nameof(GetExistingFileNames)), config))
            {
                // Only leading and trailing slashes are removed, so an empty folder lists the
                // bucket root and "docs" becomes the prefix "docs/".
                var folder = PrepareS3Folder(service.Path);
                // An empty Path lists the bucket root.
                var request = new ListObjectsV2Request
                {
                    BucketName = ((S3Storage) service).SelectedBucket,
                    Prefix = string.IsNullOrEmpty(folder) ? folder : folder + "/",
                    Delimiter = "/"
                };
                // Delimiter "/" limits the listing to direct children; subfolders come back as
                // common prefixes and are not added to the name set.
                ListObjectsV2Response files;
                // Pages are read with the continuation token until IsTruncated is false or null.
                do
                {
                    files = await s3Client.ListObjectsV2Async(request);
                    // A null S3Objects is treated as an empty page, and only the last path segment
                    // of each key is kept.
                    foreach (var fi in files.S3Objects ?? new List<S3Object>()) names.Add(System.IO.Path.GetFileName(fi.Key));
                    request.ContinuationToken = files.NextContinuationToken;
                } while (files.IsTruncated == true);
            }

            return names;
        }

        /// <summary>
        /// Examples: ("/a/b/", "f.txt") gives "a/b/f.txt", ("/", "f.txt") gives "f.txt", ("/a/",
        /// null) gives "a", and a blank folder with a blank name gives an empty string.
        /// </summary>
        private static string PrepareS3Folder(string folder, string filename = null)
        {
            var prepFolder = folder;

            // A whitespace-only folder counts as no folder, so the file name is returned as it is.
            if (string.IsNullOrWhiteSpace(folder))
                return string.IsNullOrWhiteSpace(filename) ? string.Empty : filename;

            while (prepFolder.StartsWith("/"))
                prepFolder = prepFolder.Remove(0, 1);

            while (prepFolder.EndsWith("/"))
                prepFolder = prepFolder.Remove(prepFolder.Length - 1, 1);

            if (string.IsNullOrWhiteSpace(filename))
            {
                if (!string.IsNullOrWhiteSpace(prepFolder))
                    return prepFolder;
                return string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(prepFolder))
                return prepFolder + "/" + filename;
            return filename;
        }
    }
}
