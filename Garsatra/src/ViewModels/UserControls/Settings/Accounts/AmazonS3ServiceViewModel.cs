/*
 * Backs the Amazon S3 account settings by exposing the service currently selected in
 * AccountControlStore as an S3Storage and offering two async commands, each created on first read.
 * One fetches the account's buckets through the shared AmazonS3Uploader instance and rewrites the
 * storage's bucket list, selecting the first bucket. The other runs a connection test and reports
 * the outcome as a notification. Whenever the store signals an update, the view model raises a
 * change for S3Storage so that bindings read the selection again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.AmazonS3;
using Garsatra.ViewModels.Base;
using S3Storage = Garsatra.Infrastructure.Storages.S3Storage;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts
{
    public class AmazonS3ServiceViewModel : DefaultPropertyChanged
    {
        #region Fields

        private IAsyncCommand _updateAmazonS3BucketsCommand;
        private IAsyncCommand _checkAmazonS3ConnectionCommand;

        #endregion

        #region Constructor

        public AmazonS3ServiceViewModel()
        {
            // Subscribed once and never removed, so every store update after construction
            // re-raises S3Storage on this instance.
            AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Recomputed on every read rather than cached, which is why OnAccountStoreUpdated only has
        /// to raise a change; it is null whenever the selected service is another storage type.
        /// </summary>
        public S3Storage S3Storage =>
            AccountControlStore.SelectedService as S3Storage;

        public IAsyncCommand UpdateAmazonS3BucketsCommand
        {
            get
            {
                // Built on first read and then reused, so a binding always gets the same command
                // instance.
                return _updateAmazonS3BucketsCommand ?? (_updateAmazonS3BucketsCommand = new AsyncCommand(UpdateAmazonS3Buckets));
            }
        }

        public IAsyncCommand CheckAmazonS3ConnectionCommand
        {
            get
            {
                return _checkAmazonS3ConnectionCommand ??
                       (_checkAmazonS3ConnectionCommand = new AsyncCommand(CheckAmazonS3Connection));
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Any exception from the listing is shown as a notification and logged here instead of
        /// leaving the command.
        /// </summary>
        private async Task UpdateAmazonS3Buckets()
        {
            try
            {
                var buckets = await AmazonS3Uploader.Instance.ListBuckets(S3Storage);
                FillBucketsValues(buckets, S3Storage);
            }
            catch (System.Exception e)
            {
                NotificationManager.ShowSimpleText(e.Message);
                LogManager.WriteExceptionToLog(e);
            }
        }

        /// <summary>
        /// The old names are cleared before the null check, so a null result leaves an empty list.
        /// For example, buckets "a" and "b" give Buckets [a, b] with SelectedBucket "a". An empty
        /// sequence gives an empty list, a null SelectedBucket and still the success notice.
        /// </summary>
        private void FillBucketsValues(IEnumerable<Amazon.S3.Model.S3Bucket> buckets, S3Storage service)
        {
            service.Buckets?.Clear();
            if (buckets != null)
            {
                service.Buckets ??= new ObservableCollection<string>();

                foreach (var bucket in buckets)
                {
                    service.Buckets.Add(bucket.BucketName);
                }

                service.SelectedBucket = service.Buckets.FirstOrDefault();

                // Only the success notice can be hidden by this setting; the failure notice below
                // is always shown.
                if (!Properties.Settings.Default.IsHideSuccessNotifications)
                {
                    NotificationManager.ShowSimpleText(Strings.Notify_ListS3BucketsUpdated);
                }
            }
            else
            {
                NotificationManager.ShowSimpleText(Strings.Notify_FailListS3Buckets);
            }
        }

        private async Task CheckAmazonS3Connection()
        {
            // The test button stays disabled while the check is awaited, so the user cannot start
            // a second test meanwhile.
            S3Storage.IsTestButtonActive = false;

            NotificationManager.ShowSimpleText(
                await AmazonS3Uploader.Instance.CheckConnection(S3Storage)
                    ? Strings.Settings_TestConnectionSuccess
                    : Strings.Settings_TestConnectionFail);

            S3Storage.IsTestButtonActive = true;
        }

        private void OnAccountStoreUpdated()
        {
            OnPropertyChanged(nameof(S3Storage));
        }
        #endregion
    }
}
