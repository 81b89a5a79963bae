/*
 * Lists the storage services a user can add and turns the chosen one into an account. When
 * SettingsWindowStore reports that the SelectService pop-up was chosen, the list is rebuilt from
 * new storage objects. It holds every type, or only the types LicenseManager enables, and a search
 * text filters it through the default collection view. Selecting an entry closes the pop-up and
 * runs whatever sign-in check and folder listing that type needs. It then adds the entry to the
 * saved ServicesCollection and makes it AccountControlStore's selection. If the license leaves
 * exactly one service, that service is selected without user action.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Box;
using Garsatra.Services.Storages.DropBox;
using Garsatra.Services.Storages.Google_Cloud;
using Garsatra.Services.Storages.OneDrive;
using Garsatra.Services.Storages.pCloud;
using Garsatra.Services.Storages.YouTube;
using Garsatra.ViewModels.Base;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.ViewModels.UserControls.Settings
{
    internal class SelectServiceControlViewModel : DefaultPropertyChanged
    {
        #region Fields

        private string                                 _searchText;
        private ObservableCollection<ServiceStorage>  _services;
        private IAsyncCommand<ServiceStorage>          _selectClickCommand;
        private ICommand                               _closePopUpCommand;

        #endregion

        #region Constructor

        public SelectServiceControlViewModel()
        {
            // The collection has to exist before ItemsView is read, because ItemsView wraps the
            // default view of Services and a null source has no view to filter. It is filled when
            // the pop-up is chosen: this view model is built with the window, and filling it here
            // would pick a single licensed service each time the window opens.
            Services = new ObservableCollection<ServiceStorage>();
            // The filter is installed once on the default view. The SearchText setter re-applies
            // it by calling Refresh.
            ItemsView.Filter = o => Filter(o as ServiceStorage);
            SettingsWindowStore.SettingsWindowUpdated += OnSettingsWindowUpdated;
        }

        #endregion

        #region Properties

        public string SearchText 
        { 
            get
            {
                return _searchText;
            }
            set
            {
                // Every change re-runs the filter immediately. For example, "box" keeps any entry
                // whose Name contains "Box", "BOX" or "box".
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                ItemsView.Refresh();
            }
        }

        /// <summary>
        /// WPF hands back the same default view for the same collection object. Because
        /// UpdateServiceCollection clears and refills Services instead of replacing it, the filter
        /// set in the constructor stays in force.
        /// </summary>
        public ICollectionView ItemsView =>
            CollectionViewSource.GetDefaultView(Services);

        public IAsyncCommand<ServiceStorage> SelectClickCommand
        {
            get
            {
                return _selectClickCommand ??= new AsyncCommand<ServiceStorage>(SelectClick);
            }
        }

        public ICommand ClosePopUpCommand
        {
            get
            {
                return _closePopUpCommand ?? (_closePopUpCommand = new DelegateCommand { CommandAction = ClosePopUp });
            }
        }
        
        private ObservableCollection<ServiceStorage> Services
        {
            get
            {
                return _services;
            }
            set
            {
                _services = value;
                OnPropertyChanged(nameof(Services));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills Services with new, unsaved storage objects each time, so an entry picked earlier
        /// is never shown again as the same object.
        /// </summary>
        private void UpdateServiceCollection()
        {
            if (Services == null)
            {
                Services = new ObservableCollection<ServiceStorage>();
            }
            else
            {
                Services.Clear();
            }

            // With hidden services, each license flag adds at most one storage, in the same order
            // as the full list below.
            if (LicenseManager.HideServices)
            {
                if (LicenseManager.StorageS3)
                {
                    Services.Add(new S3Storage());
                }
                if (LicenseManager.StorageDO)
                {
                    Services.Add(new DOStorage { CustomName = "DigitalOcean Spaces" });
                }
                if (LicenseManager.StorageBox)
                {
                    Services.Add(new BoxStorage());
                }
                if (LicenseManager.StorageDropBox)
                {
                    Services.Add(new DropBoxStorage());
                }
                if (LicenseManager.StorageFtp)
                {
                    Services.Add(new FtpStorage());
                }
                if (LicenseManager.StorageFtps)
                {
                    Services.Add(new FtpsStorage());
                }
                if (LicenseManager.StorageGoogleDrive)
                {
                    Services.Add(new GoogleDriveStorage());
                }
                if (LicenseManager.StorageGoogleCloud)
                {
                    Services.Add(new GoogleCloudStorage { CustomName = "Google Cloud Storage" });
                }
                if (LicenseManager.StorageS3Compatible)
                {
                    Services.Add(new S3Compatible());
                }
                if (LicenseManager.StorageSftp)
                {
                    Services.Add(new SFtpStorage());
                }
                if (LicenseManager.StorageWebdav)
                {
                    Services.Add(new WebDavStorage());
                }
                if (LicenseManager.StorageYouTube)
                {
                    Services.Add(new YouTubeStorage());
                }
                if (LicenseManager.StorageOneDrive)
                {
                    Services.Add(new OneDriveStorage());
                }
                if (LicenseManager.StoragepCloud)
                {
                    Services.Add(new pCloudStorage());
                }

                // Only a list of exactly one entry is handled automatically; zero entries or two
                // or more are left for the user to pick. For example, if only StorageSftp is set,
                // the single SFtpStorage is selected at once.
                if (Services.Count != 1)
                {
                    return;
                }

                var service = Services.FirstOrDefault();
                if (service == null) return;

                // Compares the service kind of the current default with that of the sole entry,
                // and writes the entry's Id as the default only when they differ.
                if (ServiceStorageHelper.GetDefaultService().Service != service.Service)
                {
                    Properties.Settings.Default.DefaultService = service.Id;
                }

                // Not awaited: SelectClick closes the pop-up before its first await and reports
                // its own errors, so the rest runs on in the background.
                SelectClickCommand.ExecuteAsync(service);
                ClosePopUp();
            }
            else
            {
                // Without license hiding, every storage type is offered, and no automatic
                // selection takes place.
                Services.Add(new S3Storage());
                Services.Add(new DOStorage { CustomName = "DigitalOcean Spaces" });
                Services.Add(new BoxStorage());
                Services.Add(new DropBoxStorage());
                Services.Add(new FtpStorage());
                Services.Add(new FtpsStorage());
                Services.Add(new GoogleDriveStorage());
                Services.Add(new GoogleCloudStorage { CustomName = "Google Cloud Storage" });
                Services.Add(new S3Compatible());
                Services.Add(new SFtpStorage());
                Services.Add(new WebDavStorage());
                Services.Add(new YouTubeStorage());
                Services.Add(new OneDriveStorage());
                Services.Add(new pCloudStorage());
            }
        }

        private bool Filter(ServiceStorage info)
        {
            // A null SearchText keeps every entry. An empty string also keeps every entry, because
            // IndexOf of "" returns 0.
            return SearchText == null || info.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1;
        }
        
        private void OnSettingsWindowUpdated(string name)
        {
            // Other store property names and other pop-ups are ignored, so the list is rebuilt
            // only when this pop-up is chosen.
            if (name == nameof(SettingsWindowStore.SelectedPopUp) && SettingsWindowStore.SelectedPopUp == PopUp.SelectService)
            {
                UpdateServiceCollection();
            }
        }

        /// <summary>
        /// Steps run in order: close the pop-up, run the type-specific checks, then save and
        /// select. A failed connection check returns before the save, so no account is added. Types
        /// with no branch, such as S3 or FTP, are saved directly.
        /// </summary>
        private async Task SelectClick(ServiceStorage service)
        {
            try
            {
                ClosePopUp();

                if (service is GoogleDriveStorage googleDrive)
                {
                    // The access pop-up is only opened and not waited on, so the defaults below
                    // are set and the service is saved before the user answers.
                    OpenGoogleDriveAccessPopUp();

                    googleDrive.AccessLevel = GoogleDriveAccess.Full;
                    // The license value is cast straight to ShareType.
                    googleDrive.LinkShareType = (ShareType) LicenseManager.GoogleDriveShareType;
                }

                if (service is GoogleCloudStorage googleCloud)
                {
                    if (!await GoogleCloudUploader.Instance.CheckConnection(googleCloud)) return;

                    await GoogleCloudUploader.Instance.ListFoldersAndFill(service);

                    // Google Cloud, YouTube and OneDrive bring the settings window forward after
                    // their checks; Box, DropBox and pCloud do not.
                    WindowsManager.ActivateSettingsWindow();
                }

                if (service is BoxStorage box)
                {
                    if (!await BoxUploader.Instance.CheckConnection(box)) return;

                    await BoxUploader.Instance.ListFoldersAndFill(service);
                }

                // DropBox only gets a connection check and no folder listing.
                if (service is DropBoxStorage dropbox && !await DropBoxUploader.Instance.CheckConnection(dropbox))
                {
                    return;
                }

                if (service is YouTubeStorage youTube)
                {
                    if (!await YouTubeUploader.Instance.CheckConnection(youTube)) return;

                    WindowsManager.ActivateSettingsWindow();
                }

                if (service is OneDriveStorage oneDrive)
                {
                    if (!await OneDriveUploader.Instance.CheckConnection(oneDrive)) return;

                    await OneDriveUploader.Instance.ListFoldersAndFill(service);
                    WindowsManager.ActivateSettingsWindow();
                }

                if (service is pCloudStorage pCloud)
                {
                    if (!await pCloudUploader.Instance.CheckConnection(pCloud)) return;

                    await pCloudUploader.Instance.ListFoldersAndFill(service);
                }

                // The service is added to the saved collection before it becomes the selection.
                Properties.Settings.Default.ServicesCollection.Add(service);
                AccountControlStore.SelectedService = service;
            }
            catch (Exception e)
            {

                // An exception before the save leaves the service unsaved; its message is shown
                // and the exception is logged.
                NotificationManager.ShowSimpleText(e.Message);
                LogManager.WriteExceptionToLog(e);
            }
        }

        private static void ClosePopUp()
        {
            SettingsWindowStore.IsPopUpOpened = false;
        }

        private static void OpenGoogleDriveAccessPopUp()
        {
            // The pop-up kind is set before the open flag.
            SettingsWindowStore.SelectedPopUp = PopUp.GoogleDriveAccess;
            SettingsWindowStore.IsPopUpOpened = true;
        }
        #endregion
    }
}
