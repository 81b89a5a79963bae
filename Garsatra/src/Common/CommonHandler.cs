/*
 * Static handlers for the application's user actions: screenshot follow-ups, opening images in the
 * editor, uploads, files dropped on the drop zone, screen-recording controls, and link types
 * chosen from the after-upload setting. Most handlers read user settings and pass the work to
 * commands or managers, and many catch and log failures and show a notification instead of
 * throwing. The drop-zone path is the most involved. FilesDroppedCommandExecute builds an
 * UploadTask and arranges an upload that waits on the task's FileReadySignal. PrepareFile then
 * zips a folder or several files and sets that signal, or cancels the task's token on error.
 * Temporary zip files are deleted after their upload finishes or when the share window is
 * force-closed.
 */
namespace Garsatra.Common
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using Garsatra.Commands;
    using Garsatra.Editor;
    using Garsatra.Managers;
    using Garsatra.RecordVideo;
    using Garsatra.RecordVideo.Dash;
    using Garsatra.Streaming;

    using Core.Common;
    using Core.Common.CommonContextMenu;
    using Core.Common.Commands;
    using Core.Common.Entities.Settings;
    using Core.Common.Files;
    using Core.Common.Language;
    using Core.Common.Managers;
    using Core.Common.Screenshot;
    using Core.Common.ViewModel.SystemTools;
    using Core.Data.Commands;
    using Core.Data.Helpers;
    using Core.Data.Logger;

    using Service.Core;
    using Service.Core.Managers;
    using Service.Dropbox.Entities;
    using Service.Garsatra.API.Folder;
    using Service.Garsatra.Entities;

    using Core.Common.GoogleAnalytics;

    using FileTitle = Core.Common.Files.FileTitle;

    using Service.Garsatra;
    using ProcessBitmapDecorator = Core.Common.Commands.ProcessBitmapDecorator;
    using Garsatra.Services;
    using Point = System.Windows.Point;
    using Clipboard = System.Windows.Clipboard;
    using Settings = Core.Common.Properties.Settings;
    using UploadManager = Garsatra.Services.UploadManager;

    public static class CommonHandler
    {
        /// <summary>
        /// Only a change of DefaultService refreshes the Explorer context-menu items; changes to
        /// other properties are ignored.
        /// </summary>
        private static void DefaultOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DefaultService")
            {
                NewExplorerContextMenuManager.RefreshApplicationItems();
            }
        }

        /// <summary>
        /// Takes an uploaded item's URL. Depending on settings it shortens the URL, copies it to
        /// the clipboard and opens it in the browser, then always shows the upload-success
        /// notification.
        /// </summary>
        private static async void OnYoutubeVideoResponseReceived(string urlToCopy)
        {
            var isLinkCopied = false;
            if (!string.IsNullOrEmpty(urlToCopy))
            {
                var action = Settings.Default.ActionAfterUpload;
                try
                {
                    // Shortening needs both an after-upload action and the short-links setting.
                    // urlToCopy is reassigned only after the await returns, so if shortening
                    // throws, the original URL is kept.
                    if (action != ActionAfterUpload.Nothing && Settings.Default.IsShortLinks)
                    {
                        var shortLink = await ShortLinkManager.ShortenURL(urlToCopy);
                        urlToCopy = shortLink;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("videosInsertRequest_ResponseReceived", ex, String.Empty);
                }

                if (action != ActionAfterUpload.Nothing)
                {
                    // The clipboard write is run through the main-thread helper, and its result
                    // decides whether the notification mentions the copied link.
                    Core.Data.Commands.MainCommand.ExecuteInMainThread(() => { isLinkCopied = Core.Common.ViewModel.SystemTools.ClipboardHelper.SetText(urlToCopy); });
                }
                // Opening in the browser depends only on its own setting, not on the after-upload
                // action.
                if (Settings.Default.IsOpenInBrowser)
                {
                    try
                    {
                        Process.Start(urlToCopy);
                    }
                    catch (Exception ex)
                    {
                        LogManager.WriteExceptionToLog("videosInsertRequest_ResponseReceived", ex, String.Empty);
                    }
                }
            }
            // The success notification is shown even for a null or empty URL; in that case the
            // copied-link text stays empty.
            string copyNotifyMessage = String.Empty;
            if (isLinkCopied)
            {
                copyNotifyMessage = LanguageManager.Instance.Notify_LinkCopied;
            }
            NotificationManager.ShowUploadResult(LanguageManager.Instance.Notify_FileUploadSuccess, copyNotifyMessage, 3000, urlToCopy);
        }

        private static void AddUploadItem(string filePath, UploadSuccessResult result)
        {
            UploadItemHelper.AddItemToCollection(filePath, result.Url);
        }

        /// <summary>
        /// If the default uploader cannot upload, the account window and a log-in notice are shown
        /// instead of the file dialog. Otherwise one chosen file is passed to UploadManager.Upload,
        /// and cancelling the dialog does nothing.
        /// </summary>
        private static void UploadCommandAction()
        {
            if (!UploadManager.GetDefaultUploader().IsAbleToUpload)
            {
                WindowsManager.ShowAccountWindow();
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
            }
            else
            {
                var ofd = new System.Windows.Forms.OpenFileDialog
                              {
                                  Title =
                                      LanguageManager.Instance
                                          .UploadDialog_Title,
                                  CheckPathExists = true,
                                  Multiselect = false
                              };
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    UploadManager.Upload(ofd.FileName);
                }
            }
        }

        /// <summary>
        /// The DefaultService string must match one of these uploader names exactly; any other
        /// value, including null, throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetContextMenuLabel()
        {
            switch (Garsatra.Properties.Settings.Default.DefaultService)
            {
                case "GarsatraUploader":
                    return LanguageManager.Instance.ExplorerContextMenu_UploadToGarsatra;
                case "SFTPUploader":
                    return LanguageManager.Instance.ExplorerContextMenu_UploadToSFTP;
                case "FTPUploader":
                    return LanguageManager.Instance.ExplorerContextMenu_UploadToFTP;
                case "WebDAVUploader":
                    return LanguageManager.Instance.ExplorerContextMenu_UploadToWebDAV;
                case "AmazonS3Uploader":
                    return LanguageManager.Instance.ExplorerContextMenu_UploadToS3;
                case "DropboxUploader":
                    return LanguageManager.Instance.ExplorerContextMenu_UploadToDropbox;
                default:
                    throw new ArgumentOutOfRangeException(
                        "DefaultService",
                        Garsatra.Properties.Settings.Default.DefaultService + " is not implemented");
            }
        }

        public static void Init()
        {
        }

        /// <summary>
        /// A null argument is ignored; otherwise the picture is written to a file named after the
        /// title, and that file is uploaded.
        /// </summary>
        private static void ImmediateUploadDecoratorExecute(ScreenshotFinishedEventArgs args)
        {
            if (args != null)
            {
                var path = MediaHelper.ImageToFile(args.Picture, args.Title.Name);
                UploadManager.Upload(path);
            }
        }

        private static void OpenFileExecute(string path)
        {
            try
            {
                // With CacheOption.OnLoad the image is fully decoded during EndInit, so the using
                // block can close the stream and the file is not held open while the editor shows
                // it.
                var original = new BitmapImage();
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    original.BeginInit();
                    original.CacheOption = BitmapCacheOption.OnLoad;
                    original.StreamSource = stream;
                    original.EndInit();
                }

                // The editor title is the file name without its extension, stamped with the
                // current UTC time.
                new EditorOpenCommand(
                    original,
                    new FileTitle(Path.GetFileNameWithoutExtension(path), DateTime.UtcNow))
                    .Execute();
            }
            catch (Exception)
            {
                // Any open or decode failure ends here; only a fixed message is logged, not the
                // exception.
                LogManager.WriteMessageToLog("OpenFileExecute", "Can't open the image file");
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailOpen);
            }
        }

        /// <summary>
        /// Reopens the last screenshot in the editor: the image comes from last.png and the title
        /// from the first line of last.title, both in a LastScreenshot folder under local
        /// application data.
        /// </summary>
        private static void ShowEditorExecute()
        {
            try
            {
                var folder = Path.Combine(
                                Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                    AssemblyHelper.GetAppName),
                                "LastScreenshot");
                // Creating the folder does not create the files; if either file is missing,
                // opening it throws, and the catch below logs the error and shows a failure
                // notice.
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                var pathToImage = Path.Combine(folder, "last.png");
                string title;
                using (var sr = new StreamReader(Path.Combine(folder, "last.title")))
                {
                    title = sr.ReadLine();
                }

                // The editor command runs inside the using block, while the stream is still open.
                using (var stream = new FileStream(pathToImage, FileMode.Open))
                {
                    new EditorOpenCommand(
                        new PngBitmapDecoder(
                            stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default)
                            .Frames.First(), new FileTitle(title, DateTime.Now)).Execute();
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("ShowGarsatraCommand", ex, string.Empty);
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailShowGarsatra);
            }
        }

        /// <summary>
        /// Records a success analytics event for the recording, then shows a preview window for the
        /// video at path with the given extension and MIME type.
        /// </summary>
        private static void ShowVideoCommandExecute(string path, string extension, string mime)
        {
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("screencast", "video_recording", "success");

            var preview = new VideoPreview(path, extension,mime);
            preview.Show();
        }

        /// <summary>
        /// Picks the full or lite snipping command from the setting, falling back to the full one
        /// for any other value, passes isFrozen through, and runs it wrapped in
        /// ProcessBitmapDecorator.
        /// </summary>
        private static void CropCommandExecute(bool isFrozen)
        {
            ShotCommand shotCommand;

            switch (Settings.Default.SnippingToolMode)
            {
                case SnippingToolMode.Default:
                    shotCommand = new CroppedShotCommand(isFrozen);
                    break;
                case SnippingToolMode.Lite:
                    shotCommand = new LightCroppedShotCommand(isFrozen);
                    break;
                default:
                    shotCommand = new CroppedShotCommand(isFrozen);
                    break;
            }

            var command = new ProcessBitmapDecorator(shotCommand);
            command.Execute();
        }

        private static void OpenCommandExecute()
        {
            var command = new OpenCommand();
            command.Execute();
        }

        private static void ScreencastCommandExecute()
        {
            StreamingManager.Instance.ShowStreamWindow();
        }

        /// <summary>
        /// Looks the name up in this assembly's resources; ResourceManager.GetObject returns null
        /// for an unknown name.
        /// </summary>
        private static object GetExternalResourceExecute(string name)
        {
            return Properties.Resources.ResourceManager.GetObject(name);
        }

        private static void StreamingManagerStartExecute()
        {
            StreamingManager.Instance.StartActions();
        }

        private static void OpenInEditorExecute()
        {
            try
            {
                string filename;
                // The helper returns the image and puts a file name in its out parameter; a null
                // image means the clipboard had no usable picture, so only a notice is shown.
                var image = ClipboardHelper.GetImage(out filename);
                if (image == null)
                {
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.MenuShowEditorFromClipboardError);
                    return;
                }

                var fileTitle = filename.FormatFileName();
                new EditorOpenCommand(image, fileTitle, Int32Rect.Empty).Execute();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex, String.Empty);
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailShowGarsatra);
            }
        }
        /// <summary>
        /// Uses the same mode choice as CropCommandExecute but returns the command instead of
        /// running it; an unlisted mode falls through to the full cropper.
        /// </summary>
        private static ShotCommand GetCroppedShotCommand(bool isFrozen)
        {
            switch (Settings.Default.SnippingToolMode)
            {
                case SnippingToolMode.Default:
                    return new CroppedShotCommand(isFrozen);
                case SnippingToolMode.Lite:
                    return new LightCroppedShotCommand(isFrozen);
            }

            return new CroppedShotCommand(isFrozen);
        }

        /// <summary>
        /// Deletes the task's output file only when IsTemporary is set, which UploadTask sets only
        /// for zips it created, so a single dropped file uploaded as it is is never deleted here.
        /// Delete errors are logged, not thrown.
        /// </summary>
        private static void DeleteTemporaryFiles(this UploadTask uploadTask)
        {
            try
            {
                if (uploadTask.IsTemporary)
                {
                    System.IO.File.Delete(uploadTask.OutputFilePath);
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "DeleteTemporaryFiles", e);
            }
        }

        /// <summary>
        /// Drop-zone entry point. With the Sort setting, one file is opened and several files only
        /// produce a notice, and nothing is uploaded. Otherwise the default uploader must be able
        /// to upload and pass its connection check before an UploadTask is built.
        /// </summary>
        private static async void FilesDroppedCommandExecute(System.Collections.Generic.List<string> filePaths, Point basePoint)
        {
            if (filePaths.Count <= 0)
            {
                return;
            }

            if (Settings.Default.ActionOnDropzone == ActionOnDropZone.Sort)
            {
                if (filePaths.Count == 1)
                {
                    OpenCommand.OpenFileAction?.Invoke(filePaths.Single());
                }
                else
                {
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Settings_OnDropZone_TooManyFiles);
                }

                return;
            }

            var uploader = UploadManager.GetDefaultUploader();
            if (!uploader.IsAbleToUpload)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
                WindowsManager.ShowAccountWindow();
                return;
            }

            // The connection check comes before the UploadTask is built and before preparation
            // starts, so a failed check leaves no temporary zip behind.
            if (!await uploader.CheckConnection())
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CheckAuthData);
                WindowsManager.ShowAccountWindow();
                return;
            }

            // The constructor picks the output: the dropped file itself for one plain file, or a
            // new zip path for a folder or several items.
            var uploadTask = new UploadTask(filePaths);

            // With this uploader the user chooses a folder first: the folders load, the share
            // window opens on the main thread, and the upload is queued from the window's share
            // events. Other uploaders queue the upload at once.
            if (uploader is GarsatraUploader)
            {
                var command = new LoadFoldersCommand();
                command.CommandFinished += (sender, args) =>
                {
                    // If the finish args are not LoadFoldersEnd, list is null and the window opens
                    // without folders.
                    var list = (args as LoadFoldersEnd)?.Folders;
                    MainCommand.ExecuteInMainThread(() => ShowShareWindow(basePoint, list, uploadTask));
                };
                command.Execute();
            }
            else
            {
                ProcessFileReady(uploadTask, new FileUploadCommand(uploadTask.OutputFilePath));
            }

            // Preparation starts only after the upload has been arranged, and the queued upload
            // waits for FileReadySignal. The signal is a ManualResetEventSlim that stays set, so
            // an upload queued later, for example when the share window is answered after zipping
            // ended, passes the wait at once.
            await PrepareFile(uploadTask);
        }

        /// <summary>
        /// Both share events close the window and queue the upload, with the chosen folder id or
        /// with the special target. A forced close cancels the task and deletes a temporary zip.
        /// </summary>
        private static void ShowShareWindow(Point point, System.Collections.Generic.List<FolderItem> folders, UploadTask uploadTask)
        {
            var shareWindow = new Garsatra.Dropzone.ShareWindow
            {
                FileName = Path.GetFileName(uploadTask.OutputFilePath),
                flist =
                {
                    Folders = folders
                }
            };

            shareWindow.flist.Share += (sender, args) =>
            {
                MainCommand.ExecuteInMainThread(() => shareWindow.Close());
                ProcessFileReady(uploadTask, new FileUploadCommand(uploadTask.OutputFilePath, args.FolderId));
            };

            shareWindow.flist.SpecialShare += (sender, args) =>
            {
                MainCommand.ExecuteInMainThread(() => shareWindow.Close());
                ProcessFileReady(uploadTask, new FileUploadCommand(uploadTask.OutputFilePath, args.Target));
            };

            shareWindow.ForceClose += (sender, args) =>
            {
                MainCommand.ExecuteInMainThread(() =>
                {
                    // Cancelling the token ends any upload still waiting in ProcessFileReady for
                    // this task.
                    uploadTask.Cts.Cancel();
                    DeleteTemporaryFiles(uploadTask);
                });
            };

            shareWindow.Show();
            SetWndLeftTop(shareWindow, point);
            shareWindow.Activate();
        }

        /// <summary>
        /// Waits on a pool thread so the UI stays free. If the task is cancelled, nothing is
        /// uploaded and nothing is cleaned up here.
        /// </summary>
        private static void ProcessFileReady(UploadTask task, FileUploadCommand command)
        {
            ThreadPool.QueueUserWorkItem(obj =>
            {
                bool ready;
                try
                {
                    // Wait throws OperationCanceledException when the token is cancelled before or
                    // during the wait; that is the only way ready stays false.
                    task.FileReadySignal.Wait(task.Token);
                    ready = true;
                }
                catch (OperationCanceledException)
                {
                    ready = false;
                }

                if (ready)
                {
                    // The upload command is created and executed through the main-thread helper.
                    MainCommand.ExecuteInMainThread(() => AsyncUpload(task, command));
                }
            });
        }

        private static void SetWndLeftTop(Garsatra.Dropzone.ShareWindow wnd, Point point)
        {
            try
            {
                var workArea = SystemParameters.WorkArea;
                // The drop point is divided by the DPI scale to get window units; for example, at
                // a scale of 1.5 an X of 1500 becomes 1000.
                var pointX = point.X / DpiHelper.CurrentScale.Width;
                var pointY = point.Y / DpiHelper.CurrentScale.Height;

                // If the window would cross the work area's right edge, it opens to the left of
                // the point; for example, a 400-wide window at X 1000 with the right edge at 1280
                // gets Left 600, since 1400 > 1280.
                wnd.Left = pointX + wnd.Width > workArea.Right ? (pointX - wnd.Width) : pointX;
                // The same rule applies vertically: the window flips above the point when it would
                // pass the work area's bottom edge.
                wnd.Top = pointY + wnd.Height > workArea.Bottom ? (pointY - wnd.Height) : pointY;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "SetWndLeftTop", ex);
            }
        }

        private static async Task PrepareFile(UploadTask uploadTask)
        {
            try
            {
                // default(double?) is null, so the progress bar gets no numeric amount while
                // preparation runs.
                ProgressBarManager.SetProgress(uploadTask.ProgressKey, default(double?));
                // One folder is zipped into OutputFilePath, several paths are zipped together, and
                // one plain file needs no work before the signal is set.
                if (uploadTask.Paths.Count == 1)
                {
                    var path = uploadTask.Paths[0];
                    var attrib = System.IO.File.GetAttributes(path);
                    if (attrib.HasFlag(FileAttributes.Directory))
                    {
                        await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths[0], uploadTask.OutputFilePath));
                    }
                }
                else
                {
                    await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths, uploadTask.OutputFilePath));
                }

                // Setting the signal releases an upload already waiting in ProcessFileReady, and
                // any upload queued later passes straight through.
                uploadTask.FileReadySignal.Set();
            }
            catch (Exception e)
            {
                // On failure the token is cancelled so a waiting upload ends at once instead of
                // waiting for a file that will never be ready.
                uploadTask.Cts.Cancel();
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "PrepareFile", e);
            }
            finally
            {
                // The progress bar for this task's key is hidden after success and failure alike.
                ProgressBarManager.HideProgress(uploadTask.ProgressKey);
            }
        }

        private static void AsyncUpload(UploadTask uploadTask, FileUploadCommand uploadCmd)
        {
            try
            {
                // The cleanup handler is attached before Execute, so a finish raised during
                // Execute is still seen; it deletes a temporary zip once the upload command
                // finishes.
                uploadCmd.CommandFinished += (s, a) => DeleteTemporaryFiles(uploadTask);
                uploadCmd.Execute();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "AsyncUpload", e);
            }
        }

        /// <summary>
        /// Holds the per-drop state shared by the upload path and PrepareFile; the constructor
        /// settles the output path and the temporary flag, which are fixed from then on.
        /// </summary>
        private class UploadTask
        {
            /// <summary>
            /// A new Guid per task keeps each drop's progress bar separate.
            /// </summary>
            public Guid ProgressKey { get; } = Guid.NewGuid();
            /// <summary>
            /// Starts unset; PrepareFile sets it once the output file is ready to upload.
            /// </summary>
            public readonly ManualResetEventSlim FileReadySignal = new ManualResetEventSlim(false);
            public readonly CancellationTokenSource Cts = new CancellationTokenSource();

            public UploadTask(System.Collections.Generic.List<string> paths)
            {
                this.Paths = paths;
                if (paths.Count == 1)
                {
                    var path = paths[0];
                    // GetAttributes throws for a path that does not exist, and that exception
                    // leaves the drop handler before anything is prepared or uploaded.
                    var attrib = System.IO.File.GetAttributes(path);
                    if (attrib.HasFlag(FileAttributes.Directory))
                    {
                        // A single folder gets a fresh zip path and is marked temporary, so the
                        // zip is deleted after the upload or on a forced close.
                        this.OutputFilePath = ZipFileHelper.GetZipPath();
                        this.IsTemporary = true;
                    }
                    else
                    {
                        this.OutputFilePath = path;
                    }
                }
                else
                {
                    this.OutputFilePath = ZipFileHelper.GetZipPath();
                    this.IsTemporary = true;
                }
            }

            public System.Collections.Generic.List<string> Paths { get; }

            public string OutputFilePath { get; }

            public bool IsTemporary { get; } 

            public CancellationToken Token => this.Cts.Token;
        }

        /// <summary>
        /// Follow-up for a finished screenshot: the picture is first copied to the clipboard, then
        /// IndexActionOnScreenshot chooses save (1), upload (2), clipboard notice (3), external
        /// editor (4), or the built-in editor for any other value.
        /// </summary>
        private static async void ProcessBitmapDecoratorExecute(ScreenshotFinishedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // The clipboard copy happens for every action, but only action 3 reports its result.
            var copyToClipboardResult = Core.Common.ViewModel.SystemTools.ClipboardHelper.SetImage(args.Picture);
            switch (Settings.Default.IndexActionOnScreenshot)
            {
                case 1:
                    var mc = new SaveCommand(args.Picture, args.Title, false);
                    mc.Execute();
                    break;
                case 2:
                    var path = args.Picture.ImageToFile(args.Title.Name);
                    // The picture is written to a file before the connection check; if the check
                    // fails, that file is not uploaded, the screenshot opens in the editor and the
                    // account window is shown.
                    if (await UploadManager.GetDefaultUploader().CheckConnection())
                    {
                        UploadManager.Upload(path);
                    }
                    else
                    {
                        new EditorOpenCommand(args.Picture, args.Title, args.AreaAdvising).Execute();
                        NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CheckAuthData);
                        WindowsManager.ShowAccountWindow();
                    }
                    
                    break;
                case 3:
                    // "Failed" is a fixed text, not taken from the language manager.
                    NotificationManager.ShowSimpleText(copyToClipboardResult ? LanguageManager.Instance.Editor_ImageCopiedToClipboard : "Failed");
                    break;
                case 4:
                    RunInExternalEditor(args.Picture, args.Title, args.AreaAdvising);
                    break;
                default:
                    new EditorOpenCommand(args.Picture, args.Title, args.AreaAdvising).Execute();
                    break;
            }

            // Autosave is skipped for action 1, which runs SaveCommand itself; autosave errors are
            // logged and do not affect the chosen action.
            if (Settings.Default.Screenshot_IsAutosaveToOutputFolder &&
                Settings.Default.IndexActionOnScreenshot != 1)
            {
                try
                {
                    var saveResult = AutoSaveFile.SaveFile(
                        args.Picture, args.Title.Name.RemoveInvalidCharacters(), Settings.Default.AutosaveOutputFolderPath);

                    LogManager.WriteMessageToLog("CommonHandler", "ProcessBitmapDecoratorExecute", saveResult ? "Screenshot was saved" : "Screenshot was not saved");
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("CommonHandler", "ProcessBitmapDecoratorExecute", ex, string.Empty);
                }

            }
        }

        /// <summary>
        /// Tries the external editor and opens the built-in editor instead when the command reports
        /// an unsuccessful run or throws. Finish args that are not ExternalRunEventArgs count as
        /// success.
        /// </summary>
        internal static void RunInExternalEditor(BitmapSource source, FileTitle title, Int32Rect area)
        {
            try
            {
                MainCommand command = new RunInExternalEditorCommand(source, title);
                command.CommandFinished += (sender, eventArgs) =>
                {
                    var args = eventArgs as ExternalRunEventArgs;
                    if (args == null || args.IsSuccessfulRun)
                    {
                        return;
                    }

                    new EditorOpenCommand(source, title, area).Execute();
                };
                command.Execute();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                new EditorOpenCommand(source, title, area).Execute();
            }
        }

        /// <summary>
        /// With no recording window, or one that is not open, the streaming window is shown;
        /// otherwise this toggles between pause and record according to IsRecording.
        /// </summary>
        private static void RecordStartPauseExecute()
        {
            if (RecordVideo.RecordVideoWindow == null || !RecordVideo.RecordVideoWindow.Opened)
            {
                ScreencastCommandExecute();
                return;
            }

            if (RecordVideo.RecordVideoWindow.IsRecording)
            {
                RecordVideoDash.Button_ClickPause(null, null);
            }
            else
            {
                RecordVideo.RecordVideoWindow.Button_ClickRecord(null, null);
            }
        }

        /// <summary>
        /// These handlers do nothing when RecordVideoWindow is null.
        /// </summary>
        private static void RecordStopExecute()
        {
            if (RecordVideo.RecordVideoWindow != null && RecordVideo.RecordVideoWindow.IsRecording)
            {
                RecordVideoDash.Button_ClickStop(null, null);
            }
        }

        private static void RecordArrowExecute()
        {
            if (RecordVideo.RecordVideoWindow != null && RecordVideo.RecordVideoWindow.IsRecording)
            {
                RecordVideoDash.Button_ClickArrow(null, null);
            }
        }

        private static void RecordRectangleExecute()
        {
            if (RecordVideo.RecordVideoWindow != null && RecordVideo.RecordVideoWindow.IsRecording)
            {
                RecordVideoDash.Button_ClickRectangle(null, null);
            }
        }

        private static void RecordPenExecute()
        {
            if (RecordVideo.RecordVideoWindow != null && RecordVideo.RecordVideoWindow.IsRecording)
            {
                RecordVideoDash.Button_ClickPen(null, null);
            }
        }

        private static void RecordWebcamExecute()
        {
            if (RecordVideo.RecordVideoWindow == null)
            {
                return;
            }
            RecordVideo.RecordVideoWindow.ButtonWebcam.IsChecked = !RecordVideo.RecordVideoWindow.ButtonWebcam.IsChecked;
            RecordVideo.RecordVideoWindow.Button_ClickWebcam(null, null);
        }

        /// <summary>
        /// Clipboard gives a raw link. Nothing, Open and OpenInCloud give a preview link when the
        /// public-links setting is on and a direct link otherwise. Any other action value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static LinkType GetDropboxLinkType()
        {
            switch (Settings.Default.ActionAfterUpload)
            {
                case ActionAfterUpload.Nothing:
                case ActionAfterUpload.Open:
                case ActionAfterUpload.OpenInCloud:
                    return Service.Dropbox.Properties.Settings.Default.IsPublicLinks ? LinkType.Preview : LinkType.Direct;

                case ActionAfterUpload.Clipboard:
                    return LinkType.Raw;
                default:
                    throw new ArgumentOutOfRangeException("ActionAfterUpload", Settings.Default.ActionAfterUpload, string.Empty);
            }
        }

        /// <summary>
        /// Clipboard gives a direct link, the other three listed actions give an editor link, and
        /// any other value throws ArgumentOutOfRangeException.
        /// </summary>
        internal static GarsatraLinkType GetGarsatraLinkType()
        {
            switch (Settings.Default.ActionAfterUpload)
            {
                case ActionAfterUpload.Nothing:
                case ActionAfterUpload.Open:
                case ActionAfterUpload.OpenInCloud:
                    return GarsatraLinkType.Editor;
                case ActionAfterUpload.Clipboard:
                    return GarsatraLinkType.Direct;
                default:
                    throw new ArgumentOutOfRangeException("ActionAfterUpload", Settings.Default.ActionAfterUpload, string.Empty);
            }
        }
    }
}
