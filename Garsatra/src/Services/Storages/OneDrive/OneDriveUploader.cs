/*
 * Uploads a local file to the signed-in user's OneDrive through Microsoft Graph and returns a link
 * to it. It also lists the folders a target can be picked from. Both operations first run
 * CheckConnection, which may sign the user in and rewrite UserId and Login on the storage, and
 * then build a Graph client from that UserId. UploadFile chooses a single PUT or an upload session
 * by file size, then turns the returned DriveItem into a link. ListFoldersAndFill writes
 * SelectedFolderId, RootFolderId, Folders and Path back onto the storage, and later uploads target
 * SelectedFolderId.
 */
using Microsoft.Graph;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Garsatra.Services.Storages.OneDrive
{
    public sealed class OneDriveUploader : Uploader
    {
        public static readonly OneDriveUploader Instance = new();

        /// <summary>
        /// Files under 5 MiB go in one PUT; larger ones use an upload session in 5 MiB chunks.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
            // The connection check comes before the path check, so a storage with no signed-in
            // user may start a sign-in even when the path is empty. The 422 result appears only
            // when CheckConnection caught an exception.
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
                // The cast throws for any other storage type, and the general catch below turns
                // that into a logged plain failure.
                var storage = (OneDriveStorage)args.ServiceStorage;
                var oneDriveClient = await MsGraphHelper.GetClient(storage.UserId);

                var file = new FileInfo(args.FilePath);

                var fileName = UploaderHelper.PrepareFileName(Path.GetFileName(args.FilePath));
                // "replace" overwrites an existing item of the same name, while "rename" lets
                // OneDrive give the new item a different name.
                var conflictBehavior = storage.IsOverwriteFiles ? "replace" : "rename";

                // Progress starts at 0, and the single-PUT branch reports no steps in between.
                ProgressBarManager.SetProgress(args.UploadProgressKey, 0);

                // The drive id fetched here addresses every later Drives[...] request in this
                // method.
                var drive = await oneDriveClient.Me.Drive.GetAsync(cancellationToken: default);
                Microsoft.Graph.Models.DriveItem uploadItem;

                // 5242880 = 5 × 1024 × 1024 bytes.
                if (file.Length < 5242880)
                {
                    var fileContents = File.ReadAllBytes(args.FilePath);

                    using var stream = new MemoryStream(fileContents);
                    // ItemWithPath places the new item by name inside the selected folder. The
                    // conflict behavior travels as a request header here.
                    uploadItem = await oneDriveClient.Drives[drive?.Id].Items[storage.SelectedFolderId].ItemWithPath(fileName).Content.PutAsync(stream, requestConfiguration: requestConfiguration =>
                    {
                        requestConfiguration.Headers.Add("@microsoft.graph.conflictBehavior", conflictBehavior);
                    }, cancellationToken: args.CToken);
                }
                else
                {
                    var fileContents = File.ReadAllBytes(file.FullName);

                    using var stream = new MemoryStream(fileContents);

                    var body = new Microsoft.Graph.Drives.Item.Items.Item.CreateUploadSession.CreateUploadSessionPostRequestBody
                    {
                        Item = new Microsoft.Graph.Models.DriveItemUploadableProperties
                        {
                            AdditionalData = new Dictionary<string, object>
                            {
                                { "@microsoft.graph.conflictBehavior", conflictBehavior }
                            }
                        }
                    };

                    // For an upload session, the conflict behavior goes in the body's
                    // AdditionalData instead of a header.
                    var uploadSession = await oneDriveClient.Drives[drive?.Id].Items[storage.SelectedFolderId].ItemWithPath(fileName).CreateUploadSession.PostAsync(body, cancellationToken: default);
                    // Chunk size 5242880 is a multiple of 320 KiB (16 × 327680), as Graph upload
                    // sessions require.
                    var largeFileUploadTask = new LargeFileUploadTask<Microsoft.Graph.Models.DriveItem>(uploadSession, stream, 5242880, oneDriveClient.RequestAdapter);

                    var progress = new Progress<long>(prog =>
                    {
                        // Fraction from 0 to 1. For example, 10485760 of 20971520 bytes gives 0.5.
                        ProgressBarManager.SetProgress(args.UploadProgressKey, (double)prog / file.Length);
                    });

                    // The 3 is the retry limit per slice passed to the SDK. Progress callbacks
                    // report bytes sent so far.
                    var uploadResult = await largeFileUploadTask.UploadAsync(progress, 3, cancellationToken: args.CToken)
                         .CancelAfter(args.CToken);

                    // If the session does not report success, the method returns a plain failure
                    // with no item to link.
                    if (uploadResult.UploadSucceeded)
                    {
                        uploadItem = uploadResult.ItemResponse;
                    }
                    else
                    {
                        return new UploadFailResult();
                    }
                }
                #region Get File Link
                // The upload may have completed after cancellation was requested. In that case the
                // method reports a cancel and no link is created.
                if (args.CToken.IsCancellationRequested)
                {
                    ProgressBarManager.HideProgress(args.UploadProgressKey);
                    return new UploadCanceledResult();
                }

                string result;
                // Public sharing creates an anonymous view link; otherwise the item's own WebUrl
                // is returned.
                if (storage.BurgerShareType == ShareType.Public)
                {
                    var body = new Microsoft.Graph.Drives.Item.Items.Item.CreateLink.CreateLinkPostRequestBody
                    {
                        Type = "view",
                        Scope = "anonymous"
                    };

                    // The anonymous view link is created on the uploaded item's id, and its
                    // Link.WebUrl becomes the result.
                    result = (await oneDriveClient.Drives[drive?.Id].Items[uploadItem.Id].CreateLink.PostAsync(body, cancellationToken: default)).Link.WebUrl;
                }
                else
                {
                    result = uploadItem.WebUrl;
                }
                #endregion
                return new UploadSuccessResult(result);
            }
            catch (OperationCanceledException) when (args.CToken.IsCancellationRequested)
            {
                ProgressBarManager.HideProgress(args.UploadProgressKey);
                return new UploadCanceledResult();
            }
            catch (Exception e)
            {
                ProgressBarManager.HideProgress(args.UploadProgressKey);
                LogManager.WriteExceptionToLog(e);
                return new UploadFailResult();
            }
        }

        /// <summary>
        /// Restricted whenever the license lacks OneDrive storage.
        /// </summary>
        public override bool IsRestricted => !LicenseManager.StorageOneDrive;

        /// <summary>
        /// Signs in if no user is stored, else tries a silent token, and falls back to a forced
        /// interactive login. Login and UserId are overwritten with the signed-in account.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            var storage = (OneDriveStorage)service;
            try
            {
                // An empty UserId means no account is stored yet. The account returned by Login
                // becomes the stored identity right away, and no token check is made.
                if (string.IsNullOrWhiteSpace(storage.UserId))
                {
                    var account = await MsGraphHelper.Login();
                    storage.Login = account.Username;
                    storage.UserId = account.HomeAccountId.Identifier;
                    return true;
                }
                bool hasToken;
                // A token lookup that throws is logged and treated like a missing token, so the
                // method moves on to interactive authorization instead of failing.
                try
                {
                    hasToken = await MsGraphHelper.TryGetToken(storage.UserId);
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog(ex);
                    hasToken = false;
                }
                if (hasToken)
                {
                    return true;
                }
                // The stored fields are replaced with whichever account completes the sign-in.
                var accountForLogin = await MsGraphHelper.Authorize(storage.UserId);
                storage.Login = accountForLogin.Username;
                storage.UserId = accountForLogin.HomeAccountId.Identifier;
                return true;
            }
            catch (Exception e)
            {
                // Any exception from Login or Authorize, for example an aborted sign-in, makes
                // this return false. UploadFile then returns 422 and ListFoldersAndFill does
                // nothing.
                LogManager.WriteExceptionToLog(e);
                return false;
            }
        }

        public override void CancelUploadFile(UploadParameters args)
        {
            // UploadFile watches only args.CToken, so this cancel reaches it only if that token
            // comes from this source.
            args.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// A null SelectedFolderId means the drive root, which then becomes both root and selected
        /// folder. Exceptions are not caught here.
        /// </summary>
        public async Task ListFoldersAndFill(ServiceStorage service)
        {
            if (!await CheckConnection(service))
            {
                return;
            }

            var storage = (OneDriveStorage)service;
            var oneDriveClient = await MsGraphHelper.GetClient(storage.UserId);
            var drive = await oneDriveClient.Me.Drive.GetAsync();

            Microsoft.Graph.Models.DriveItem selectedItem;
            if (storage.SelectedFolderId == null)
            {
                // "root" is Graph's alias for the drive root. Its real id is stored, so later
                // calls use the id instead of the alias.
                selectedItem = await oneDriveClient.Drives[drive?.Id].Items["root"].GetAsync(cancellationToken: default);
                storage.RootFolderId = selectedItem.Id;
                storage.SelectedFolderId = selectedItem.Id;
            }
            else
            {
                selectedItem = await oneDriveClient.Drives[drive?.Id].Items[storage.SelectedFolderId].GetAsync();
                // RootFolderId takes the parent's id, one level above the selection. When Graph
                // gives no parent id, the previous value is kept.
                if (selectedItem.ParentReference.Id != null)
                {
                    storage.RootFolderId = selectedItem.ParentReference.Id;
                }
            }

            // Folders is set to null, not emptied, when the folder has no children.
            if (selectedItem.Folder.ChildCount > 0)
            {
                // Children are requested for SelectedFolderId, which in the root branch has just
                // been set to the root's id.
                var children = await oneDriveClient.Drives[drive?.Id].Items[storage.SelectedFolderId].Children.GetAsync();

                // Items that are not folders are dropped. Each entry keeps its id, name and parent
                // id for navigation.
                var folders = children.Value
                    .Where(x => x.Folder is not null)
                    .Select(x => new OneDriveFile(x.Id, x.Name, x.ParentReference.Id));

                storage.Folders = new System.Collections.ObjectModel.ObservableCollection<OneDriveFile>(folders);
            }
            else
            {
                storage.Folders = null;
            }

            // Turns the Graph parent path into a display path. For example, "/drive/root:/Docs"
            // with name "Work" gives "/Docs/Work/".
            storage.Path = selectedItem.ParentReference.Path == null ? @"/" : selectedItem.ParentReference.Path.Replace("/drive/root:", "") + @"/" + selectedItem.Name + @"/";
        }
    }
}
