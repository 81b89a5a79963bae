/*
 * Uploads files to Google Cloud Storage and manages the OAuth sign-in they depend on.
 * CheckConnection obtains or refreshes a token and, on first sign-in, fills the storage's login
 * and project list. GetStorageClient turns that token into a client. UploadFile streams the file
 * into the selected bucket and reports progress, and ListFoldersAndFill fills the bucket list for
 * the selected project. Upload state lives in fields of the single shared instance, one of them
 * static.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.CloudResourceManager.v1;
using Google.Apis.Oauth2.v2;
using Google.Apis.Services;
using Google.Apis.Storage.v1;
using Google.Apis.Upload;
using Google.Apis.Util.Store;
using Google.Cloud.Storage.V1;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Core.Transport;
using StorageProject = Garsatra.Infrastructure.Storages.GoogleStorageProject;
using EncryptionKey = Google.Cloud.Storage.V1.EncryptionKey;
using ProjectsResource = Google.Apis.CloudResourceManager.v1.ProjectsResource;

namespace Garsatra.Services.Storages.Google_Cloud
{
    class GoogleCloudUploader : Uploader
    {
        const string SecretKey = "Resources/client_secret.json";
        const string ApplicationName = "Garsatra for Windows";

        /// <summary>
        /// Length of the file being uploaded, read when the stream opens; the progress handler
        /// divides bytes sent by it.
        /// </summary>
        long _totalBytes;

        /// <summary>
        /// Static, so every call writes the same slot: the progress handler and each HideProgress
        /// call use whichever key the latest UploadFile call stored.
        /// </summary>
        static Guid _key;

        public override bool IsRestricted => !LicenseManager.StorageGoogleCloud;

        /// <summary>
        /// Sole instance; the private constructor stops callers from creating others.
        /// </summary>
        public static readonly GoogleCloudUploader Instance = new GoogleCloudUploader();

        GoogleCloudUploader()
        {

        }

        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
            _key = args.UploadProgressKey;

            try
            {
                // A blank path fails at once, after hiding the progress bar, without touching the
                // network.
                if (string.IsNullOrWhiteSpace(args.FilePath))
                {
                    ProgressBarManager.HideProgress(_key);

                    return new UploadFailResult();
                }

                // Built from the stored access token. If building fails, it returns null, the
                // upload call below throws, and the general catch reports failure.
                var storageClient = GetStorageClient(args.ServiceStorage);

                var service = (GoogleCloudStorage)args.ServiceStorage;

                // The object name is this prepared file name, prefixed by the storage's folder
                // path through PrepareCloudFolder.
                var fileName = UploaderHelper.PrepareFileName(Path.GetFileName(args.FilePath));

                string uploadedLink;
                // FileShare.ReadWrite lets the file open even while another process still has it
                // open for writing.
                using (var uploadStream = new FileStream(args.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    _totalBytes = uploadStream.Length;

                    // Progress<T> raises its callback on the synchronization context captured
                    // here, so when started from the UI thread, progress updates arrive there.
                    var progress = new Progress<IUploadProgress>(UploadRequest_UploadPartProgressEvent);

                    // The null argument leaves upload options at their defaults; the token lets
                    // the library abort the transfer mid-stream.
                    var mediaLink = await storageClient.UploadObjectAsync(
                        service.SelectedBucket,
                        PrepareCloudFolder(args.ServiceStorage.Path, fileName),
                        Mimes.GetMimeType(Path.GetExtension(args.FilePath)),
                        uploadStream,
                        null,
                        args.CToken,
                        progress);

                    // The media link returned by the storage API is the link handed back on
                    // success.
                    uploadedLink = mediaLink.MediaLink;
                }

                // Covers a cancellation requested after the library finished without throwing.
                if(args.CToken.IsCancellationRequested)
                {
                    ProgressBarManager.HideProgress(_key);

                    return new UploadCanceledResult();
                }

                ProgressBarManager.HideProgress(_key);

                return new UploadSuccessResult(uploadedLink);
            }
            catch (OperationCanceledException) when (args.CToken.IsCancellationRequested)
            {
                ProgressBarManager.HideProgress(_key);

                return new UploadCanceledResult();
            }
            catch (Exception ex)
            {
                ProgressBarManager.HideProgress(_key);

                LogManager.WriteExceptionToLog(ex);

                return new UploadFailResult();
            }
        }

        private void UploadRequest_UploadPartProgressEvent(IUploadProgress progress)
        {
            // A fraction from 0 to 1: 5 MB sent of a 20 MB file gives 0.25.
            double value = (double)progress.BytesSent / _totalBytes;

            ProgressBarManager.SetProgress(_key, value);
        }

        public override void CancelUploadFile(UploadParameters args)
        {
            // Only signals the token source; nothing here waits for the upload to stop.
            args.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// Returns true when a usable token exists. With no token it runs the interactive browser
        /// sign-in, with a stale one it tries a refresh, and otherwise it succeeds at once. Any
        /// exception is logged and gives false.
        /// </summary>
        public override async Task<bool> CheckConnection(Infrastructure.Storages.ServiceStorage service)
        {
            try
            {
                if (((GoogleCloudStorage)service).Token == null)
                {
                    // Pack resource path to the client secret embedded in the application
                    // assembly.
                    var resourceLocator = AssemblyHelper.GetLibraryName + ";component/" + SecretKey;
                    var resourceUri = new Uri(resourceLocator, UriKind.RelativeOrAbsolute);
                    var resource = System.Windows.Application.GetResourceStream(resourceUri);

                    UserCredential credential;

                    using (var stream = resource?.Stream)
                    {
                        try
                        {
                            // Sign-in is abandoned after 120000 ms, which is two minutes.
                            // NullDataStore keeps nothing on disk, so the token lives only on the
                            // storage object. The secrets stream is read synchronously through
                            // Result.
                            credential = await TaskHelper.CancelAfter(GoogleWebAuthorizationBroker.AuthorizeAsync(
                                GoogleClientSecrets.FromStreamAsync(stream).Result.Secrets,
                                new[]
                                {
                                    StorageService.Scope.DevstorageReadWrite,
                                    Oauth2Service.Scope.UserinfoEmail,
                                    CloudResourceManagerService.Scope.CloudPlatformReadOnly
                                },
                                Environment.UserName,
                                new System.Threading.CancellationToken(),
                                new global::Google.Apis.Util.Store.NullDataStore(),
                                new GarsatraLocalServerCodeReceiver()), 120000);
                        }
                        catch(OperationCanceledException)
                        {
                            // A canceled sign-in reports no connection instead of being logged as
                            // an error.
                            return false;
                        }
                    }

                    if (credential == null)
                        return false;

                    var oauthService = new Oauth2Service(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = ApplicationName
                    });

                    var userInfo = await oauthService.Userinfo.Get().ExecuteAsync();

                    ((GoogleCloudStorage)service).Token = credential.Token;
                    ((GoogleCloudStorage)service).Login = userInfo.Email;

                    var cloudResourceManager = new CloudResourceManagerService(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = ApplicationName
                    });

                    // Projects arrive a page at a time; the loop asks for pages until
                    // NextPageToken is empty and appends each page to the storage's list.
                    var request = new ProjectsResource.ListRequest(cloudResourceManager);
                    while (true)
                    {
                        var serviceProjects = await request.ExecuteAsync();

                        var storage = (GoogleCloudStorage)service;

                        // The list is created on first use and only appended to here, never
                        // cleared.
                        if (storage.Projects == null)
                            storage.Projects = new ObservableCollection<StorageProject>();

                        foreach (var project in serviceProjects.Projects)
                        {
                            ((GoogleCloudStorage)service).Projects.Add(new StorageProject(project.ProjectId, project.Name));
                        }

                        // This check runs after every page. If the first page holds exactly one
                        // project, that project is selected, and a later page does not undo the
                        // choice; with several projects, the user must choose.
                        if (((GoogleCloudStorage)service).Projects.Count == 1)
                        {
                            ((GoogleCloudStorage)service).SelectedProjectId = ((GoogleCloudStorage)service).Projects.FirstOrDefault()?.Id;
                        }

                        if (string.IsNullOrEmpty(serviceProjects.NextPageToken))
                        {
                            break;
                        }

                        request.PageToken = serviceProjects.NextPageToken;
                    }

                    return true;
                }

                var token = ((GoogleCloudStorage)service).Token;

                // A token that has not gone stale is used as is.
                if (token.IsStale)
                {
                    IAuthorizationCodeFlow flow;
                    var resourceLocator = AssemblyHelper.GetLibraryName + ";component/" + SecretKey;
                    var resourceUri = new Uri(resourceLocator, UriKind.RelativeOrAbsolute);
                    var resource = System.Windows.Application.GetResourceStream(resourceUri);

                    using (var stream = resource?.Stream)
                    {
                        // This flow asks only for read-write storage scope and serves solely to
                        // refresh the existing token.
                        flow = new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer
                        {
                            ClientSecrets = GoogleClientSecrets.FromStreamAsync(stream).Result.Secrets,
                            Scopes = new[] { StorageService.Scope.DevstorageReadWrite },
                            DataStore = new NullDataStore()
                        });
                    }

                    var credential = new UserCredential(flow, Environment.UserName, token);

                    // On success the refreshed token replaces the stored one; a refusal returns
                    // false without throwing.
                    if (await credential.RefreshTokenAsync(System.Threading.CancellationToken.None))
                    {
                        ((GoogleCloudStorage)service).Token = credential.Token;

                        return true;
                    }

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);

                return false;
            }
        }

        StorageClient GetStorageClient(Infrastructure.Storages.ServiceStorage service)
        {
            try
            {
                // The client carries only the current access token; ListFoldersAndFill runs
                // CheckConnection first so that the token is fresh.
                var storage = StorageClient.Create(GoogleCredential.FromAccessToken(((GoogleCloudStorage)service).Token.AccessToken));

                return storage;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);

                return null;
            }
        }

        /// <summary>
        /// Lists the selected project's buckets and selects the first; the failure notice shows
        /// whenever no buckets come back. With no project selected (the account has several) it
        /// lists nothing: the user picks the project on the account page and lists them there.
        /// </summary>
        public async Task ListFoldersAndFill(Infrastructure.Storages.ServiceStorage service)
        {
            // Stops quietly, with no notice, when no project is selected or the connection check
            // fails.
            if (string.IsNullOrEmpty(((GoogleCloudStorage)service).SelectedProjectId) || !(await CheckConnection(service)))
            {
                return;
            }

            var storageClient = GetStorageClient(service);
            
            var buckets = storageClient.ListBuckets(((GoogleCloudStorage)service).SelectedProjectId);

            // A non-empty result replaces the bucket list and preselects its first entry as the
            // upload target.
            if (buckets.Any())
            {
                ((GoogleCloudStorage)service).Buckets = new ObservableCollection<string>(buckets.Select(bucket => bucket.Name));

                ((GoogleCloudStorage)service).SelectedBucket = ((GoogleCloudStorage)service).Buckets.FirstOrDefault();

                // Only the success notice obeys the hide-success setting.
                if (Properties.Settings.Default.IsHideSuccessNotifications)
                {
                    return;
                }


                NotificationManager.ShowSimpleText(Properties.Strings.Notify_ListGoogleCloudStorageBucketsUpdated);
            }
            else
            {
                NotificationManager.ShowSimpleText(Properties.Strings.Notify_FailListGoogleCloudStorageBuckets);
            }
        }

        /// <summary>
        /// Joins a folder and a file name into an object path. Leading and trailing slashes are
        /// stripped from the folder, but inner ones are kept: ("/a/b/", "f.txt") gives a/b/f.txt,
        /// ("/", "f.txt") gives f.txt, and ("//", null) gives an empty string. A blank folder
        /// returns the file name, or empty if that is blank too.
        /// </summary>
        internal static string PrepareCloudFolder(string folder, string filename = null)
        {
            var result = folder;

            if (string.IsNullOrWhiteSpace(folder))

            {
                if (string.IsNullOrWhiteSpace(filename))
                {
                    return string.Empty;
                }

                return filename;
            }

            // These loops can empty the string, and the blank checks below then treat it like no
            // folder.
            while (result.StartsWith("/"))
                result = result.Remove(0, 1);

            while (result.EndsWith("/"))
                result = result.Remove(result.Length - 1, 1);

            if (string.IsNullOrWhiteSpace(filename))
            {
                if (!string.IsNullOrWhiteSpace(result))
                {
                    return result;
                }

                return string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(result))
            {
                return result + "/" + filename;
            }

            return filename;
        }
    }
}
