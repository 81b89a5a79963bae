using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Newtonsoft.Json;

namespace Garsatra.Services.Storages.DropBox
{
    /// <summary>
    /// Uploads to Dropbox over its HTTP API v2. Sign-in opens the browser; the code comes back
    /// through the privitix link to FinishLogin, which trades it for the tokens CheckConnection
    /// waits for.
    /// </summary>
    public sealed class DropBoxUploader : Uploader
    {
        public static readonly DropBoxUploader Instance = new();

        private const string ClientId = "YOUR_DROPBOX_CLIENT_ID";
        private const string ClientSecret = "YOUR_DROPBOX_CLIENT_SECRET";
        private const string RedirectUri = "privitix://dropbox/auth";

        /// <summary>
        /// The header carrying the upload's arguments takes ASCII only.
        /// </summary>
        private static readonly JsonSerializerSettings HeaderJson = new() { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii };

        /// <summary>
        /// Tokens traded by FinishLogin, taken by the waiting CheckConnection.
        /// </summary>
        private TokenAnswer _signIn;

        /// <summary>
        /// Address of the API calls and of the token exchange.
        /// </summary>
        internal static string ApiAddress { get; set; } = "https://api.dropboxapi.com";

        /// <summary>
        /// Address of the uploads.
        /// </summary>
        internal static string ContentAddress { get; set; } = "https://content.dropboxapi.com";

        public override bool IsRestricted => !LicenseManager.StorageDropBox;

        /// <summary>
        /// The file goes to Path; without overwrite a name clash makes Dropbox pick a free name. The
        /// link is a shared link with public links on, else the file's page in the owner's Dropbox.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
            if (string.IsNullOrWhiteSpace(args.FilePath))
            {
                return new UploadFailResult(404, "File path is empty");
            }

            try
            {
                var storage = (DropBoxStorage)args.ServiceStorage;
                var token = CryptoHelper.Decrypt(storage.Token, nameof(UploadFile));
                var argument = JsonConvert.SerializeObject(new
                {
                    path = UploaderHelper.FormatPath(storage.Path, UploaderHelper.PrepareFileName(args.FileName)),
                    mode = storage.IsOverwriteFiles ? "overwrite" : "add",
                    autorename = !storage.IsOverwriteFiles
                }, HeaderJson);

                FileAnswer file;
                using (var stream = new FileStream(args.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var content = new StreamContent(stream) { Headers = { ContentType = new MediaTypeHeaderValue("application/octet-stream") } };
                    file = await $"{ContentAddress}/2/files/upload"
                        .WithOAuthBearerToken(token)
                        .WithHeader("Dropbox-API-Arg", argument)
                        .PostAsync(content, cancellationToken: args.CToken)
                        .ReceiveJson<FileAnswer>();
                }

                if (!storage.IsPublicLinks)
                {
                    return new UploadSuccessResult(GetPreviewLink(file.path_display));
                }

                var link = await $"{ApiAddress}/2/sharing/create_shared_link_with_settings"
                    .WithOAuthBearerToken(token)
                    .PostJsonAsync(new { path = file.path_display }, cancellationToken: args.CToken)
                    .ReceiveJson<LinkAnswer>();

                return new UploadSuccessResult(link.url);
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
        /// Without a token this opens the browser and waits up to two minutes for the sign-in; with
        /// a refresh token it renews the short-lived access token.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            var storage = (DropBoxStorage)service;
            try
            {
                if (storage.Token == null)
                {
                    _signIn = null;
                    Process.Start(new ProcessStartInfo("https://www.dropbox.com/oauth2/authorize"
                        .SetQueryParams(new { client_id = ClientId, response_type = "code", token_access_type = "offline", redirect_uri = RedirectUri })
                        .ToString()) { UseShellExecute = true });

                    using (var tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(2)))
                    {
                        while (_signIn == null)
                        {
                            await Task.Delay(TimeSpan.FromSeconds(1), tokenSource.Token);
                        }
                    }

                    StoreTokens(storage, _signIn);
                    _signIn = null;

                    var account = await $"{ApiAddress}/2/users/get_current_account"
                        .WithOAuthBearerToken(CryptoHelper.Decrypt(storage.Token, nameof(CheckConnection)))
                        .PostAsync()
                        .ReceiveJson<AccountAnswer>();
                    storage.Login = account.email;
                }
                else if (storage.RefreshToken != null)
                {
                    StoreTokens(storage, await RequestTokens(new
                    {
                        grant_type = "refresh_token",
                        refresh_token = CryptoHelper.Decrypt(storage.RefreshToken, nameof(CheckConnection)),
                        client_id = ClientId,
                        client_secret = ClientSecret
                    }));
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
        /// Called with the redirect's "auth?code=XYZ".
        /// </summary>
        public async Task FinishLogin(string url)
        {
            try
            {
                _signIn = await RequestTokens(new
                {
                    grant_type = "authorization_code",
                    code = url.Replace("auth?code=", ""),
                    client_id = ClientId,
                    client_secret = ClientSecret,
                    redirect_uri = RedirectUri
                });

                WindowsManager.ActivateSettingsWindow();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
            }
        }

        /// <summary>
        /// The file's page in the owner's Dropbox: "/Shots/a b.png" gives
        /// "https://www.dropbox.com/home/Shots?preview=a+b.png".
        /// </summary>
        internal static string GetPreviewLink(string path)
        {
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

            return "https://www.dropbox.com/home"
                .AppendPathSegments(segments.Take(segments.Length - 1))
                .SetQueryParam("preview", segments.Last())
                .ToString();
        }

        private static Task<TokenAnswer> RequestTokens(object form)
        {
            return $"{ApiAddress}/oauth2/token".PostUrlEncodedAsync(form).ReceiveJson<TokenAnswer>();
        }

        /// <summary>
        /// A refresh answer has no refresh token, so the stored one stays.
        /// </summary>
        private static void StoreTokens(DropBoxStorage storage, TokenAnswer answer)
        {
            storage.Token = CryptoHelper.Encrypt(answer.access_token, nameof(StoreTokens));
            if (answer.refresh_token != null)
            {
                storage.RefreshToken = CryptoHelper.Encrypt(answer.refresh_token, nameof(StoreTokens));
            }
        }

        private sealed class TokenAnswer
        {
            public string access_token { get; set; }
            public string refresh_token { get; set; }
        }

        private sealed class AccountAnswer
        {
            public string email { get; set; }
        }

        private sealed class FileAnswer
        {
            public string path_display { get; set; }
        }

        private sealed class LinkAnswer
        {
            public string url { get; set; }
        }
    }
}
