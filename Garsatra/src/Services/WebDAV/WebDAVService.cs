using Core.Common.Services;
using Garsatra.Services.ServiceEntities;

namespace Garsatra.Services.WebDAV {
	public class WebDAVService : GalaSoft.MvvmLight.ViewModelBase, IPrivateService {
		public ServiceType ServiceType { get; } = ServiceType.WebDAV;
		public bool IsLoggedIn {
			get { return _isLoggedIn; }
			set {
				if (value == IsLoggedIn) return;
				_isLoggedIn = value;
				RaisePropertyChanged();
			}
		}

		public string Host {
			get { return _host ?? (_host = ""); }
			set {
				if (value == _host) return;
				bool changed = _host != null;
				_host = value;
				RaisePropertyChanged();
				IsLoggedIn = !string.IsNullOrEmpty(_host);
				if (changed) {
					Core.Common.ViewModel.SystemTools.NewExplorerContextMenuManager.RefreshApplicationItems();
				}
			}
		}

		public string Port {
			get { return _port; }
			set {
				if (value == _port) return;
				_port = value;
				RaisePropertyChanged();
			}
		}

		public string UserName {
			get { return _userName; }
			set {
				if (value == _userName) return;
				_userName = value;
				RaisePropertyChanged();
			}
		}
		public string Password {
			get { return _password; }
			set {
				if (value == _password) return;
				_password = value;
				RaisePropertyChanged();
			}
		}
		public string CurrentFolderLocation {
			get { return _currentFolderLocation; }
			set {
				if (value == _currentFolderLocation) return;
				_currentFolderLocation = value;
				RaisePropertyChanged();
			}
		}
		public string BaseUrl {
			get {
				return _baseUrl;
			}
			set {
				if (value == _baseUrl) return;
				_baseUrl = value;
				RaisePropertyChanged();
			}
		}

		string _baseUrl = "";
		string _host;
		string _password = "";
		string _port = "";
		string _userName = "";
		string _currentFolderLocation = "";
		bool _isLoggedIn;
	}
}
