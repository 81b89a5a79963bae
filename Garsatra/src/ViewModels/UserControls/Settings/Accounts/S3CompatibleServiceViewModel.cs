/*
 * View model for the S3-compatible account settings. It holds no service object of its own:
 * S3Compatible casts AccountControlStore.SelectedService on every read. The constructor's
 * subscription to AccountStoreUpdated re-announces that property when the store changes. One
 * command lists the buckets and writes their names into the service's Buckets collection. The
 * other command tests the connection and reports the result in a notification.
 */
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.S3Compatible;
using Garsatra.Services.Storages.S3Compatible.Transport;
using Garsatra.ViewModels.Base;
using System;
using System.Collections.Generic;
using Amazon.S3.Model;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Properties;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts
{
    public class S3CompatibleServiceViewModel : DefaultPropertyChanged
    {
        private IAsyncCommand _updateS3CompatibleBucketsCommand;
        private IAsyncCommand _checkS3CompatibleConnectionCommand;

        public S3CompatibleServiceViewModel()
        {
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        /// <summary>
        /// The "as" cast yields null when the selected service is of another type.
        /// </summary>
        public S3Compatible S3Compatible => AccountControlStore.SelectedService as S3Compatible;

        public IAsyncCommand UpdateS3CompatibleBucketsCommand =>
            _updateS3CompatibleBucketsCommand ?? (_updateS3CompatibleBucketsCommand = new AsyncCommand(UpdateS3Buckets));

        public IAsyncCommand CheckS3CompatibleConnectionCommand =>
            _checkS3CompatibleConnectionCommand ?? (_checkS3CompatibleConnectionCommand = new AsyncCommand(CheckS3CompatibleConnection));

        private async Task UpdateS3Buckets()
        {
            try
            {
                // An exception from the request or from filling the list lands in the catch block,
                // which shows the message and logs the exception.
                var buckets = await S3CompatibleListBucketsRequest.ListBuckets(S3Compatible);
                FillBucketsValues(buckets, S3Compatible);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowSimpleText(ex.Message);
                LogManager.WriteExceptionToLog(ex);
            }
        }

        private void FillBucketsValues(IEnumerable<S3Bucket> buckets, S3Compatible service)
        {
            // The list is cleared before the null check, so a null result still empties the old
            // bucket names before the failure notice appears.
            service.Buckets?.Clear();

            if (buckets != null)
            {
                if (service.Buckets == null)
                {
                    // A new collection is created only when none exists. An existing collection is
                    // reused, so controls already bound to it see the new items.
                    service.Buckets = new System.Collections.ObjectModel.ObservableCollection<string>();
                }

                foreach (var bucket in buckets)
                {
                    service.Buckets.Add(bucket.BucketName);
                }

                // Selects the first bucket name, or null when the service returned no buckets.
                service.SelectedBucket = service.Buckets.FirstOrDefault();

                // This setting suppresses only the success notice. The failure notice in the else
                // branch is always shown.
                if (Properties.Settings.Default.IsHideSuccessNotifications)
                {
                    return;
                }

                NotificationManager.ShowSimpleText(Strings.Notify_ListS3BucketsUpdated);
            }
            else
            {
                NotificationManager.ShowSimpleText(Strings.Notify_FailListS3Buckets);
            }
        }

        private async Task CheckS3CompatibleConnection()
        {
            // The test button stays disabled while the check is awaited and is enabled again after
            // the result notice.
            S3Compatible.IsTestButtonActive = false;

            var result = await S3CompatibleUploader.Instance.CheckConnection(S3Compatible);
            NotificationManager.ShowSimpleText(result ? Strings.Settings_TestConnectionSuccess : Strings.Settings_TestConnectionFail);

            S3Compatible.IsTestButtonActive = true;
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(S3Compatible));
        }
    }
}
