/*
 * Hosts a web-based image editor in a WPF window and moves image bytes between the app and the
 * page through WebView2 shared buffers. When navigation completes, the starting image (read from a
 * file path or encoded from a BitmapSource) is copied into a shared buffer and posted to the page
 * with a setMedia message. Each toolbar action posts getMedia and records in _mediaSource what
 * should happen to the result. The page then asks for an empty buffer of a given size
 * (getEmptyBuffer), fills it and reports bufferReady. At that point the buffer is decoded into a
 * bitmap and routed to copy, save, upload, default upload or opening in an external application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using AsyncAwaitBestPractices;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.ViewModels;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using WpfScreenHelper;
using WpfScreenHelper.Enum;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Garsatra.Views.Windows
{
    public partial class WebViewEditor
    {
        /// <summary>
        /// Names the action that consumes the next image the page returns; with None the image is
        /// still decoded but then ignored.
        /// </summary>
        enum MediaRequestFor
        {
            None,
            Copy,
            Save,
            DefaultUpload,
            Upload,
            OpenInExternal
        }

        /// <summary>
        /// Holds the most recent shared buffer, replaced by each setMedia or getEmptyBuffer
        /// exchange; it is closed and disposed on bufferReleased and again on window close.
        /// </summary>
        private CoreWebView2SharedBuffer _buffer;

        /// <summary>
        /// Set by each action right after posting getMedia and read only when bufferReady arrives,
        /// so the last action chosen before the page replies decides where the image goes.
        /// </summary>
        private MediaRequestFor _mediaSource = MediaRequestFor.None;

        /// <summary>
        /// Used only when _filePath is blank; stays null for windows built from a path.
        /// </summary>
        private readonly BitmapSource _image;

        /// <summary>
        /// Sent to the page as the image name in setMedia.
        /// </summary>
        private readonly string _title;

        private readonly string _filePath;

        /// <summary>
        /// InitializeAsync is async void and not awaited, so construction finishes before WebView2
        /// is ready; the fields assigned at the end are read later, in the navigation-completed
        /// handler.
        /// </summary>
        public WebViewEditor(BitmapSource image, string title)
        {
            InitializeComponent();
            InitializeAsync();

            DataContext = new WebViewWindowViewModel(this, new List<ServicesMenu>
            {
                ServicesMenu.Youtube
            });

            // Sizes the window to half the width and height of the screen holding its handle, then
            // centres it on that screen.
            var currentScreen = Screen.FromHandle(new WindowInteropHelper(this).Handle);
            Width = currentScreen.WpfBounds.Width / 2;
            Height = currentScreen.WpfBounds.Height / 2;
            WindowHelper.SetWindowPosition(this, WindowPositions.Center, currentScreen);
            TriggersHelper.IsEditorActive = true;

            _image = image;
            _title = title;
        }
        
        /// <summary>
        /// Same setup as the bitmap constructor, but the image bytes are read from this path when
        /// navigation completes, so the file must still exist then.
        /// </summary>
        public WebViewEditor(string path, string title)
        {
            InitializeComponent();
            InitializeAsync();

            DataContext = new WebViewWindowViewModel(this, new List<ServicesMenu>
            {
                ServicesMenu.Youtube
            });


            var currentScreen = Screen.FromHandle(new WindowInteropHelper(this).Handle);
            Width = currentScreen.WpfBounds.Width / 2;
            Height = currentScreen.WpfBounds.Height / 2;
            WindowHelper.SetWindowPosition(this, WindowPositions.Center, currentScreen);
            TriggersHelper.IsEditorActive = true;

            _title = title;
            _filePath = path;
        }
        /// <summary>
        /// Entry point for uploading to the service and folder currently selected in the view
        /// model; those values are read only when bufferReady arrives, not now.
        /// </summary>
        public void RequestUpload()
        {
            RequestMedia();
            _mediaSource = MediaRequestFor.Upload;
        }

        /// <summary>
        /// Gives WebView2 a fixed user-data folder under LocalApplicationData\Garsatra\WebView, so
        /// browser profile data persists between openings of the editor.
        /// </summary>
        private async void InitializeAsync()
        {
            var localAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garsatra", "WebView");
            var environment = await CoreWebView2Environment.CreateAsync(null, localAppDataPath);
            await WebView.EnsureCoreWebView2Async(environment);
            WebView.Source = new Uri("https://pwa.editor-app.example/");
            // The message handler is attached only after EnsureCoreWebView2Async completes,
            // because CoreWebView2 does not exist before then.
            WebView.CoreWebView2.WebMessageReceived += MessageReceived;
        }
        
        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clears the editor-active flag in every case; the buffer is null when no exchange with
        /// the page ever happened.
        /// </summary>
        private void WebViewEditor_OnClosed(object sender, EventArgs e)
        {
            TriggersHelper.IsEditorActive = false;
            if (_buffer == null) { return; }
            _buffer.Close();
            _buffer.Dispose();
        }

        /// <summary>
        /// Dispatches on the action field of the page's JSON message. Each if compares the same
        /// value, so at most one branch runs per message.
        /// </summary>
        private void MessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            dynamic json = JObject.Parse(args.WebMessageAsJson);

            if (json.action == "bufferReleased")
            {
                _buffer.Close();
                _buffer.Dispose();
            }
            

            if (json.action == "bufferReady")
            {
                string name = json.name;
                // Decodes the current _buffer, which is the one handed to the page for the
                // preceding getEmptyBuffer request.
                var bitmap = GetImageFromStream();

                switch (_mediaSource)
                {
                    case MediaRequestFor.None:
                        break;
                    case MediaRequestFor.Copy:
                        CopyImage(bitmap, name);
                        break;
                    case MediaRequestFor.Save:
                        SaveImage(bitmap, name);
                        break;
                    case MediaRequestFor.Upload:
                        // The view model supplies the target service and folder chosen in the
                        // window.
                        var data = (WebViewWindowViewModel) DataContext;
                        UploadImage(bitmap, name, data.Service, data.FolderId);
                        break;
                    case MediaRequestFor.DefaultUpload:
                        DefaultUploadImage(bitmap, name);
                        break;
                    case MediaRequestFor.OpenInExternal:
                        OpenInExternal(bitmap, name);
                        break;
                }
            }

            if (json.action == "getEmptyBuffer")
            {
                // The page states how many bytes it needs; a ReadWrite buffer of exactly that size
                // is created and posted back so the page can write the edited image into it and
                // then send bufferReady.
                ulong bufferSize = json.bufferSize;
                _buffer = WebView.CoreWebView2.Environment.CreateSharedBuffer(bufferSize);
                WebView.CoreWebView2.PostSharedBufferToScript(_buffer, CoreWebView2SharedBufferAccess.ReadWrite, "{\"action\":\"setEmptyBuffer\", \"type\":\"image\"}");
            }
        }

        private void WebView_OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // A non-blank file path wins over the in-memory bitmap. The buffer is sized to the
            // exact byte count, for example a 204800-byte PNG gets a 204800-byte buffer.
            byte[] image;
            if (!string.IsNullOrWhiteSpace(_filePath))
                image = File.ReadAllBytes(_filePath);
            else
                image = MediaHelper.ImageToByteArray(_image);
            _buffer = WebView.CoreWebView2.Environment.CreateSharedBuffer((ulong) image.Length);

            using (var stream = _buffer.OpenStream())
            using (var writer = new StreamWriter(stream))
            {
                // Raw bytes go through BaseStream; the StreamWriter itself writes no text.
                writer.BaseStream.Write(image, 0, image.Length);
            }
            // The title is concatenated into the JSON as the image name, and ReadWrite access lets
            // the page reuse the buffer.
            WebView.CoreWebView2.PostSharedBufferToScript(_buffer, CoreWebView2SharedBufferAccess.ReadWrite, "{\"action\":\"setMedia\", \"type\":\"image\", \"name\":\"" + _title + "\"}");
        }

        private void ButtonCopy_OnClick(object sender, RoutedEventArgs e)
        {
            RequestMedia();
            _mediaSource = MediaRequestFor.Copy;
        }

        private void ButtonSave_OnClick(object sender, RoutedEventArgs e)
        {
            RequestMedia();
            _mediaSource = MediaRequestFor.Save;
        }

        private void ButtonUpload_OnClick(object sender, RoutedEventArgs e)
        {
            RequestMedia();
            _mediaSource = MediaRequestFor.DefaultUpload;
        }

        private void ButtonSidebar_OnClick(object sender, RoutedEventArgs e)
        {
            // Acts only when the toggle becomes checked. If no service can upload, it opens the
            // Accounts settings page and tells the user to log in.
            var btn = sender as ToggleButton;
            if (btn == null || btn.IsChecked == false) { return; }
            if (UploadManager.IsAnyUploadable()) { return; }
            WindowsManager.ShowSettingsWindow(SettingsMenu.Accounts);
            NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
        }
        
        private void ButtonOpenInExternal_OnClick(object sender, RoutedEventArgs e)
        {
            RequestMedia();
            _mediaSource = MediaRequestFor.OpenInExternal;
        }

        /// <summary>
        /// Only asks the page for its current image. The reply arrives later through
        /// MessageReceived, which uses whatever _mediaSource holds by then.
        /// </summary>
        private void RequestMedia()
        {
            WebView.CoreWebView2.PostWebMessageAsJson("{\"action\":\"getMedia\"}");
        }


        /// <summary>
        /// Copies the whole shared buffer into memory in 512-byte chunks. CacheOption OnLoad makes
        /// EndInit decode immediately, so the bitmap stays usable after the using blocks dispose
        /// both streams.
        /// </summary>
        private BitmapImage GetImageFromStream()
        {
            using (StreamReader reader = new StreamReader(_buffer.OpenStream()))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                byte[] buffer = new byte[512];
                int bytesRead;
                while ((bytesRead = reader.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memoryStream.Write(buffer, 0, bytesRead);
                }
                BitmapImage bitmapImage = new BitmapImage();

                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }

        /// <summary>
        /// Writes the image into LocalApplicationData\&lt;app name&gt;\Temp, creating the folder if
        /// needed, and returns the path ImageToFile gives. Null or empty arguments throw; any
        /// failure while writing is logged and yields null.
        /// </summary>
        private string SaveToTemp(BitmapSource source, string title)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            try
            {
                var temp = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName), "Temp");
                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }

                return MediaHelper.ImageToFile(source, title, temp);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", nameof(SaveLastImage), e);
                return null;
            }
        }

        /// <summary>
        /// Keeps a copy of the latest result under LastScreenshot: the title goes to last.title and
        /// the image is written under the name "last". Null or empty arguments throw; I/O failures
        /// are logged and not rethrown.
        /// </summary>
        private void SaveLastImage(BitmapSource source, string title)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            try
            {
                var temp = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName), "LastScreenshot");
                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }

                var titlePath = Path.Combine(temp, "last.title");
                File.WriteAllText(titlePath, title);
                MediaHelper.ImageToFile(source, "last", temp);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", nameof(SaveLastImage), e);
            }
        }
        
        /// <summary>
        /// Null or empty arguments throw. When the service cannot upload, it is selected in the
        /// account controls, a login notice is shown and the window stays open.
        /// </summary>
        private void UploadImage(BitmapSource source, string title, ServiceStorage service, string folderId = null)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            var uploader = UploadManager.GetUploader(service);
            if (!service.IsAbleToUpload)
            {
                AccountControlStore.SelectedService = service;
                NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
                return;
            }

            // The title is cleaned of invalid characters and trimmed in length before it becomes
            // the file name.
            var filePath = MediaHelper.ImageToFile(source, NameFormatterHelper.CorrectInvalidCharactersAndLength(title));
            UploadParameters uploadParameters;
            // Only GarsatraStorage receives the folder id; other services get plain parameters
            // tied to the service.
            if (service is GarsatraStorage) { uploadParameters = new GarsatraUploadParameters(filePath, folderId); }
            else { uploadParameters = new UploadParameters(filePath, service); }

            // Deletes the temporary file after a successful upload; deletion errors are swallowed.
            Action<UploadSuccessResult> successAction = _ =>
            {
                try
                {
                    File.Delete(filePath);
                }
                catch { }
            };

            // When the close-on-share-or-save setting is on, the editor reopens with the same
            // image; errors are logged.
            Action closeAction = () =>
            {
                try
                {
                    if (Settings.Default.Editor_IsCloseOnShareOrSave)
                    {
                        new OpenWebViewEditorCommand(source, title).Execute();
                    }
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog(e);
                }
            };

            // The upload is started without awaiting it, so the last image is saved and the window
            // closes while the upload is still running.
            UploadManager.Upload(uploader, uploadParameters, successAction, closeAction).SafeFireAndForget();

            SaveLastImage(source, title);

            Close();
        }

        /// <summary>
        /// Puts the image on the clipboard and records it as the last image; the window stays open.
        /// </summary>
        private void CopyImage(BitmapSource source, string title)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            Clipboard.SetImage(source);

            SaveLastImage(source, title);
        }

        private void SaveImage(BitmapSource source, string title)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            try
            {
                // isClose is set only from the CommandFinished handler. The window closes only if
                // that event reports IsSaved before Execute returns and the close-on-share-or-save
                // setting is on.
                var isClose = false;
                var saveCommand = new SaveCommand(source, title, true);
                saveCommand.CommandFinished += (_, args) =>
                {
                    if (((SaveCommandEventArgs) args).IsSaved) isClose = Settings.Default.Editor_IsCloseOnShareOrSave;
                };
                saveCommand.Execute();
                SaveLastImage(source, title);
                if (isClose) Close();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", nameof(SaveImage), e);
            }
        }
        

        /// <summary>
        /// Uploads to the default service. Because &amp;&amp; binds tighter than ||, the upload is
        /// blocked when the service cannot upload, or when the license hides services and this one
        /// is restricted.
        /// </summary>
        private void DefaultUploadImage(BitmapSource source, string title)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            try
            {
                var service = ServiceStorageHelper.GetDefaultService();
                if (!service.IsAbleToUpload || LicenseManager.HideServices && service.IsRestricted)
                {
                    AccountControlStore.SelectedService = service;
                    NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
                    return;
                }
                
                UploadImage(source, title, service);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
            }
        }

        private void OpenInExternal(BitmapSource source, string title)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            try
            {
                var imagePath = SaveToTemp(source, title);
                var applicationInfo = ApplicationInfoHelper.GetDefaultApplicationInfo();
                // PathToExecute is a format string whose {0} receives the temp image path.
                var cmd = string.Format(applicationInfo.PathToExecute, imagePath);

                // First tries a command that is only an .exe path (any case, optionally wrapped in
                // quotes) and starts it without arguments.
                var parseCmdWithoutArgs = new System.Text.RegularExpressions.Regex("^(?<name>.+\\.(?i:exe))$|^\\\"(?<name>.+\\.(?i:exe))\\\"$");
                var match = parseCmdWithoutArgs.Match(cmd);
                if (match.Success)
                {
                    var name = match.Groups["name"].Value;
                    System.Diagnostics.Process.Start(name);
                }
                else
                {
                    // Otherwise splits an .exe path from the text after a space. For example,
                    // "C:\Tools\edit.exe" "C:\Temp\a.png" starts C:\Tools\edit.exe with the quoted
                    // image path as its arguments.
                    var parseCmdWithArgs = new System.Text.RegularExpressions.Regex("^(?<name>.+\\.(?i:exe)) (?<args>.+)$|^\\\"(?<name>.+\\.(?i:exe))\\\" (?<args>.+)$");
                    match = parseCmdWithArgs.Match(cmd);
                    if (match.Success)
                    { 
                        var name = match.Groups["name"].Value;
                        var args = match.Groups["args"].Value;
                        System.Diagnostics.Process.Start(name, args);
                    }
                    else
                    {
                        // Anything else, such as a document path, is handed to the shell to open
                        // with its associated program.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(cmd) { UseShellExecute = true });
                    }
                }

                // The window closes only after a process has started; any exception is logged and
                // leaves the editor open.
                Close();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", nameof(OpenInExternal), e);
            }
        }
    }
}
