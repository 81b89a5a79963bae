using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Garsatra.Helpers;
using Garsatra.Logger;

namespace Garsatra.Services.S3Compatible.Transport
{
	public static class S3CompatibleListBucketsRequest
	{
		public static async Task<List<S3Bucket>> ListBuckets()
		{
			var config = new AmazonS3Config
			{
				RegionEndpoint = RegionEndpoint.GetBySystemName(Properties.S3Compatible.Default.Region),
				ServiceURL = UploaderHelper.FormatHostPort(Properties.S3Compatible.Default.Host, Properties.S3Compatible.Default.Port),
				ForcePathStyle = true
			};

			using (var s3Client = new AmazonS3Client(Properties.S3Compatible.Default.AccessKeyId,
				CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey), config))
			{
				try
				{
					var response = await s3Client.ListBucketsAsync();
					var result = response.Buckets;
					return result?.Count > 0 ? result : null;
				}
				catch (Exception exc)
				{
					LogManager.WriteExceptionToLog("ListBuckets", exc);
					return null;
				}
			}
		}
	}
}
