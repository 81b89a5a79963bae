/*
 * A view model for FTP account settings. Each setter raises a change notification only when the
 * value changes. Passive mode starts on, and the other string settings start empty. Setting Host
 * also sets IsLoggedIn from whether the host is non-empty. It also refreshes the Explorer context
 * menu, unless the backing field was still null because Host had not yet been set or read.
 */
using Newtonsoft.Json;
using Core.Common.Services;
using Core.Common.ViewModel.SystemTools;
using Core.Data.Helpers;
using GalaSoft.MvvmLight;
using Garsatra.Services.ServiceEntities;

namespace Garsatra.Services.FTP
{
    public class FTPService : ViewModelBase,IPrivateService
    {
        public bool IsPassiveMode
        {
            get { return _isPassiveMode; }
            set
            {
                if (value == _isPassiveMode) return;
                _isPassiveMode = value;
                RaisePropertyChanged("IsPassiveMode");
            }
        }

        public ServiceType ServiceType { get; } = ServiceType.FTP;

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                // Comparing with the property here has the same effect as comparing with
                // _isLoggedIn.
                if (value == IsLoggedIn) return;
                _isLoggedIn = value;
                RaisePropertyChanged("IsLoggedIn");
            }
        }

        public string Host
        {
            // A read replaces a null field with "". That also makes the next set count as a change
            // for the menu refresh.
            get { return _host ?? (_host = string.Empty); }
            set
            {
                if (value == _host) return;
                // The first assignment, made while the field is null, skips the refresh. Any later
                // assignment of a different value refreshes the menu.
                var needRefreshShortcutMenu = _host != null;
                _host = value;
                RaisePropertyChanged("Host");

                // Setting Host to null or "" marks the account as logged out.
                IsLoggedIn = !string.IsNullOrEmpty(_host);
                if (needRefreshShortcutMenu)
                    NewExplorerContextMenuManager.RefreshApplicationItems();
            }
        }

        public string Port
        {
            get { return _port; }
            set
            {
                if (value == _port) return;
                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (value == _userName) return;
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (value == _password) return;
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public string CurrentFolderLocation
        {
            get { return _currentFolderLocation; }
            set
            {
                if (value == _currentFolderLocation) return;
                _currentFolderLocation = value;
                RaisePropertyChanged("CurrentFolderLocation");
            }
        }

        public string BaseUrl
        {
            get { return _baseUrl; }
            set
            {
                if (value == _baseUrl) return;
                _baseUrl = value;
                RaisePropertyChanged("BaseUrl");
            }
        }

        private string _baseUrl = string.Empty;
        private string _host;
        private bool _isLoggedIn;
        /// <summary>
        /// Passive mode is on until it is changed.
        /// </summary>
        private bool _isPassiveMode = true;
        private string _password = string.Empty;
        private string _port = string.Empty;
        private string _userName = string.Empty;
        private string _currentFolderLocation= string.Empty;
    }
}
