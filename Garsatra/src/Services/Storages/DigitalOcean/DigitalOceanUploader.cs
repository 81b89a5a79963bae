using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Services.Storages.DigitalOcean
{
    /// <summary>
    /// DigitalOcean Spaces through their S3 interface: the space is the bucket and the region's
    /// endpoint the server.
    /// </summary>
    public sealed class DigitalOceanUploader : Uploader
    {
        public static readonly DigitalOceanUploader Instance = new DigitalOceanUploader();

        private DigitalOceanUploader()
        {
        }

        public override bool IsRestricted => !LicenseManager.StorageDO;

        /// <summary>
        /// The link is the typed WebUrlPath, else the space's address (WebUrlHint, through the CDN when
        /// chosen), followed by the folder and file name.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters parameters)
        {
            var service = (DOStorage) parameters.ServiceStorage;
            using (var client = CreateClient(service))
            {
                try
                {
                    var fileName = UploaderHelper.PrepareFileName(parameters.FileName);
                    if (!service.IsOverwriteFiles)
                        fileName = UploaderHelper.GetNewFileName(fileName, await GetExistingFileNames(client, service));

                    ProgressBarManager.SetProgress(parameters.UploadProgressKey, 0);

                    var request = new TransferUtilityUploadRequest
                    {
                        BucketName = service.SelectedSpace,
                        FilePath = parameters.FilePath,
                        Key = UploaderHelper.FormatPath(service.Path, fileName).TrimStart('/')
                    };
                    if (service.IsMakeFilePublic)
                        request.CannedACL = S3CannedACL.PublicRead;
                    request.UploadProgressEvent += (sender, e) => ProgressBarManager.SetProgress(parameters.UploadProgressKey, e.PercentDone / 100.0);

                    await new TransferUtility(client).UploadAsync(request, parameters.CToken);

                    var baseUrl = string.IsNullOrWhiteSpace(service.WebUrlPath) ? service.WebUrlHint : service.BaseUrl;
                    return new UploadSuccessResult(baseUrl + UploaderHelper.FormatPath(service.Path, fileName));
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog(ex);
                    return ex is OperationCanceledException ? new UploadCanceledResult() : new UploadFailResult();
                }
                finally
                {
                    ProgressBarManager.HideProgress(parameters.UploadProgressKey);
                }
            }
        }

        public override void CancelUploadFile(UploadParameters parameters)
        {
            parameters.CancelTokenSource.Cancel();
        }

        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                using (var client = CreateClient((DOStorage) service))
                    return (await client.ListBucketsAsync()).Buckets?.Count > 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        private static AmazonS3Client CreateClient(DOStorage service)
        {
            var config = new AmazonS3Config
            {
                RegionEndpoint = RegionEndpoint.USEast1,
                ServiceURL = $"https://{RegionHelper.GetRegionByName(service.Region)}.digitaloceanspaces.com"
            };

            return new AmazonS3Client(service.Login, CryptoHelper.Decrypt(service.Password, nameof(CreateClient)), config);
        }

        /// <summary>
        /// Names directly under the storage's folder in the space.
        /// </summary>
        private static async Task<HashSet<string>> GetExistingFileNames(AmazonS3Client client, DOStorage service)
        {
            var names = new HashSet<string>();
            var request = new ListObjectsV2Request
            {
                BucketName = service.SelectedSpace,
                Prefix = UploaderHelper.FormatPath(service.Path, "").TrimStart('/'),
                Delimiter = "/"
            };
            ListObjectsV2Response response;
            do
            {
                response = await client.ListObjectsV2Async(request);
                foreach (var file in response.S3Objects ?? new List<S3Object>())
                    names.Add(System.IO.Path.GetFileName(file.Key));
                request.ContinuationToken = response.NextContinuationToken;
            } while (response.IsTruncated == true);

            return names;
        }
    }
}
