/*
 * Uploads images and files to the service's server and holds the account state the UI binds to.
 * SendImage reads the image size, builds a preview and sends everything through
 * ImageUploadRequest. SendFile streams a file from disk through MultipartUploadFacade, using the
 * decrypted stored token. On success, each one hands the caller a Drive File object whose
 * WebViewLink points at the uploaded item. On failure, each throws GarsatraUploadException
 * carrying the server's error code. Both do the upload on the calling thread before returning.
 * Logout records an analytics event and clears the account state held in SettingsManager.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Garsatra.Services.ServiceEntities;
using Garsatra.Transport.MultipartUpload;
using Core.Common.Files;
using Core.Common.GoogleAnalytics;
using Core.Common.Managers;
using Core.Common.Services;
using Core.Common.Transport;
using Core.Data.Helpers;
using GalaSoft.MvvmLight;
using Garsatra.Properties;
using Garsatra.Settings;
using Garsatra.Transport.StandardRequests;

namespace Garsatra.Services.Garsatra
{
    public class GarsatraService : ViewModelBase, IService
    {
        /// <summary>
        /// This value is passed to MediaHelper.GetPreview as the preview size limit.
        /// </summary>
        private const int PreviewBitmapMaxSide = 200;
        /// <summary>
        /// A preview longer than this many bytes is dropped instead of being sent.
        /// </summary>
        private const int SendImagePreviewMaxLength = 1200000;
        private const string SendRequestAnswerFileidParameterName = "file_id";
        private const string SendImageMimeToSendBeggining = "image/";
        private const string UriAddress = "https://snapshare.example";

        private const string GoogleAnalyticsCategory = "preferences_account";
        private const string GoogleAnalyticsLabel = "logout";

        /// <summary>
        /// AltDirectorySeparatorChar is '/' on Windows, which gives "/file/". A link then reads
        /// UriAddress + "/file/" + id.
        /// </summary>
        private static readonly string SendedFilesDirectoryName = "" + Path.AltDirectorySeparatorChar + "file" + Path.AltDirectorySeparatorChar;
        /// <summary>
        /// This is evaluated once, when the type is initialized.
        /// </summary>
        private static readonly string GoogleAnalyticsAction = ApplicationManager.Instance.AppName;

        public string CurrentFolderLocation { get; set; }

        public void Logout()
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics(GoogleAnalyticsCategory, GoogleAnalyticsAction, GoogleAnalyticsLabel);
            // These calls clear the service object held by SettingsManager, which need not be this
            // instance.
            SettingsManager.Instance.GarsatraService.IsLoggedIn = false;
            SettingsManager.Instance.GarsatraService.Token = string.Empty;
            SettingsManager.Instance.GarsatraService.UserName = string.Empty;
            // Logging out also turns off public upload in the native editor.
            global::Garsatra.Native.Editor.SetAllowGarsatraPublicUpload(false);
        }

        public Task SendImage(CommonServiceSendImageArgs parArgs)
        {
            var uploadRequest = new ImageUploadRequest();
            // Progress from the request goes straight to the caller's handler.
            uploadRequest.UploadedPercent += parArgs.UploadProgressHandler;

            // The title is built from parArgs.Title, then the separator from resources, then the
            // extension.
            string title = parArgs.Title.ToPureNameWithoutDate() + Resources.FileNameAndExtentionSeparator + parArgs.Extension;
            string folderId = parArgs.FolderId;
            // For example, FormatToSend "png" gives "image/png".
            string mime = SendImageMimeToSendBeggining + parArgs.FormatToSend;

            int width, height;
            // Width and height come from decoding the buffer as a Bitmap. The Bitmap constructor
            // throws if GDI+ cannot read the data as an image.
            using (var stream = new MemoryStream(parArgs.Buffer))
            using (var bitmap = new Bitmap(stream))
            {
                width = bitmap.Width;
                height = bitmap.Height;
            }

            var preview = MediaHelper.GetPreview(parArgs.Buffer, PreviewBitmapMaxSide);
            // An oversized preview is sent as null rather than failing the upload.
            if (preview.Length > SendImagePreviewMaxLength)
            {
                preview = null;
            }
            bool isPublicUpload=parArgs.IsPublicUpload;
            ServerStandardAnswer serverAnswer = uploadRequest.Send(new ImageUploadRequestParams
            {
                Title = title,
                FolderID = folderId,
                Mime = mime,
                ExtensionWithoutDot = parArgs.Extension,
                Width = width,
                Height = height,
                Buffer = parArgs.Buffer,
                PreviewBuffer = preview,
                IsPublicUpload = isPublicUpload
            });

            if (!serverAnswer.IsSucceded)
            {
                throw new GarsatraUploadException(serverAnswer.ErrorCode);
            }

            string imageId = serverAnswer.GetItem<string>(SendRequestAnswerFileidParameterName);

            // Only WebViewLink is set on the Drive File object handed to the callback.
            var file = new Google.Apis.Drive.v3.Data.File
            {
                WebViewLink = UriAddress + string.Format("{0}{1}", SendedFilesDirectoryName, imageId)
            };
            parArgs.ResponseReceivedHandler.Invoke(file);

            // The upload has already finished at this point. The returned task only signals
            // completion, because failures were thrown earlier.
            return Task.Factory.StartNew(() => { });
        }

        public Task SendFile(CommonServiceSendFileArgs parArgs)
        {
            var uploadRequest = new MultipartUploadFacade();

            var uploadParamers=new UploadParameters
            {
                folderId = parArgs.FolderId,
                mime = Core.Common.Transport.Mimes.GetMimeType(Path.GetExtension(parArgs.FilePath)),
                title = parArgs.FileName,
                token = CryptoHelper.Decrypt(SettingsManager.Instance.GarsatraService.Token)
            };
            var fileInfo = new FileInfo(parArgs.FilePath);
            uploadParamers.bytesCount = fileInfo.Length;

            // The caller's handler is kept in a field for RequestOnUploadPercent to forward to. On
            // one instance, progress goes to the handler of the latest SendFile call.
            _uploadRequestHandler = parArgs.UploadProgressHandler;
            uploadRequest.UploadPercent += RequestOnUploadPercent;

            ServerStandardAnswer answer;
            // FileShare.ReadWrite lets the file be read even while another process has it open for
            // writing.
            using (var stream = new FileStream(parArgs.FilePath,FileMode.Open,FileAccess.Read,FileShare.ReadWrite))
            {
                // The stream must stay open for the whole Upload call, so the call runs inside the
                // using block.
                uploadParamers.dataStream = stream;
                answer = uploadRequest.Upload(uploadParamers);
            }

            if (answer.IsSucceded)
            {
                string fileId = answer.GetItem<string>(SendRequestAnswerFileidParameterName);
                var viewLink = UriAddress + string.Format("{0}{1}", SendedFilesDirectoryName, fileId);
                parArgs.ResponseReceivedHandler.Invoke(
                    new Google.Apis.Drive.v3.Data.File
                    {
                        WebViewLink=viewLink
                    });
            }
            else
            {
                throw new GarsatraUploadException(answer.ErrorCode);
            }
            return Task.Factory.StartNew(() => { });
        }

        private void RequestOnUploadPercent(double parPercent)
        {
            _uploadRequestHandler.Invoke(parPercent);
        }

        public ServiceType ServiceType { get; } = ServiceType.Garsatra;

        public string UserName
        {
            get {  return _userName; }
            set
            {
                if (value == _userName) return;
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }
        public string PhotoUrl
        {
            get {  return _photoUrl; }
            set
            {
                if (value == _photoUrl) return;
                _photoUrl = value;
                RaisePropertyChanged(() => PhotoUrl);
            }
        }

        public bool IsLoggedIn
        {
            get {  return _isLoggedIn; }
            set
            {
                if (value == _isLoggedIn) return;
                _isLoggedIn = value;
                RaisePropertyChanged(() => IsLoggedIn);
            }
        }

        public string Token
        {
            get {  return _token; }
            set
            {
                if (value == _token) return;
                _token = value;
                RaisePropertyChanged(() => Token);
            }
        }

        public string CurrentFolderId
        {
            get { return _currentFolderId; }
            set
            {
                if (value == _currentFolderId) 
                    return;
                _currentFolderId = value;
                RaisePropertyChanged(()=>CurrentFolderId);
            }
        }

        private string _currentFolderId;
        private bool _isLoggedIn;
        private string _token;
        private Action<double> _uploadRequestHandler;
        private string _userName;
       
        #region Photo

        private string _photoUrl;
        #endregion

    }

    /// <summary>
    /// Carries the server's error code from a failed upload, with the default exception message.
    /// </summary>
    public class GarsatraUploadException : Exception
    {
        public GarsatraUploadException(int errorCode)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
