using System;
using System.Collections.Generic;
using System.Linq;
using Garsatra.Commands;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.S3Compatible.Transport;

namespace Garsatra.Services.S3Compatible.Commands
{
	public class LoadS3CompatibleBucketsCommand : MainCommand
	{
		protected override async void ImplementCommand()
		{
			try
			{
				var buckets = await S3CompatibleListBucketsRequest.ListBuckets();
				if (buckets != null)
				{
					FillBucketsValues(buckets);
					NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_ListS3BucketsUpdated);
				}
				else
					NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailListS3Buckets);
			}
			catch (Exception ex)
			{
				NotificationManager.ShowSimpleText(ex.Message);
				LogManager.WriteExceptionToLog(ex);
			}
		}

		private static void FillBucketsValues(IEnumerable<Amazon.S3.Model.S3Bucket> buckets)
		{
			Properties.S3Compatible.Default.BucketList.Clear();
			foreach (var bucket in buckets)
			{
				Properties.S3Compatible.Default.BucketList.Add(bucket.BucketName);
			}
			Properties.S3Compatible.Default.BucketName = Properties.S3Compatible.Default.BucketList.FirstOrDefault();
		}
	}
}
