/*
 * Lets the user browse Dropbox folders by editing the stored Directory setting, a slash-separated
 * path. After each change the list is reloaded from DropboxService.ListDirectory. The list is also
 * reloaded on first load, on refresh, and whenever the AccessToken setting changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.Data.Extensions;

namespace Garsatra.Settings.AccountSettings
{
    public partial class FolderControl
    {
        public FolderControl()
        {
            InitializeComponent();
            // Reloads the folder list when the access token setting changes, for example after a
            // login or logout.
            folderControl.SubscribeAndUnsubscribeSettingsPropertyChanged(Service.Dropbox.Properties.Settings.Default,
                DefaultOnPropertyChanged);

            // The handler removes itself, so the initial load runs only on the first Loaded event
            // and not each time the control re-enters the visual tree.
            RoutedEventHandler loadedHandler = null;
            loadedHandler = (sender, args) =>
            {
                Loaded -= loadedHandler;
                UpdateFolderList();
            };
            Loaded += loadedHandler;
        }

        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "AccessToken")
            {
                UpdateFolderList();
            }
        }

        private void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Items are plain folder-name strings, so descending appends "/name"; for example,
            // "/Photos" and "2020" give "/Photos/2020".
            var folderName = (sender as ListViewItem).Content as string;
            Service.Dropbox.Properties.Settings.Default.Directory =
                Service.Dropbox.Properties.Settings.Default.Directory + "/" + folderName;
            UpdateFolderList();
        }

        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            Service.Dropbox.DropboxService.Logout();
        }

        private void BtnBack_OnClick(object sender, RoutedEventArgs e)
        {
            // Going up cuts at the last slash: "/Photos/2020" becomes "/Photos", and "/Photos"
            // becomes "". With no slash the directory stays as it is.
            var lastIndexOf = Service.Dropbox.Properties.Settings.Default.Directory
                .LastIndexOf("/", System.StringComparison.Ordinal);
            if (lastIndexOf >= 0)
            {
                Service.Dropbox.Properties.Settings.Default.Directory =
                Service.Dropbox.Properties.Settings.Default.Directory.Substring(0, lastIndexOf);
            }
            UpdateFolderList();
        }

        private void BtnRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            UpdateFolderList();
        }

        private async void UpdateFolderList()
        {
            // The control is disabled while the request is awaited, so clicks cannot start
            // overlapping navigation.
            this.IsEnabled = false;
            LvFolders.ItemsSource = await Service.Dropbox.DropboxService.ListDirectory();
            this.IsEnabled = true;
        }
    }
}
