/*
 * Uploads a local file to the selected S3 bucket and returns a link built from the storage's
 * BaseUrl and path. UploadFile validates the settings and confirms the bucket, which may rewrite
 * Region. If overwriting is off, it renames the file to avoid names already in the target folder.
 * It then runs a TransferUtility upload whose progress events reach ProgressBarManager through the
 * static key. On cancellation or failure it hides the progress bar and aborts incomplete multipart
 * uploads for the object key, if one was built. Every helper opens its own client from the login,
 * decrypted password and region, and disposes it when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.S3.Util;
using Garsatra.Properties;

namespace Garsatra.Services.Storages.AmazonS3
{
    public sealed class AmazonS3Uploader : Uploader
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static readonly AmazonS3Uploader Instance = new AmazonS3Uploader();

        private AmazonS3Uploader()
        {
        }

        public override bool IsRestricted => !LicenseManager.StorageS3;

        /// <summary>
        /// Static, so a second concurrent upload redirects the progress events of the first one to
        /// its own key.
        /// </summary>
        private static Guid _key;

        public override async Task<UploadResult> UploadFile(UploadParameters parameters)
        {
            // The progress handler is static and reads this key, so it must be set before any
            // progress event can fire.
            _key = parameters.UploadProgressKey;
            // Stays null until the key is built, so a failure before that point makes
            // AbortMultipartUploadAsync return at once without contacting S3.
            string objectKey = null;
            try
            {
                // Throws ArgumentNullException for missing settings. The general catch turns that
                // into a logged UploadFailResult.
                Validate(parameters.ServiceStorage);

                // Beyond the existence check, this also rewrites Region to the bucket's real
                // location, and that happens before the region is read below.
                if (!await EnsureBucketAvailable(parameters.ServiceStorage))
                {
                    // The 404 message is formatted with the selected bucket name, so the user sees
                    // which bucket was not found.
                    return new UploadFailResult(404,
                        String.Format(Strings.Notify_WrongS3Bucket, ((S3Storage) parameters.ServiceStorage).SelectedBucket));
                }

                // Reads the Region that EnsureBucketAvailable may just have replaced, not
                // necessarily the value the user entered.
                var region = RegionEndpoint.GetBySystemName(((S3Storage) parameters.ServiceStorage).Region);

                // Disposed on every exit from the block, including the cancel return.
                using (var client = new AmazonS3Client(parameters.ServiceStorage.Login,
                    CryptoHelper.Decrypt(parameters.ServiceStorage.Password, "UploadFile"), region))
                {
                    var fileTransferUtility = new TransferUtility(client);
                    // Path.GetFileName drops the directory, so "C:\shots\a.png" starts as "a.png"
                    // before PrepareFileName.
                    var fileName = UploaderHelper.PrepareFileName(Path.GetFileName(parameters.FilePath));
                    // With overwrite on, the name is kept, and an object already at that key is
                    // replaced by the upload.
                    if (!parameters.ServiceStorage.IsOverwriteFiles)
                    {
                        var existingFileNames = await GetExistingFileNames(parameters.ServiceStorage);
                        fileName = UploaderHelper.GetNewFileName(fileName, existingFileNames);
                    }

                    ProgressBarManager.SetProgress(_key, 0);

                    // From here on, a cancel or failure also aborts multipart uploads for this
                    // key. Path "/shots/" and "a.png" give "shots/a.png".
                    objectKey = PrepareS3Folder(parameters.ServiceStorage.Path, fileName);
                    var request = new TransferUtilityUploadRequest
                    {
                        BucketName = ((S3Storage) parameters.ServiceStorage).SelectedBucket,
                        FilePath = parameters.FilePath,
                        Key = objectKey
                    };
                    // Without public links no ACL is set on the request.
                    if (((S3Storage) parameters.ServiceStorage).IsPublicLinks)
                    {
                        request.CannedACL = S3CannedACL.PublicRead;
                    }
                    // The handler is static and reports against _key rather than anything on this
                    // request.
                    request.UploadProgressEvent += UploadRequest_UploadPartProgressEvent;

                    // The cancellation token is passed in, so cancelling usually throws here. That
                    // leads to the cancellation catch, which reports a cancel.
                    await fileTransferUtility.UploadAsync(request, parameters.CToken);

                    // Covers a cancel that lands after UploadAsync has returned without throwing.
                    if (parameters.CToken.IsCancellationRequested)
                    {
                        ProgressBarManager.HideProgress(_key);
                        // Aborts the incomplete multipart uploads for this upload's key only.
                        await AbortMultipartUploadAsync(parameters.ServiceStorage, objectKey);

                        return new UploadCanceledResult();
                    }

                    // The link is built from BaseUrl and the path; S3 is never asked for a URL, so
                    // BaseUrl has to match the bucket's address.
                    var link = parameters.ServiceStorage.BaseUrl +
                               UploaderHelper.FormatPath(parameters.ServiceStorage.Path, fileName);

                    ProgressBarManager.HideProgress(_key);

                    return new UploadSuccessResult(link);
                }
            }
            catch (OperationCanceledException) when (parameters.CToken.IsCancellationRequested)
            {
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

        /// <summary>
        /// PercentDone is 0 to 100, and the progress bar takes a fraction, so 45 becomes 0.45.
        /// </summary>
        static void UploadRequest_UploadPartProgressEvent(object sender, UploadProgressArgs e)
        {
            ProgressBarManager.SetProgress(_key, e.PercentDone / 100.0);
        }

        /// <summary>
        /// Only signals the token. UploadFile's catch or its check after the upload does the
        /// cleanup and returns the cancel result.
        /// </summary>
        public override void CancelUploadFile(UploadParameters parameters)
        {
            parameters.CancelTokenSource.Cancel();
        }

        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                // An exception from Validate or the cast is logged and reported as no connection.
                Validate(service);
                var buckets = await ListBuckets(service);

                // ListBuckets returns null for an empty list, so an account with no buckets counts
                // as not connected.
                return buckets?.Count > 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the configured Region as is, without the bucket-location lookup. Returns null both
        /// for an empty list and for any error, which it logs, so callers cannot tell the two
        /// apart.
        /// </summary>
        public async Task<List<S3Bucket>> ListBuckets(ServiceStorage service)
        {
            var region = RegionEndpoint.GetBySystemName(((S3Storage) service).Region);
            var s3Client = new AmazonS3Client(
                service.Login,
                CryptoHelper.Decrypt(service.Password, "ListBuckets"),
                region);

            try
            {
                var buckets = (await s3Client.ListBucketsAsync()).Buckets;

                // A non-empty list is returned as it came from S3.
                return ((buckets != null) && (buckets.Count > 0)) ? buckets : null;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(ListBuckets), ex);
                return null;
            }
            finally
            {
                s3Client?.Dispose();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws, naming the missing field.
        /// SelectedBucket is not checked here.
        /// </summary>
        private static void Validate(ServiceStorage service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service), "Invalid service data");
            }

            if (string.IsNullOrEmpty(service.Login))
            {
                throw new ArgumentNullException(nameof(service.Login), "Invalid access key ID");
            }

            // The password is stored encrypted, so it is checked after decrypting; a value that
            // decrypts to empty is rejected too.
            if (string.IsNullOrEmpty(CryptoHelper.Decrypt(service.Password, "Validate")))
            {
                throw new ArgumentNullException(nameof(service.Password), "Invalid secret access key");
            }

            // Only null is rejected; an empty Region passes this check.
            if (((S3Storage) service).Region == null)
            {
                throw new ArgumentNullException(nameof(S3Storage.Region), "Invalid region");
            }
        }

        /// <summary>
        /// Returns false only when the bucket is not found. Any exception other than one from the
        /// location lookup propagates to the caller after the client is disposed.
        /// </summary>
        private static async Task<bool> EnsureBucketAvailable(ServiceStorage service)
        {
            var region = RegionEndpoint.GetBySystemName(((S3Storage) service).Region);
            var client = new AmazonS3Client(service.Login, CryptoHelper.Decrypt(service.Password, "EnsureBucketAvailable"), region);
            try
            {
                // A false result means the bucket is absent or not reachable with these
                // credentials.
                if (!await AmazonS3Util.DoesS3BucketExistV2Async(client, ((S3Storage) service).SelectedBucket))
                {
                    return false;
                }

                try
                {
                    var request = new GetBucketLocationRequest
                    {
                        BucketName = ((S3Storage) service).SelectedBucket
                    };
                    // The location is written back to the storage object, so later clients in this
                    // upload use the bucket's own region.
                    var location = await client.GetBucketLocationAsync(request);
                    ((S3Storage) service).Region = location.Location.Value;
                    
                    return true;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog(ex);
                    // A failed location lookup does not block the upload; the configured region is
                    // kept.
                    return true;
                }
            }
            finally
            {
                client?.Dispose();
            }
        }

        /// <summary>
        /// Lists multipart uploads whose keys start with the key, then aborts only exact matches.
        /// With key "shots/a.png", an upload for "shots/a.png.bak" is listed but left alone. Errors
        /// are logged and swallowed, so cleanup never changes the result UploadFile returns.
        /// </summary>
        private static async Task AbortMultipartUploadAsync(ServiceStorage service, string key)
        {
            if (key == null)
            {
                return;
            }

            try
            {
                var bucket = ((S3Storage) service).SelectedBucket;
                var region = RegionEndpoint.GetBySystemName(((S3Storage) service).Region);
                using (var client = new AmazonS3Client(service.Login,
                    CryptoHelper.Decrypt(service.Password, "AbortMultipartUploadAsync"), region))
                {
                    var uploads = await client.ListMultipartUploadsAsync(new ListMultipartUploadsRequest
                    {
                        BucketName = bucket,
                        Prefix = key
                    });
                    foreach (var upload in uploads.MultipartUploads)
                    {
                        if (upload.Key == key)
                        {
                            await client.AbortMultipartUploadAsync(bucket, key, upload.UploadId);
                        }
                    }
                }
            }
            catch (AmazonS3Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// Has no catch, so listing errors reach UploadFile's general catch and the upload fails.
        /// </summary>
        private static async Task<HashSet<string>> GetExistingFileNames(ServiceStorage service)
        {
            var fileNameCollection = new HashSet<string>();
            var region = RegionEndpoint.GetBySystemName(((S3Storage) service).Region);
            var s3Client = new AmazonS3Client(
                service.Login,
                CryptoHelper.Decrypt(service.Password, "GetExistingFileNames"),
                region);
            try
            {
                // Trims slashes from the folder, so "/shots/" becomes "shots" and the prefix
                // becomes "shots/". An empty folder leaves the prefix empty, which lists the
                // bucket root.
                var path = PrepareS3Folder(service.Path);
                var request = new ListObjectsV2Request
                {
                    BucketName = ((S3Storage) service).SelectedBucket,
                    Prefix = string.IsNullOrEmpty(path) ? path : path + "/",
                    Delimiter = "/"
                };
                ListObjectsV2Response files;
                // Each call returns one page. The continuation token from the previous page is
                // sent until IsTruncated is no longer true, so every page is read.
                do
                {
                    files = await s3Client.ListObjectsV2Async(request);
                    // A null object list is treated as empty. Keys under deeper folders come back
                    // as common prefixes rather than objects, so they are not collected.
                    foreach (var file in files.S3Objects ?? new List<S3Object>())
                    {
                        // Only the names directly under the prefix are collected, for
                        // UploaderHelper.GetNewFileName to avoid.
                        fileNameCollection.Add(Path.GetFileName(file.Key));
                    }
                    // Set before the loop test, so the next request starts after this page.
                    request.ContinuationToken = files.NextContinuationToken;
                } while (files.IsTruncated == true);

                return fileNameCollection;
            }
            finally
            {
                s3Client?.Dispose();
            }
        }

        /// <summary>
        /// Builds an S3 key without leading or trailing slashes. "/shots/" with "a.png" gives
        /// "shots/a.png"; "///" with "a.png" gives "a.png"; an empty folder with no file gives "".
        /// </summary>
        private static string PrepareS3Folder(string folder, string filename = null)
        {
            var path = folder;
            // A folder that is only whitespace counts as no folder, and the file name is returned
            // untrimmed.
            if (string.IsNullOrWhiteSpace(folder))
            {
                if (string.IsNullOrWhiteSpace(filename))
                {
                    return string.Empty;
                }

                return filename;
            }

            // Only leading and trailing slashes go; inner ones stay, so "//a//b//" becomes "a//b".
            while (path.StartsWith("/"))
            {
                path = path.Remove(0, 1);
            }

            while (path.EndsWith("/"))
            {
                path = path.Remove(path.Length - 1, 1);
            }

            // With no file name the trimmed folder alone is the result, as GetExistingFileNames
            // needs. "a/b/" gives "a/b", and "///" trims to nothing and gives "".
            if (string.IsNullOrWhiteSpace(filename))
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    return path;
                }

                return string.Empty;
            }

            // Joins with a single slash, because both ends of path were trimmed above.
            if (!string.IsNullOrWhiteSpace(path))
            {
                return path + "/" + filename;
            }

            return filename;
        }
    }
}
