using System;
using System.IO;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Services.Storages.YouTube
{
    /// <summary>
    /// Uploads videos to the signed-in YouTube channel, titled with the file name and described
    /// with the storage's description, tags and privacy.
    /// </summary>
    public sealed class YouTubeUploader : Uploader
    {
        public static readonly YouTubeUploader Instance = new();

        public override bool IsRestricted => !LicenseManager.StorageYouTube;

        public override async Task<UploadResult> UploadFile(UploadParameters args)
        {
            if (string.IsNullOrWhiteSpace(args.FilePath))
            {
                return new UploadFailResult(404, "File path is empty");
            }

            try
            {
                var storage = (YouTubeStorage)args.ServiceStorage;
                var service = new YouTubeService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = GoogleCredential.FromAccessToken(storage.Token.AccessToken),
                    ApplicationName = GoogleAuthHelper.ApplicationName
                });

                using (var stream = new FileStream(args.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var totalBytes = stream.Length;
                    var request = service.Videos.Insert(CreateVideo(storage, Path.GetFileNameWithoutExtension(args.FileName)),
                        "snippet,status", stream, "video/*");
                    request.ProgressChanged += progress =>
                        ProgressBarManager.SetProgress(args.UploadProgressKey, (double)progress.BytesSent / totalBytes);

                    var result = await request.UploadAsync(args.CToken);

                    if (args.CToken.IsCancellationRequested)
                    {
                        return new UploadCanceledResult();
                    }

                    if (result.Status != UploadStatus.Completed)
                    {
                        LogManager.WriteExceptionToLog(result.Exception);
                        return new UploadFailResult();
                    }

                    return new UploadSuccessResult(GetVideoLink(request.ResponseBody.Id));
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
                return new UploadFailResult();
            }
        }

        public override void CancelUploadFile(UploadParameters args)
        {
            args.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// Without a token this runs the browser sign-in and fills Login; a stale token is renewed.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            var storage = (YouTubeStorage)service;
            try
            {
                if (storage.Token == null)
                {
                    (storage.Token, storage.Login) = await GoogleAuthHelper.SignIn(YouTubeService.Scope.YoutubeUpload);
                }
                else if (storage.Token.IsStale)
                {
                    var token = await GoogleAuthHelper.Refresh(storage.Token, YouTubeService.Scope.YoutubeUpload);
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
        /// Uses the preview copies, which hold the saved values unless changed for this upload.
        /// Tags are split at spaces, commas and semicolons; privacy 0 is public, 1 unlisted, any
        /// other private.
        /// </summary>
        internal static Video CreateVideo(YouTubeStorage storage, string title)
        {
            return new Video
            {
                Snippet = new VideoSnippet
                {
                    Title = title,
                    Description = storage.DescriptionPreview,
                    Tags = (storage.TagsPreview ?? "").Split(new[] { " ", ";", "," }, StringSplitOptions.RemoveEmptyEntries)
                },
                Status = new VideoStatus
                {
                    PrivacyStatus = storage.PrivacyPreview == 0 ? "public" : storage.PrivacyPreview == 1 ? "unlisted" : "private"
                }
            };
        }

        internal static string GetVideoLink(string videoId)
        {
            return "https://www.youtube.com/watch?v=" + videoId;
        }
    }
}
