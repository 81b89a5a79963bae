using Core.Common.Services;
using Garsatra.Services.ServiceEntities;

namespace Garsatra.Services {
	public class SFTPService : GalaSoft.MvvmLight.ViewModelBase, IPrivateService {
		public ServiceType ServiceType { get; } = ServiceType.SFTP;
		private bool _isLoggedIn;
		public string KeyPath {
			get { return _keyPath; }
			set {
				if (value == _keyPath) return;
				_keyPath = value;
				RaisePropertyChanged();
			}
		}

		public bool IsLoggedIn {
			get {
				return _isLoggedIn;
			}
			set {
				if (value == IsLoggedIn) return;
				_isLoggedIn = value;
				RaisePropertyChanged();
			}
		}

		public string Host {
			get { return _host; }
			set {
				if (value == _host) return;
				_host = value;
				RaisePropertyChanged();
				IsLoggedIn = !string.IsNullOrEmpty(_host);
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

		string _baseUrl = string.Empty;
		string _host = string.Empty;
		string _keyPath = string.Empty;
		string _password = string.Empty;
		string _port = string.Empty;
		string _userName = string.Empty;
		string _currentFolderLocation = string.Empty;
	}
}
