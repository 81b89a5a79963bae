using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.S3.Util;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.Core;
using Garsatra.Services.Core.Interfaces;
using Garsatra.Services.S3Compatible.Transport;

namespace Garsatra.Services.S3Compatible
{
	public sealed class S3CompatibleUploader : Uploader, ICheckableConnection
	{
		public static readonly S3CompatibleUploader Instance = new S3CompatibleUploader();

		private static Guid _key;

		S3CompatibleUploader()
		{
			Properties.S3Compatible.Default
				.PropertyChanged += (sender, args) =>
				{
					if (args.PropertyName != "BucketName")
						return;

					Properties.S3Compatible.Default.BucketAddress = UploaderHelper.FormatHost(
						UploaderHelper.FormatHostPort(Properties.S3Compatible.Default.Host,
							Properties.S3Compatible.Default.Port),
						Properties.S3Compatible.Default.BucketName);
				};
		}

		public override string ServiceName
		{
			get { return "S3 Compatible"; }
		}

		protected override ApplicationSettingsBase GetServiceSettings
		{
			get { return Properties.S3Compatible.Default; }
		}

		public override bool IsAbleToUpload
		{
			get
			{
				return
					!string.IsNullOrEmpty(Properties.S3Compatible.Default.AccessKeyId)
					&& !string.IsNullOrEmpty(CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey))
					&& !string.IsNullOrEmpty(Properties.S3Compatible.Default.BucketName);
			}
		}

		public override bool IsRestricted
		{
			get
			{
				return !LicenseManager.StorageS3Compatible;
			}
		}

		public override async Task<UploadResult> UploadFile(UploadParameters parameters)
		{
			_key = parameters.UploadProgressKey;
			string objectKey = null;
			try
			{
				Validate();

				if (!await EnsureBucketAvailable())
					return new UploadFailResult(404, LanguageManager.Instance.Notify_WrongS3Bucket);

				var config = new AmazonS3Config
				{
					RegionEndpoint = RegionEndpoint.GetBySystemName(Properties.S3Compatible.Default.Region),
					ServiceURL = UploaderHelper.FormatHostPort(Properties.S3Compatible.Default.Host, Properties.S3Compatible.Default.Port),
					ForcePathStyle = true
				};

				using (var client = new AmazonS3Client(Properties.S3Compatible.Default.AccessKeyId,
					CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey), config))
				{
					var fileTransferUtility = new TransferUtility(client);

					var fileName = UploaderHelper.PrepareFileName(Path.GetFileName(parameters.FilePath));
					if (!Properties.S3Compatible.Default.IsOverwrite)
					{
						var files = await GetExistedFileNames();
						fileName = UploaderHelper.GetNewFileName(fileName, files);
					}

					ProgressBarManager.SetProgress(_key, 0);
					var fileTransferUtilityRequest = new TransferUtilityUploadRequest
					{
						BucketName = Properties.S3Compatible.Default.BucketName,
						FilePath = parameters.FilePath,
						Key = PrepareS3Folder(Properties.S3Compatible.Default.Path, fileName)
					};

					objectKey = fileTransferUtilityRequest.Key;
					fileTransferUtilityRequest.UploadProgressEvent += UploadRequest_UploadPartProgressEvent;

					await fileTransferUtility.UploadAsync(fileTransferUtilityRequest, parameters.CToken);

					if (parameters.CToken.IsCancellationRequested)
					{
						ProgressBarManager.HideProgress(_key);
						return new UploadCanceledResult();
					}

					var link = UploaderHelper.FormatBaseUrl(string.IsNullOrWhiteSpace(Properties.S3Compatible.Default.BaseUrl)
						? Properties.S3Compatible.Default.BucketAddress
						: Properties.S3Compatible.Default.BaseUrl, fileName);

					ProgressBarManager.HideProgress(_key);
					return new UploadSuccessResult(link);
				}
			}
			catch (OperationCanceledException) when (parameters.CToken.IsCancellationRequested)
			{
				ProgressBarManager.HideProgress(_key);
				await AbortMultipartUploadAsync(objectKey);
				return new UploadCanceledResult();
			}
			catch (Exception exc)
			{
				ProgressBarManager.HideProgress(_key);
				LogManager.WriteExceptionToLog(exc);
				await AbortMultipartUploadAsync(objectKey);
			}
			return new UploadFailResult();
		}

		private static void UploadRequest_UploadPartProgressEvent(object sender, UploadProgressArgs e)
		{
			ProgressBarManager.SetProgress(_key, e.PercentDone);
		}

		public override void CancelUploadFile(UploadParameters parameters)
		{
			parameters.CancelTokenSource.Cancel();
		}

		public override async Task<bool> CheckConnection()
		{
			try
			{
				Validate();

				var buckets = await S3CompatibleListBucketsRequest.ListBuckets();

				return buckets?.Count > 0;
			}
			catch (Exception ex)
			{
				LogManager.WriteExceptionToLog(ex);
				return false;
			}
		}

		private static void Validate()
		{
			if (string.IsNullOrEmpty(Properties.S3Compatible.Default.AccessKeyId))
				throw new ArgumentNullException("AccessKeyId", "Invalid access key ID");

			if (string.IsNullOrEmpty(CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey)))
				throw new ArgumentNullException("SecretAccessKey", "Invalid secret access key");

			if (Properties.S3Compatible.Default.Region == null)
				throw new ArgumentNullException("Region", "Invalid region");
		}

		private static async Task<bool> EnsureBucketAvailable()
		{
			var config = new AmazonS3Config
			{
				RegionEndpoint = RegionEndpoint.GetBySystemName(Properties.S3Compatible.Default.Region),
				ServiceURL = UploaderHelper.FormatHostPort(Properties.S3Compatible.Default.Host, Properties.S3Compatible.Default.Port),
				ForcePathStyle = true
			};

			using (var client = new AmazonS3Client(Properties.S3Compatible.Default.AccessKeyId,
				CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey), config))
			{
				if (!await AmazonS3Util.DoesS3BucketExistV2Async(client, Properties.S3Compatible.Default.BucketName))
					return false;
				try
				{
					var request = new GetBucketLocationRequest { BucketName = Properties.S3Compatible.Default.BucketName };
					var response = await client.GetBucketLocationAsync(request);
					if (!String.IsNullOrEmpty(response.Location.Value))
					{
						Properties.S3Compatible.Default.Region = response.Location.Value;
					}
					return true;
				}
				catch (Exception ex)
				{
					LogManager.WriteExceptionToLog(ex);
					return true;
				}
			}
		}

		private static async Task AbortMultipartUploadAsync(string key)
		{
			if (key == null)
				return;
			try
			{
				var config = new AmazonS3Config
				{
					RegionEndpoint = RegionEndpoint.GetBySystemName(Properties.S3Compatible.Default.Region),
					ServiceURL = UploaderHelper.FormatHostPort(Properties.S3Compatible.Default.Host, Properties.S3Compatible.Default.Port),
					ForcePathStyle = true
				};

				using (var client = new AmazonS3Client(Properties.S3Compatible.Default.AccessKeyId,
					CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey), config))
				{
					var uploads = await client.ListMultipartUploadsAsync(new ListMultipartUploadsRequest { BucketName = Properties.S3Compatible.Default.BucketName, Prefix = key });
					foreach (var upload in uploads.MultipartUploads)
						if (upload.Key == key)
							await client.AbortMultipartUploadAsync(Properties.S3Compatible.Default.BucketName, key, upload.UploadId);
				}
			}
			catch (AmazonS3Exception exc)
			{
				LogManager.WriteExceptionToLog(exc);
			}
			catch (Exception exc)
			{
				LogManager.WriteExceptionToLog(exc);
			}
		}

		private static async Task<HashSet<string>> GetExistedFileNames()
		{
			var result = new HashSet<string>();
			var config = new AmazonS3Config
			{
				RegionEndpoint = RegionEndpoint.GetBySystemName(Properties.S3Compatible.Default.Region),
				ServiceURL = UploaderHelper.FormatHostPort(Properties.S3Compatible.Default.Host, Properties.S3Compatible.Default.Port),
				ForcePathStyle = true
			};
			using (var s3Client = new AmazonS3Client(Properties.S3Compatible.Default.AccessKeyId,
				CryptoHelper.Decrypt(Properties.S3Compatible.Default.SecretAccessKey), config))
			{
				var path = PrepareS3Folder(Properties.S3Compatible.Default.Path);
				var dir = new S3DirectoryInfo(s3Client, Properties.S3Compatible.Default.BucketName, path);

				var files = await Task.Factory.StartNew(() => dir.GetFiles());
				foreach (var file in files)
				{
					result.Add(file.Name);
				}
			}
			return result;
		}

		private static string PrepareS3Folder(string folder, string filename = null)
		{
			var result = folder;

			if (string.IsNullOrWhiteSpace(folder))
				return string.IsNullOrWhiteSpace(filename) ? string.Empty : filename;

			while (result.StartsWith("/"))
				result = result.Remove(0, 1);

			while (result.EndsWith("/"))
				result = result.Remove(result.Length - 1, 1);

			if (string.IsNullOrWhiteSpace(filename))
				return string.IsNullOrWhiteSpace(result) ? string.Empty : result;
			
			return string.IsNullOrWhiteSpace(result) ? filename : result + "/" + filename;
		}
	}
}
