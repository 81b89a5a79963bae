/*
 * Uploads a local file into a Box folder through the Box SDK, returns a shared link to it, and
 * runs the OAuth sign-in that has to happen first. Each public operation calls CheckConnection
 * first. When no token is stored, it opens the browser authorization page and polls for the code
 * that FinishLogin puts in _authCode, then exchanges that code for a session. GetClient attaches a
 * handler that writes encrypted tokens back onto the BoxStorage, so token state lives on the
 * storage object. UploadFile and ListFoldersAndFill rebuild a session from the decrypted stored
 * tokens before they call Box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Box.V2;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Models;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Services.Storages.Box
{
    internal class BoxUploader : Uploader
    {
        /// <summary>
        /// The single shared instance, so FinishLogin and a pending WaitForLogin see the same
        /// _authCode.
        /// </summary>
        public static readonly BoxUploader Instance = new BoxUploader();

        private BoxUploader()
        {
        }

        /// <summary>
        /// The uploader is restricted whenever the license does not grant Box storage.
        /// </summary>
        public override bool IsRestricted => !LicenseManager.StorageBox;

        private const string ClientId = "YOUR_BOX_CLIENT_ID";
        private const string ClientSecret = "YOUR_BOX_CLIENT_SECRET";
        private const string RedirectUri = "privitix://boxcom/auth";
        /// <summary>
        /// Written by FinishLogin, polled by WaitForLogin, and reset to null after the code is
        /// exchanged or the login fails.
        /// </summary>
        private string _authCode;

        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
            // This may open the browser and block for up to two minutes while the user signs in; a
            // false result becomes a 422 failure.
            if (!await CheckConnection(args.ServiceStorage))
            {
                return new UploadFailResult(422, "Wrong token");
            }

            if (string.IsNullOrWhiteSpace(args.FilePath))
            {
                return new UploadFailResult(404, "File path is empty");
            }

            try
            {
                // The stored tokens are encrypted, so they are decrypted with the same purpose
                // label used here before the SDK sees them; the expiry passed is zero.
                var token = ((BoxStorage) args.ServiceStorage).Token;
                var session = new OAuthSession(
                    CryptoHelper.Decrypt(token.AccessToken, "UploadFile"),
                    CryptoHelper.Decrypt(token.RefreshToken, "UploadFile"),
                    0,
                    "bearer");
                var client = GetClient(args.ServiceStorage, session);
                var fileName = UploaderHelper.PrepareFileName(Path.GetFileName(args.FilePath));
                // A null selected folder means the root folder, whose Box id is "0".
                var parentId = ((BoxStorage) args.ServiceStorage).SelectedFolderId ?? "0";
                var existingFileNames = await GetExistingFileNames(client, parentId);
                // Only an exact name match counts; existId is null when no item in the folder has
                // this name.
                var existId = GetFileId(existingFileNames, fileName);

                ProgressBarManager.SetProgress(args.UploadProgressKey, 0);

                var link = string.Empty;
                // FileShare.ReadWrite lets the file be opened even while another process still
                // holds it open for writing.
                using (var uploadStream = new FileStream(args.FilePath, FileMode.Open, FileAccess.Read,
                    FileShare.ReadWrite))
                {
                    var folderRequest = new BoxFileRequest
                    {
                        Name = fileName,
                        Parent = new BoxRequestEntity { Id = parentId },
                        Type = BoxType.file
                    };

                    BoxFile file;

                    // The upload takes one of three paths. With overwrite on and a match, a new
                    // version replaces the existing file id. Without overwrite and with a match,
                    // GetNewFileName picks a name not in existingFileNames. Otherwise a plain
                    // upload creates a new file.
                    if (args.ServiceStorage.IsOverwriteFiles)
                    {
                        if (!string.IsNullOrWhiteSpace(existId))
                        {
                            file = await TaskHelper.CancelAfter(client.FilesManager.UploadNewVersionAsync(fileName, existId,
                                    uploadStream), args.CancelTokenSource.Token);
                        }
                        else
                        {
                            file = await TaskHelper.CancelAfter(client.FilesManager.UploadAsync(folderRequest, uploadStream),
                                args.CancelTokenSource.Token);
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(existId))
                    {
                        fileName = UploaderHelper.GetNewFileName(fileName, existingFileNames);
                        folderRequest.Name = fileName;
                        file = await TaskHelper.CancelAfter(client.FilesManager.UploadAsync(folderRequest, uploadStream),
                            args.CancelTokenSource.Token);
                    }
                    else
                    {
                        file = await TaskHelper.CancelAfter(client.FilesManager.UploadAsync(folderRequest, uploadStream),
                            args.CancelTokenSource.Token);
                    }

                    // Public links open the file to anyone holding the link; otherwise access is
                    // limited to collaborators.
                    var request = new BoxSharedLinkRequest
                    {
                        Access = ((BoxStorage) args.ServiceStorage).IsPublicLinks
                            ? BoxSharedLinkAccessType.open
                            : BoxSharedLinkAccessType.collaborators
                    };
                    var sharedFile = await client.FilesManager.CreateSharedLinkAsync(file.Id, request);
                    // If Box returns no shared link, the result is still a success, with an empty
                    // link.
                    if (sharedFile.SharedLink != null)
                    {
                        link = sharedFile.SharedLink.Url;
                    }

                    // The cancel check runs only after the upload and link creation finish, so a
                    // late cancel still returns a canceled result.
                    if (args.CToken.IsCancellationRequested)
                    {
                        ProgressBarManager.HideProgress(args.UploadProgressKey);
                        return new UploadCanceledResult();
                    }
                }

                ProgressBarManager.HideProgress(args.UploadProgressKey);

                return new UploadSuccessResult(link);
            }
            catch (OperationCanceledException) when (args.CToken.IsCancellationRequested)
            {
                // Only an OperationCanceledException raised while CToken is cancelled counts as a
                // cancel. Every other exception is logged and returns a generic failure.
                ProgressBarManager.HideProgress(args.UploadProgressKey);
                return new UploadCanceledResult();
            }
            catch (Exception ex)
            {
                ProgressBarManager.HideProgress(args.UploadProgressKey);
                LogManager.WriteExceptionToLog(ex);
                return new UploadFailResult();
            }
        }

        public override void CancelUploadFile(UploadParameters args)
        {
            // This cancels the source whose token the upload calls pass to TaskHelper.CancelAfter.
            args.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// When a token is already stored, this returns true without contacting Box. Otherwise it
        /// runs the interactive browser login and reports whether it completed without error.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                var storageService = (BoxStorage) service;
                if (storageService.Token == null)
                {
                    Process.Start(new ProcessStartInfo($"https://account.box.com/api/oauth2/authorize?client_id={ClientId}&response_type=code") { UseShellExecute = true });
                    using (var tokenSource = new CancellationTokenSource())
                    {
                        // The login window is two minutes. With WaitForLogin checking every five
                        // seconds, that allows about 24 checks before the delay throws.
                        tokenSource.CancelAfter(TimeSpan.FromMinutes(2));
                        try
                        {
                            if (await WaitForLogin(tokenSource.Token))
                            {
                                var client = GetClient(service);
                                // Exchanging the code raises SessionAuthenticated, and the handler
                                // from GetClient stores the new encrypted token on storageService.
                                await client.Auth.AuthenticateAsync(_authCode);
                                var infoUser = await client.UsersManager.GetCurrentUserInformationAsync();
                                storageService.Login = infoUser.Name;

                                // Clearing the code prevents a later login from reusing a code
                                // that has already been exchanged.
                                _authCode = null;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // Reached when the two-minute timeout cancels the wait inside
                            // WaitForLogin.
                            _authCode = null;
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _authCode = null;
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the selected folder, or the root, and fills BoxStorage.Folders with its direct
        /// subfolders, along with its display path and parent id. Failures are only logged.
        /// </summary>
        public async Task ListFoldersAndFill(ServiceStorage service)
        {
            if (!await CheckConnection(service))
                return;

            try
            {
                var token = ((BoxStorage) service).Token;
                var session = new OAuthSession(
                    CryptoHelper.Decrypt(token.AccessToken, "ListFoldersAndFill"),
                    CryptoHelper.Decrypt(token.RefreshToken, "ListFoldersAndFill"),
                    0,
                    "bearer");
                var client = GetClient(service, session);
                var boxService = (BoxStorage) service;
                // As in UploadFile, no selected folder means the root, which Box calls "0".
                var folder = await client.FoldersManager.GetInformationAsync(boxService.SelectedFolderId ?? "0");
                boxService.Path = GetFolderFullPath(folder);
                // RootFolderId holds the parent of the current folder and is null at the root,
                // where Box reports no parent.
                boxService.RootFolderId = folder.Parent?.Id;

                var directoryAndFiles = new List<BoxFolder>();
                if (folder.ItemCollection != null)
                {
                    foreach (var item in folder.ItemCollection.Entries)
                    {
                        // Files and other item types are skipped, so only subfolders reach the
                        // list.
                        if (item is BoxFolder f)
                        {
                            directoryAndFiles.Add(f);
                        }
                    }
                }

                ((BoxStorage) service).Folders?.Clear();
                // The existing collection is cleared and refilled in place, so anything observing
                // that ObservableCollection receives change notifications instead of losing its
                // reference.
                if (((BoxStorage) service).Folders == null)
                {
                    ((BoxStorage) service).Folders = new ObservableCollection<BoxFolder>();
                }

                foreach (var item in directoryAndFiles)
                {
                    ((BoxStorage) service).Folders.Add(item);
                }

                ((BoxStorage) service).Folders = ((BoxStorage) service).Folders;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// Receives the redirect text from the sign-in callback, keeps only the code, and brings
        /// the settings window forward so the user returns to it. For example, "auth?code=abc"
        /// stores "abc".
        /// </summary>
        public void FinishLogin(string code)
        {
            try
            {
                code = code.Replace("auth?code=", "");
                _authCode = code;

                WindowsManager.ActivateSettingsWindow();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// Polls _authCode every five seconds. When the token fires during Task.Delay, an
        /// OperationCanceledException is thrown, which CheckConnection handles as a timeout.
        /// </summary>
        private async Task<bool> WaitForLogin(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                if (!string.IsNullOrWhiteSpace(_authCode))
                    return true;

                await Task.Delay(TimeSpan.FromSeconds(5), token);
            }

            return false;
        }

        /// <summary>
        /// Each call builds a fresh config and client. Without a session, the client is
        /// unauthenticated and is used only for the code exchange.
        /// </summary>
        private BoxClient GetClient(ServiceStorage service, OAuthSession session = null)
        {
            var config = new BoxConfig(ClientId, ClientSecret, new Uri(RedirectUri));
            BoxClient client;
            if (session == null)
            {
                client = new BoxClient(config);
            }
            else
            {
                client = new BoxClient(config, session);
            }

            // Whenever the SDK reports an authenticated session, the access and refresh tokens are
            // encrypted and replace the token on the storage. This keeps the stored credentials
            // current for the next call.
            client.Auth.SessionAuthenticated += (sender, args) =>
            {
                ((BoxStorage) service).Token = new BoxToken
                {
                    AccessToken = CryptoHelper.Encrypt(args.Session.AccessToken, "GetClient"),
                    RefreshToken = CryptoHelper.Encrypt(args.Session.RefreshToken, "GetClient"),
                    ExpiresIn = args.Session.ExpiresIn
                };
            };

            return client;
        }

        /// <summary>
        /// For example, path entries "All Files" and "Docs" with the folder "Reports" give "/All
        /// Files/Docs/Reports/". Without a path collection the result is "/Reports", with no
        /// trailing slash.
        /// </summary>
        private string GetFolderFullPath(BoxItem folder)
        {
            if (folder.PathCollection == null)
            {
                return "/" + folder.Name;
            }

            return folder.PathCollection.Entries.Aggregate("/", (current, path) => current + (path.Name + "/")) +
                   folder.Name + "/";
        }

        private async Task<Dictionary<string, string>> GetExistingFileNames(BoxClient client, string parentId)
        {
            // Only the first 1000 items are read. ToDictionary throws on duplicate names, and
            // UploadFile's catch turns that into a failed upload.
            var items = await client.FoldersManager.GetFolderItemsAsync(parentId, 1000);

            return items.Entries.ToDictionary(fileInfo => fileInfo.Name, fileInfo => fileInfo.Id);
        }

        /// <summary>
        /// Returns null when the name is absent, which callers read as "no existing file".
        /// </summary>
        private string GetFileId(IReadOnlyDictionary<string, string> dictionary, string fileName)
        {
            return dictionary.TryGetValue(fileName, out var id) ? id : null;
        }
    }
}
