/*
 * Lists the buckets on an S3-compatible endpoint described by a stored service record, and returns
 * null when there are none or when the listing call throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Storages.S3Compatible.Transport
{
    public static class S3CompatibleListBucketsRequest
    {
        public static async Task<List<S3Bucket>> ListBuckets(global::Garsatra.Infrastructure.Storages.ServiceStorage service)
        {
            // The region is fixed and path-style addressing is forced, so bucket names go in the
            // URL path instead of the host name.
            var awsConfig = new AmazonS3Config()
            {
                RegionEndpoint = RegionEndpoint.USEast1,
                ServiceURL = global::Garsatra.Infrastructure.Helpers.UploaderHelper.FormatHostPort(service.Host, Convert.ToInt32(service.Port)),
                ForcePathStyle = true,
            };


            // The stored password is decrypted first. The client is disposed when the method
            // exits.
            using var s3Client = new AmazonS3Client(service.Login, global::Garsatra.Infrastructure.Helpers.CryptoHelper.Decrypt(service.Password, "ListBuckets"), awsConfig);

            try
            {
                ListBucketsResponse result = await s3Client.ListBucketsAsync();

                // An empty listing and a caught exception both give null, so callers cannot tell
                // them apart.
                if (result.Buckets == null || result.Buckets.Count <= 0)
                    return null;

                return result.Buckets;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("ListBuckets", ex, "");
                return null;
            }
        }
    }
}
