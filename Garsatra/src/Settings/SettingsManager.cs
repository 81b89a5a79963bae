/*
 * Keeps the application's settings as a dictionary of string values keyed by a numeric enum, and
 * persists them to a per-user text file under local application data. A single shared instance
 * loads the file on first use. Typed properties read and write the dictionary and raise
 * PropertyChanged. The five upload-service objects are built lazily from JSON stored in the
 * dictionary and cached in fields. Changes to those cached objects reach the dictionary, and from
 * there the file, only when Save runs, because SaveServices serializes them just before writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Core.Common.Managers;
using Core.Common.ViewModel.SystemTools;
using Garsatra.Services;
using Garsatra.Services.FTP;
using Garsatra.Services.WebDAV;
using Garsatra.Services.AmazonS3;
using Garsatra.Services.Garsatra;
using Garsatra.Transport.StandardRequests;
using Core.Data.Helpers;
using Core.Data.Logger;
using Newtonsoft.Json;
using Core.Common.Services;

namespace Garsatra.Settings
{   
    /// <summary>
    /// Singleton settings store; other code reaches it through Instance and must call Save to
    /// persist any change made through the properties.
    /// </summary>
    public class SettingsManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs once, from the Instance initializer, so the settings file is read the first time
        /// the type is used.
        /// </summary>
        private SettingsManager()
        {
            // LoadSettings returns false both when the file is absent and when reading fails, and
            // either way the store starts empty, discarding any entries a failed read had added.
            if (!LoadSettings())
            {
                SettingsDictionary = new Dictionary<SettingsName, string>();
            }
        }

        #region Declaration
        /// <summary>
        /// Values are kept as strings; each typed property converts on read and write, and service
        /// entries hold JSON text.
        /// </summary>
        internal Dictionary<SettingsName, string> SettingsDictionary { get; private set; }

        private const string SETTINGS_FOLDER = "Settings";
        private const string SETTINGS_FILE = "settings.dat";

        private GarsatraService _garsatraService;
        private FTPService _ftpService;
        private SFTPService _sftpService;
        private WebDAVService _webDAVService;
        private AmazonS3Service _amazonS3Service;

        private const string USER_INFO_USER_PARAMETER_NAME = "user";
        private const string USER_INFO_USER_ID_PARAMETER_NAME = "id";

        /// <summary>
        /// Resolves to LocalApplicationData, then the application name, then "Settings", rebuilt on
        /// each access, so ApplicationManager.Instance.AppName must already be set when settings
        /// are first touched.
        /// </summary>
        private static string PathToSettingsDirectory
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationManager.Instance.AppName), SETTINGS_FOLDER);
            }
        }

        private static string PathToSettingsFile
        {
            get
            {
                return Path.Combine(PathToSettingsDirectory, SETTINGS_FILE);
            }
        }
        #endregion Declaration

        #region Public Instance
        /// <summary>
        /// Static initializer, so the constructor and its file read run before the first caller
        /// gets the instance.
        /// </summary>
        public static SettingsManager Instance { get; } = new SettingsManager();
        #endregion Public Instance

        #region Setting Properties
        /// <summary>
        /// The numeric values, not the names, are written to the file as keys, so changing a number
        /// makes existing files load that value under a different setting; names can be changed
        /// freely.
        /// </summary>
        internal enum SettingsName
        {
            UseProxy = 25,
            Proxy_UseDefault = 200,
            Proxy_Host = 201,
            Proxy_Port = 202,
            Proxy_Username = 26,
            Proxy_Password = 27,
            YoutubeAccessToken = 205,
            YoutubeRefreshToken = 206,

            UserID = 301,

            UploadMethodServiceType = 53,

            FTPService = 606,
            SFTPService = 607,
            WebDAVService = 608,
            AmazonS3Service = 609,
            GarsatraService = 610
        }
        #endregion Setting Properties

        #region Event
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the event field once after a null check, so nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion Event  

        #region Get Parameters
        /// <summary>
        /// Despite the name, returns the user's id: it sends the decrypted stored token with a
        /// user-info request and reads the "id" entry of the "user" object in the reply. The result
        /// is an empty string when not logged in or when the request, parsing or lookup throws.
        /// </summary>
        private string GetTokenFromUserInfo()
        {
            string token = string.Empty;
            try
            {
                // Reading GarsatraService here builds the cached service from the stored JSON if
                // it is not loaded yet.
                if (Instance.GarsatraService.IsLoggedIn)
                {
                    UserInfoRequest request = new UserInfoRequest();

                    // A missing "user" or "id" entry throws here and is caught below, giving an
                    // empty result.
                    token = request.Send(CryptoHelper.Decrypt(Instance.GarsatraService.Token)).GetItemWithParsing<Dictionary<string, object>>(USER_INFO_USER_PARAMETER_NAME)[USER_INFO_USER_ID_PARAMETER_NAME].ToString();
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("SettingsManager", "GetTokenFromUserInfo", ex);
                token = string.Empty;
            }
            return token;
        }
        #endregion Get Parameters

        #region Load And Save
        /// <summary>
        /// Parses the file as alternating lines, an integer key followed by its value, until the
        /// key line is null at end of file.
        /// </summary>
        private bool LoadSettings()
        {
            bool isSettingsLoaded = false;
            if (File.Exists(PathToSettingsFile))
            {
                try
                {
                    // Replaced before reading, so a read that fails partway leaves only the
                    // entries read so far; the constructor then discards them, but ResetSettings
                    // does not check the result.
                    SettingsDictionary = new Dictionary<SettingsName, string>();

                    using (StreamReader file = new StreamReader(PathToSettingsFile))
                    {
                        string key = file.ReadLine();
                        while (key != null)
                        {
                            // Convert.ToInt32 throws on a non-numeric key line, ending the load
                            // with false; the enum cast itself accepts any integer, even one with
                            // no named member.
                            SettingsName settingsName = (SettingsName)Convert.ToInt32(key);
                            // With an odd line count the last key gets a null value, which
                            // SaveSettings later writes out as an empty line.
                            string value = file.ReadLine();
                            // Indexer assignment, so a key that appears twice keeps its last
                            // value.
                            SettingsDictionary[settingsName] = value;
                            key = file.ReadLine();
                        }
                    }

                    isSettingsLoaded = true;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "LoadSettings", ex);
                    isSettingsLoaded = false;
                }
            }
            return isSettingsLoaded;
        }

        /// <summary>
        /// Writes every dictionary entry back as key line and value line; errors are logged and not
        /// reported to the caller.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                if (!Directory.Exists(PathToSettingsDirectory))
                {
                    Directory.CreateDirectory(PathToSettingsDirectory);
                }
                // Opening the writer truncates the existing file before anything is written.
                using (StreamWriter file = new StreamWriter(PathToSettingsFile))
                {
                    // Must run before the loop so that the current state of the cached service
                    // objects is in the dictionary when it is written.
                    SaveServices();

                    foreach (SettingsName key in SettingsDictionary.Keys)
                    {
                        file.WriteLine((int)key);
                        file.WriteLine(SettingsDictionary[key]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("SettingsManager", "SaveSettings", ex);
            }
        }

        /// <summary>
        /// Copies each cached service object into the dictionary as JSON; a service never read and
        /// never set keeps whatever entry the dictionary already had.
        /// </summary>
        private void SaveServices()
        {
            // Null properties are left out of the JSON, so on load they keep whatever value the
            // service type's constructor gives them.
            var jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            if (_garsatraService != null)
            {
                SettingsDictionary[SettingsName.GarsatraService] = JsonConvert.SerializeObject(_garsatraService, jsonSettings);
            }

            if (_ftpService != null)
            {
                SettingsDictionary[SettingsName.FTPService] = JsonConvert.SerializeObject(_ftpService, jsonSettings);
            }

            if (_sftpService != null)
            {
                SettingsDictionary[SettingsName.SFTPService] = JsonConvert.SerializeObject(_sftpService, jsonSettings);
            }

            if (_webDAVService != null)
            {
                SettingsDictionary[SettingsName.WebDAVService] = JsonConvert.SerializeObject(_webDAVService, jsonSettings);
            }

            if (_amazonS3Service != null)
            {
                SettingsDictionary[SettingsName.AmazonS3Service] = JsonConvert.SerializeObject(_amazonS3Service, jsonSettings);
            }
        }

        /// <summary>
        /// Truncates the file to empty and reloads, which gives an empty dictionary. It then stores
        /// the default upload method and clears the cached services, so their next reads build
        /// fresh default objects. Nothing is saved here; the file stays empty until Save is called.
        /// </summary>
        public void ResetSettings()
        {
            try
            {
                if (!Directory.Exists(PathToSettingsDirectory))
                {
                    Directory.CreateDirectory(PathToSettingsDirectory);
                }

                // FileMode.Create truncates an existing file or creates a new one; the using block
                // only closes the handle.
                using (File.Open(PathToSettingsFile, FileMode.Create))
                {
                }
                // Reading the now-empty file sets SettingsDictionary to a new empty dictionary and
                // returns true.
                LoadSettings();
                // Goes through the setter, so PropertyChanged is raised and the context menu is
                // refreshed.
                UploadMethodServiceType = ServiceType.Garsatra;
                // The private setters raise PropertyChanged for each service; since the dictionary
                // no longer holds their JSON, each getter will then create a new default instance.
                GarsatraService = null;
                FTPService = null;
                SFTPService = null;
                WebDAVService = null;
                AmazonS3Service = null;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("SettingsManager", "ResetSettings", ex);
            }
        }

        /// <summary>
        /// The only public way to persist settings; property setters change memory only.
        /// </summary>
        public void Save()
        {
            SaveSettings();
        }
        #endregion Load And Save

        #region Services
        /// <summary>
        /// Returns the cached instance, or on first read deserializes the stored JSON, or creates a
        /// default object when there is no entry. Callers get the cached object itself, so changes
        /// they make to it are saved by the next Save.
        /// </summary>
        public GarsatraService GarsatraService
        {
            get
            {
                if (_garsatraService != null)
                {
                    return _garsatraService;
                }

                // The same build-from-JSON-or-default step is repeated in the FTP, SFTP, WebDAV
                // and Amazon S3 getters below.
                _garsatraService = SettingsDictionary.ContainsKey(SettingsName.GarsatraService) ? JsonConvert.DeserializeObject<GarsatraService>(SettingsDictionary[SettingsName.GarsatraService]) : new GarsatraService();

                return _garsatraService;
            }
            // Private; ResetSettings uses it to clear the cache to null, and the getter then
            // rebuilds an object on the next read.
            private set
            {
                _garsatraService = value;
                NotifyPropertyChanged(nameof(GarsatraService));
            }
        }

        public FTPService FTPService
        {
            get
            {
                if (_ftpService != null)
                {
                    return _ftpService;
                }

                _ftpService = SettingsDictionary.ContainsKey(SettingsName.FTPService) ? JsonConvert.DeserializeObject<FTPService>(SettingsDictionary[SettingsName.FTPService]) : new FTPService();

                return _ftpService;
            }
            private set
            {
                _ftpService = value;
                NotifyPropertyChanged(nameof(FTPService));
            }
        }

        public SFTPService SFTPService
        {
            get
            {
                if (_sftpService != null)
                {
                    return _sftpService;
                }

                _sftpService = SettingsDictionary.ContainsKey(SettingsName.SFTPService) ? JsonConvert.DeserializeObject<SFTPService>(SettingsDictionary[SettingsName.SFTPService]) : new SFTPService();

                return _sftpService;
            }
            private set
            {
                _sftpService = value;
                NotifyPropertyChanged(nameof(SFTPService));
            }
        }

        public WebDAVService WebDAVService
        {
            get
            {
                if (_webDAVService != null)
                {
                    return _webDAVService;
                }

                _webDAVService = SettingsDictionary.ContainsKey(SettingsName.WebDAVService) ? JsonConvert.DeserializeObject<WebDAVService>(SettingsDictionary[SettingsName.WebDAVService]) : new WebDAVService();

                return _webDAVService;
            }
            private set
            {
                _webDAVService = value;
                NotifyPropertyChanged(nameof(WebDAVService));
            }
        }

        public AmazonS3Service AmazonS3Service
        {
            get
            {
                if (_amazonS3Service != null)
                {
                    return _amazonS3Service;
                }

                _amazonS3Service = SettingsDictionary.ContainsKey(SettingsName.AmazonS3Service) ? JsonConvert.DeserializeObject<AmazonS3Service>(SettingsDictionary[SettingsName.AmazonS3Service]) : new AmazonS3Service();

                return _amazonS3Service;
            }
            private set
            {
                _amazonS3Service = value;
                NotifyPropertyChanged(nameof(AmazonS3Service));
            }
        }
        #endregion Services

        #region Settings
        /// <summary>
        /// Stored as "True" or "False" through bool.ToString; a missing entry reads as false.
        /// </summary>
        public bool UseProxy
        {
            get
            {
                bool useProxy = false;
                try
                {
                    // Convert.ToBoolean throws a FormatException on any other text; it is logged
                    // and the value reads as false.
                    useProxy = SettingsDictionary.ContainsKey(SettingsName.UseProxy) && Convert.ToBoolean(SettingsDictionary[SettingsName.UseProxy]);
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "UseProxy", ex);
                }
                return useProxy;
            }
            set
            {
                SettingsDictionary[SettingsName.UseProxy] = value.ToString();
                NotifyPropertyChanged(nameof(UseProxy));
            }
        }

        /// <summary>
        /// A missing entry reads as an empty string; the local default is used only if the lookup
        /// throws.
        /// </summary>
        public string Proxy_Username
        {
            get
            {
                string proxy_Username = string.Empty;
                try
                {
                    return SettingsDictionary.ContainsKey(SettingsName.Proxy_Username) ? SettingsDictionary[SettingsName.Proxy_Username] : string.Empty;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "Proxy_Username", ex);
                }
                return proxy_Username;
            }
            set
            {
                SettingsDictionary[SettingsName.Proxy_Username] = value;
                NotifyPropertyChanged(nameof(Proxy_Username));
            }
        }

        /// <summary>
        /// The password is kept and written to the file in the same plain string form it is given.
        /// </summary>
        public string Proxy_Password
        {
            get
            {
                string proxy_Password = string.Empty;
                try
                {
                    proxy_Password = SettingsDictionary.ContainsKey(SettingsName.Proxy_Password) ? SettingsDictionary[SettingsName.Proxy_Password] : string.Empty;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "Proxy_Password", ex);
                }
                return proxy_Password;
            }
            set
            {
                SettingsDictionary[SettingsName.Proxy_Password] = value;
                NotifyPropertyChanged(nameof(Proxy_Password));
            }
        }

        /// <summary>
        /// Same storage and false default as UseProxy.
        /// </summary>
        public bool Proxy_UseDefault
        {
            get
            {
                bool proxy_UseDefault = false;
                try
                {
                    proxy_UseDefault = SettingsDictionary.ContainsKey(SettingsName.Proxy_UseDefault) && Convert.ToBoolean(SettingsDictionary[SettingsName.Proxy_UseDefault]);
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "Proxy_UseDefault", ex);
                }
                return proxy_UseDefault;
            }
            set
            {
                SettingsDictionary[SettingsName.Proxy_UseDefault] = value.ToString();
                NotifyPropertyChanged(nameof(Proxy_UseDefault));
            }
        }

        public string Proxy_Host
        {
            get
            {
                string proxy_Host = string.Empty;
                try
                {
                    proxy_Host = SettingsDictionary.ContainsKey(SettingsName.Proxy_Host) ? SettingsDictionary[SettingsName.Proxy_Host] : string.Empty;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "Proxy_Host", ex);
                }
                return proxy_Host;
            }
            set
            {
                SettingsDictionary[SettingsName.Proxy_Host] = value;
                NotifyPropertyChanged(nameof(Proxy_Host));
            }
        }

        /// <summary>
        /// Kept as text with no check that it is a number; converting it is left to the caller.
        /// </summary>
        public string Proxy_Port
        {
            get
            {
                string proxy_Port = string.Empty;
                try
                {
                    proxy_Port = SettingsDictionary.ContainsKey(SettingsName.Proxy_Port) ? SettingsDictionary[SettingsName.Proxy_Port] : string.Empty;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "Proxy_Port", ex);
                }
                return proxy_Port;
            }
            set
            {
                SettingsDictionary[SettingsName.Proxy_Port] = value;
                NotifyPropertyChanged(nameof(Proxy_Port));
            }
        }

        /// <summary>
        /// Stored as the enum member name. A missing entry throws KeyNotFoundException and a null
        /// value throws ArgumentNullException, and either one takes the fallback.
        /// </summary>
        public ServiceType UploadMethodServiceType
        {
            get
            {
                try
                {
                    // Enum.Parse also accepts numeric text such as "3", so a number with no named
                    // member still parses without error.
                    return (ServiceType)Enum.Parse(typeof(ServiceType), SettingsDictionary[SettingsName.UploadMethodServiceType]);
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "UploadMethodServiceType", ex);
                    // Reading can write. The fallback stores Garsatra through the setter, which
                    // raises PropertyChanged and refreshes the context menu.
                    UploadMethodServiceType = ServiceType.Garsatra;
                    return ServiceType.Garsatra;
                }
            }
            // Every assignment refreshes the explorer context menu, even when the value has not
            // changed.
            set
            {
                SettingsDictionary[SettingsName.UploadMethodServiceType] = value.ToString();
                NotifyPropertyChanged(nameof(UploadMethodServiceType));

                NewExplorerContextMenuManager.RefreshApplicationItems();
            }
        }

        /// <summary>
        /// A missing entry reads as an empty string; the YouTube refresh token below behaves the
        /// same way.
        /// </summary>
        public string YoutubeAccessToken
        {
            get
            {
                string youtubeAccessToken = string.Empty;
                try
                {
                    youtubeAccessToken = SettingsDictionary.ContainsKey(SettingsName.YoutubeAccessToken) ? SettingsDictionary[SettingsName.YoutubeAccessToken] : string.Empty;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "YoutubeAccessToken", ex);
                }
                return youtubeAccessToken;
            }
            set
            {
                SettingsDictionary[SettingsName.YoutubeAccessToken] = value;
                NotifyPropertyChanged(nameof(YoutubeAccessToken));
            }
        }

        public string YoutubeRefreshToken
        {
            get
            {
                string youtubeRefreshToken = string.Empty;
                try
                {
                    youtubeRefreshToken = SettingsDictionary.ContainsKey(SettingsName.YoutubeRefreshToken) ? SettingsDictionary[SettingsName.YoutubeRefreshToken] : string.Empty;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "YoutubeRefreshToken", ex);
                }
                return youtubeRefreshToken;
            }
            set
            {
                SettingsDictionary[SettingsName.YoutubeRefreshToken] = value;
                NotifyPropertyChanged(nameof(YoutubeRefreshToken));
            }
        }

        /// <summary>
        /// Returns the stored id when present; otherwise it asks the server through
        /// GetTokenFromUserInfo, which makes a network request on the reading thread.
        /// </summary>
        public string UserID
        {
            get
            {
                string userID = string.Empty;
                try
                {
                    if (SettingsDictionary.ContainsKey(SettingsName.UserID))
                    {
                        userID = SettingsDictionary[SettingsName.UserID];
                    }
                    else
                    {
                        // Runs on every read until a non-empty id is obtained, because an empty
                        // result is not stored.
                        userID = GetTokenFromUserInfo();

                        if (!string.IsNullOrEmpty(userID))
                        {
                            // Stored without raising PropertyChanged, and written to the file only
                            // on the next Save.
                            SettingsDictionary[SettingsName.UserID] = userID;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("SettingsManager", "UserID", ex);
                }
                return userID;
            }
            set
            {
                SettingsDictionary[SettingsName.UserID] = value;
                NotifyPropertyChanged(nameof(UserID));
            }
        }
        #endregion Settings
    }
}
