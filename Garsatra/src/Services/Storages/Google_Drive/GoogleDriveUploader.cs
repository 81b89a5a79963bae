using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Newtonsoft.Json;
using DriveFile = Google.Apis.Drive.v3.Data.File;

namespace Garsatra.Services.Storages.Google_Drive
{
    /// <summary>
    /// Uploads to Google Drive over the Drive API v3 with the signed-in account's token.
    /// </summary>
    public sealed class GoogleDriveUploader : Uploader
    {
        public static readonly GoogleDriveUploader Instance = new();

        private const string FolderType = "application/vnd.google-apps.folder";

        /// <summary>
        /// The folder the app makes for itself when it may reach only its own files.
        /// </summary>
        private const string AppFolderName = "Garsatra";

        /// <summary>
        /// Address of the Drive API.
        /// </summary>
        internal static string ApiAddress { get; set; } = "https://www.googleapis.com";

        public override bool IsRestricted => !LicenseManager.StorageGoogleDrive;

        /// <summary>
        /// The file goes into the selected folder; a public share type lets anyone with the link
        /// open it.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
            if (string.IsNullOrWhiteSpace(args.FilePath))
            {
                return new UploadFailResult(404, "File path is empty");
            }

            try
            {
                var storage = (GoogleDriveStorage)args.ServiceStorage;
                var metadata = JsonConvert.SerializeObject(new
                {
                    name = args.FileName,
                    parents = new[] { storage.SelectedFolderId ?? "root" }
                });

                DriveFile file;
                using (var stream = new FileStream(args.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var content = new MultipartContent("related")
                    {
                        new StringContent(metadata, Encoding.UTF8, "application/json"),
                        new StreamContent(stream)
                    };
                    file = await Request(storage, "upload/drive/v3/files")
                        .SetQueryParams(new { uploadType = "multipart", fields = "id,webViewLink" })
                        .PostAsync(content, cancellationToken: args.CToken)
                        .ReceiveJson<DriveFile>();
                }

                if (storage.LinkShareType == ShareType.Public)
                {
                    await Request(storage, $"drive/v3/files/{file.Id}/permissions")
                        .PostJsonAsync(new { role = "reader", type = "anyone" }, cancellationToken: args.CToken);
                }

                return new UploadSuccessResult(file.WebViewLink);
            }
            catch (Exception e)
            {
                if (args.CToken.IsCancellationRequested)
                {
                    return new UploadCanceledResult();
                }

                LogManager.WriteExceptionToLog(e);
                return new UploadFailResult();
            }
        }

        public override void CancelUploadFile(UploadParameters args)
        {
            args.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// Without a token this runs the browser sign-in for the storage's access level and fills
        /// Login; a stale token is renewed.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            var storage = (GoogleDriveStorage)service;
            try
            {
                if (storage.Token == null)
                {
                    (storage.Token, storage.Login) = await GoogleAuthHelper.SignIn(GetScope(storage.AccessLevel));
                }
                else if (storage.Token.IsStale)
                {
                    var token = await GoogleAuthHelper.Refresh(storage.Token, GetScope(storage.AccessLevel));
                    if (token == null)
                    {
                        return false;
                    }

                    storage.Token = token;
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
                return false;
            }
        }

        /// <summary>
        /// With the whole drive, lists the subfolders of the selected folder. With its own folder
        /// only, the app sees only what it made, so it selects its folder, making it the first time.
        /// </summary>
        public async Task ListFoldersAndFill(ServiceStorage service)
        {
            if (!await CheckConnection(service))
            {
                return;
            }

            var storage = (GoogleDriveStorage)service;
            try
            {
                if (storage.AccessLevel == GoogleDriveAccess.Full)
                {
                    storage.Folders = new ObservableCollection<DriveFile>(
                        await ListFolders(storage, $"'{storage.SelectedFolderId ?? "root"}' in parents"));
                    return;
                }

                var appFolder = (await ListFolders(storage, $"name = '{AppFolderName}'")).FirstOrDefault()
                    ?? await Request(storage, "drive/v3/files")
                        .PostJsonAsync(new { name = AppFolderName, mimeType = FolderType })
                        .ReceiveJson<DriveFile>();

                storage.SelectedFolderId = appFolder.Id;
                storage.Path = "/" + AppFolderName + "/";
                storage.Folders = null;
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
            }
        }

        /// <summary>
        /// drive.file reaches only the files the app made; drive reaches all of them.
        /// </summary>
        internal static string GetScope(GoogleDriveAccess access)
        {
            return access == GoogleDriveAccess.Full
                ? "https://www.googleapis.com/auth/drive"
                : "https://www.googleapis.com/auth/drive.file";
        }

        private static async Task<List<DriveFile>> ListFolders(GoogleDriveStorage storage, string condition)
        {
            var answer = await Request(storage, "drive/v3/files")
                .SetQueryParams(new
                {
                    q = $"{condition} and mimeType = '{FolderType}' and trashed = false",
                    fields = "files(id,name)"
                })
                .GetJsonAsync<FileList>();

            return answer.Files;
        }

        private static IFlurlRequest Request(GoogleDriveStorage storage, string path)
        {
            return ApiAddress.AppendPathSegment(path).WithOAuthBearerToken(storage.Token.AccessToken);
        }

        private sealed class FileList
        {
            public List<DriveFile> Files { get; set; }
        }
    }
}
