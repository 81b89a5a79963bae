/*
 * Uploads files to pCloud through its HTTP API with Flurl, after making sure the storage has an
 * access token. When no token is stored, CheckConnection opens pCloud's authorization page in the
 * browser and polls _authCode every five seconds for up to two minutes. FinishLogin, called with
 * the redirect data, sets that field and brings the settings window forward. The token is kept
 * encrypted and decrypted for each request's auth parameter. UploadFile sends the file bytes,
 * optionally fetches a public link, and turns errors and cancellations into result objects while
 * keeping the progress bar in step.
 */
using Flurl;
using Flurl.Http;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Garsatra.Services.Storages.pCloud
{
    public sealed class pCloudUploader : Uploader
    {
        /// <summary>
        /// One shared instance, so the pending _authCode is shared by every caller.
        /// </summary>
        public static readonly pCloudUploader Instance = new();

        private const string ClientId = "YOUR_PCLOUD_CLIENT_ID";
        private const string RedirectUri = "privitix://pcloud/auth";
        /// <summary>
        /// Raw redirect string set by FinishLogin and read, then cleared, by the polling loop in
        /// CheckConnection.
        /// </summary>
        private string _authCode;

        /// <summary>
        /// Scheme of the API calls on Host; tests point them at a plain HTTP server on loopback.
        /// </summary>
        internal static string ApiScheme { get; set; } = "https";

        /// <summary>
        /// The connection check runs first and may start the browser login; a missing token gives
        /// 422, an empty path 404.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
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
                ProgressBarManager.SetProgress(args.UploadProgressKey, 0);

                var pCloudService = (pCloudStorage)args.ServiceStorage;
                // The whole file is read into memory and sent as one request body.
                var stream = File.ReadAllBytes(args.FilePath);

                // renameifexists is 0 only when the storage overwrites files, so otherwise a
                // clashing name gets renamed.
                var uploadFileRequest = $"{ApiScheme}://{pCloudService.Host}/uploadfile"
                    .SetQueryParams(new
                    {
                        auth = CryptoHelper.Decrypt(pCloudService.Token, nameof(UploadFile)),
                        folderid = pCloudService.SelectedFolderId,
                        nopartial = 1,
                        name = args.FileName,
                        progresshash = args.UploadProgressKey,
                        renameifexists = pCloudService.IsOverwriteFiles ? 0 : 1
                    }
                    );

                var uploadFileResponse = await uploadFileRequest
                    .PutAsync(new ByteArrayContent(stream), cancellationToken: args.CToken)
                    .ReceiveJson<pCloudUploadFileResponse>();

                #region Get File Link

                // Cancellation is checked only after the upload call returns, so a cancel that
                // arrives after the PUT completes still reports cancelled.
                if (args.CToken.IsCancellationRequested)
                {
                    ProgressBarManager.HideProgress(args.UploadProgressKey);
                    return new UploadCanceledResult();
                }

                // pCloud answers an error (bad token, quota) with HTTP 200 and no uploaded file.
                if (uploadFileResponse.metadata == null || uploadFileResponse.metadata.Count == 0)
                {
                    ProgressBarManager.HideProgress(args.UploadProgressKey);
                    return new UploadFailResult();
                }

                // Stays empty when public links are off.
                var result = string.Empty;
                // Uses the id of the first uploaded file; this second request is not given the
                // cancellation token.
                if (pCloudService.IsPublicLinks)
                {
                    var getPublicLinkRequest = $"{ApiScheme}://{pCloudService.Host}/getfilepublink"
                        .SetQueryParams(new
                        {
                            auth = CryptoHelper.Decrypt(pCloudService.Token, nameof(UploadFile)),
                            fileid = uploadFileResponse.metadata[0].fileid
                        });

                    result = (await getPublicLinkRequest.GetJsonAsync<pCloudShareFileResponse>()).link;
                }
                #endregion

                ProgressBarManager.HideProgress(args.UploadProgressKey);
                return new UploadSuccessResult(result);
            }
            catch (FlurlHttpException e)
            {
                // Flurl wraps a cancelled request's TaskCanceledException, and a timeout's too, so
                // the user's cancel is told apart by the token.
                ProgressBarManager.HideProgress(args.UploadProgressKey);
                if (args.CToken.IsCancellationRequested)
                {
                    return new UploadCanceledResult();
                }

                LogManager.WriteExceptionToLog(e);
                return new UploadFailResult();
            }
            catch (Exception e)
            {
                ProgressBarManager.HideProgress(args.UploadProgressKey);
                LogManager.WriteExceptionToLog(e);
                return new UploadFailResult();
            }
        }

        public override bool IsRestricted => !LicenseManager.StoragepCloud;

        /// <summary>
        /// Returns true at once whenever a token is stored, without asking the server whether it
        /// still works.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                var pCloudService = (pCloudStorage)service;

                if (pCloudService.Token == null)
                {
                    // response_type=token asks for the token itself to come back in the redirect,
                    // which reaches this class through FinishLogin.
                    Process.Start(new ProcessStartInfo(
                        $"https://my.pcloud.com/oauth2/authorize"
                        + $"?client_id={ClientId}"
                        + "&response_type=token"
                        + $"&redirect_uri={RedirectUri}"
                    ) { UseShellExecute = true });

                    using var tokenSource = new CancellationTokenSource();
                    tokenSource.CancelAfter(TimeSpan.FromMinutes(2));

                    try
                    {
                        // Each pass checks whether FinishLogin has delivered the redirect data,
                        // then waits five seconds.
                        while (!tokenSource.Token.IsCancellationRequested)
                        {
                            if (!string.IsNullOrWhiteSpace(_authCode))
                            {
                                var d = ParseString(_authCode);

                                if (d.TryGetValue("access_token", out var accessToken))
                                {
                                    pCloudService.Token = CryptoHelper.Encrypt(accessToken, nameof(CheckConnection));
                                }

                                // A host is taken only when IspCloudHost accepts it; otherwise the
                                // storage keeps its previous Host.
                                if (d.TryGetValue("hostname", out var hostName) && IspCloudHost(hostName))
                                {
                                    pCloudService.Host = hostName;
                                }

                                // Cleared before the user-info request, so the same redirect data
                                // is not processed twice.
                                _authCode = null;

                                // Receive full user info
                                var userInfo = await $"{ApiScheme}://{pCloudService.Host}/userinfo"
                                    .SetQueryParams(new { auth = CryptoHelper.Decrypt(pCloudService.Token, nameof(CheckConnection)) })
                                    .GetJsonAsync<pCloudUserRequestResponse>(cancellationToken: tokenSource.Token);

                                pCloudService.Login = userInfo.email;

                                return true;
                            }
                            // When the two minutes run out, the delay throws
                            // OperationCanceledException, which ends the login with false.
                            await Task.Delay(TimeSpan.FromSeconds(5), tokenSource.Token);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        _authCode = null;
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
                return false;
            }
        }

        public override void CancelUploadFile(UploadParameters args)
        {
            args.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// Lists the selected folder without files; Path becomes that folder's name and
        /// RootFolderId its parent's id.
        /// </summary>
        public async Task ListFoldersAndFill(ServiceStorage service)
        {
            if (!await CheckConnection(service))
            {
                return;
            }

            try
            {
                var pCloudService = (pCloudStorage)service;

                var listFolderRequest = $"{ApiScheme}://{pCloudService.Host}/listfolder"
                    .SetQueryParams(new
                    {
                        auth = CryptoHelper.Decrypt(pCloudService.Token, nameof(ListFoldersAndFill)),
                        folderid = pCloudService.SelectedFolderId,
                        nofiles = 1
                    });

                var folderInfo = await listFolderRequest.GetJsonAsync<pCloudListFolderResponse>();

                pCloudService.Path = folderInfo.metadata.name;
                pCloudService.RootFolderId = folderInfo.metadata.parentfolderid;

                // Reuses an existing folder list after clearing it and creates one only when it is
                // null.
                pCloudService.Folders?.Clear();
                pCloudService.Folders ??= new();

                if (folderInfo.metadata.contents != null)
                {
                    foreach (var pCloudFolder in folderInfo.metadata.contents)
                    {
                        pCloudService.Folders.Add(pCloudFolder);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
            }
        }

        /// <summary>
        /// Stores the redirect data for the polling loop in CheckConnection; any exception is
        /// logged rather than thrown.
        /// </summary>
        public void FinishLogin(string code)
        {
            try
            {
                _authCode = code;
                WindowsManager.ActivateSettingsWindow();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
            }
        }

        /// <summary>
        /// For example, api.pcloud.com is accepted, while pcloud.com itself is rejected because the
        /// suffix needs a leading dot.
        /// </summary>
        private static bool IspCloudHost(string hostName)
        {
            return Uri.CheckHostName(hostName) == UriHostNameType.Dns
                && hostName.EndsWith(".pcloud.com", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// For "auth#access_token=abc&amp;hostname=api.pcloud.com&amp;x" the five-character prefix
        /// is dropped, giving access_token=abc and hostname=api.pcloud.com, while "x" is skipped. A
        /// pair whose value holds another '=' splits into three parts and is dropped, a repeated
        /// key keeps its last value, and values are not URL-decoded.
        /// </summary>
        private Dictionary<string, string> ParseString(string authString)
        {
            var keyValuePairs = new Dictionary<string, string>();

            if (authString.StartsWith("auth#"))
            {
                authString = authString.Substring(5);
            }

            var pairs = authString.Split('&');

            foreach (var pair in pairs)
            {
                var keyValue = pair.Split('=');

                if (keyValue.Length == 2)
                {
                    keyValuePairs[keyValue[0]] = keyValue[1];
                }
            }

            return keyValuePairs;
        }
    }
}
