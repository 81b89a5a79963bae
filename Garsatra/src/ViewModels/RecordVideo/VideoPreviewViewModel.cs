/*
 * Backs the preview window shown after a video is recorded, from which the user can re-record,
 * save the video to a chosen file, or upload it to the default service or one picked from a menu.
 * The constructor wires the commands, takes the output format from settings, may autosave a copy,
 * and subscribes to settings changes so the upload service list is reloaded. Saving and uploading
 * both move or convert the file at VideoPath and then point VideoPath at the new file, so the
 * later callbacks work on the renamed file. When a save or upload fails, ActionOnFail shows the
 * preview again; ActionOnSuccess, handed to the upload, deletes the local file.
 */
using AsyncAwaitBestPractices;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Models.UserControls.BurgerUploadMenu;
using Garsatra.Properties;
using Garsatra.Services.Files;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.ViewModels.UserControls.BurgerUploadMenu;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.ViewModels.RecordVideo
{
    /// <summary>
    ///     ViewModel for the video preview window.
    /// </summary>
    class VideoPreviewViewModel : BurgerUploadMenuBaseViewModel
    {
        #region Private members

        /// <summary>
        /// Raw backing value; the FileName getter sanitizes it or replaces it with the default name
        /// on every read.
        /// </summary>
        private string _fileName;

        private string _videoPath;

        private string _fileExtension;

        #endregion

        #region Constructor

        /// <summary>
        ///     Class constructor.
        /// </summary>
        /// <param name="wnd">Video preview window</param>
        /// <param name="videoPath">Path to the video to display</param>
        public VideoPreviewViewModel(Window wnd, string videoPath)
        {
            SetCommands(wnd);
            // Going through the FileExtension setter also writes the choice back to settings and
            // saves them.
            FileExtension = Settings.Default.Record_MP4 ? ".mp4" : ".gif";
            // The name part of the recording, e.g. "clip" for a path ending in "clip.mp4".
            FileName = Path.GetFileNameWithoutExtension(videoPath);
            VideoPath = videoPath;

            Services = LoadServices();

            // Autosave runs only when the autosave choice covers videos. The notice appears only
            // if SaveFile returns true and success notifications are not hidden, and clicking it
            // opens the autosave folder in Explorer.
            if ((Settings.Default.AutosaveState == AutosaveChoice.Videos || Settings.Default.AutosaveState == AutosaveChoice.All)
                && AutoSaveFile.SaveFile(videoPath, new FileInfo(videoPath).Name, Settings.Default.AutosaveOutputFolderPath)
                && !Settings.Default.IsHideSuccessNotifications)
                NotificationManager.ShowSimpleText(Strings.Settings_FileSaved, null, 3000, () =>
                    Process.Start("explorer.exe", Settings.Default.AutosaveOutputFolderPath));

            // Keeps Services in step with the service collection setting; see UpdateSettings.
            Settings.Default.PropertyChanged += UpdateSettings;
        }

        #endregion

        public string FileExtension
        {
            get => _fileExtension;
            set
            {
                _fileExtension = value;
                OnPropertyChanged(nameof(FileExtension));

                // Any value other than ".mp4" stores false, so the format reads as GIF at the next
                // start.
                Settings.Default.Record_MP4 = FileExtension == ".mp4";
                Settings.Default.Save();
            }
        }

        public string FileName
        {
            get
            {
                // Reading rewrites the field: a non-empty name goes through the helper with a
                // limit of 30, and a null or empty one becomes the localized default name.
                if (!string.IsNullOrEmpty(_fileName))
                {
                    _fileName = NameFormatterHelper.CorrectInvalidCharactersAndLength(_fileName, 30);
                }
                else
                {
                    _fileName = Strings.RecordVideoPreviewFilename;
                }
                return _fileName;
            }
            set
            {
                // Stored as given; correction happens only when the value is read.
                _fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public string VideoPath
        {
            get => _videoPath;
            set
            {
                _videoPath = value;
                OnPropertyChanged(nameof(VideoPath));
            }
        }

        /// <summary>
        ///     Function to set commands to the view model.
        /// </summary>
        /// <param name="wnd">Current window</param>
        void SetCommands(Window wnd)
        {
            // Re-record; the parameter is expected to be the current video path, and anything else
            // is ignored.
            RecordCommand = new DelegateCommand
            {
                CommandActionWithParameter = async parameter =>
                {
                    if (!(parameter is string path)) return;

                    // When autosave does not cover videos and the user has not ticked the opt-out
                    // checkbox, an alert offers to save first. Button index 0 (the accept button,
                    // labeled Save) runs SaveVideoCommand before the file is deleted.
                    if (Settings.Default.AutosaveState != AutosaveChoice.Videos && Settings.Default.AutosaveState != AutosaveChoice.All
                        && !Settings.Default.VideoPreview_DontShowRerecordAlert
                        && AlertManager.CreateAlert(Strings.RecordVideoPreview_AlertTitle, Strings.RecordVideoPreview_AlertText, Strings.RecordVideoPreview_AlertText1)
                            .WithCheckbox(Settings.Default, nameof(Settings.Default.VideoPreview_DontShowRerecordAlert)).WithAcceptButton(Strings.Button_Save).ShowDialog()
                            .ClickedButton == 0)
                        await SaveVideoCommand.ExecuteAsync(wnd);

                    // Removes the previous recording; errors are swallowed so recording still
                    // starts. If the save above moved the file, it no longer exists here and
                    // nothing is deleted.
                    try
                    {
                        if (File.Exists(path))
                            File.Delete(path);
                    }
                    catch { }
                    // Shows the recording window with an empty rectangle.
                    Garsatra.Services.RecordVideo.RecordVideo.GetInstance().ShowWindow(new Rect(0, 0, 0, 0));
                }
            };
            SaveVideoCommand = new AsyncCommand<Window>(SaveVideo);
            UploadVideoCommand = new AsyncCommand<Window>(UploadVideoDefault);
            ShowPanelCommand = new DelegateCommand
            {
                CommandActionWithParameter = parameter =>
                {
                    // Acts only when the upload popup opens and no service can upload; the user is
                    // sent to the Accounts settings with a log-in notice.
                    if (!(parameter is bool uploadPopupShowing)) return;

                    if (!uploadPopupShowing) return;

                    if (UploadManager.IsAnyUploadable()) return;

                    WindowsManager.ShowSettingsWindow(SettingsMenu.Accounts);
                    NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn, null, 3000);
                }
            };
            UploadToServiceCommand = new DelegateCommand
            {
                CommandActionWithParameter = parameter =>
                {
                    // GarsatraItem is checked after MenuItem, so it is treated as a kind of
                    // MenuItem here.
                    if (!(parameter is MenuItem menuItem)) return;
                    // The window closes before the upload starts; a failed upload reopens the
                    // preview through ActionOnFail.
                    wnd?.Close();
                    // Garsatra items also pass their folder id. Other menu items pass none.
                    if (parameter is GarsatraItem garsatraItem)
                        UploadVideoToService(garsatraItem.ServiceStorage, garsatraItem.FolderId).SafeFireAndForget();
                    else
                        UploadVideoToService(menuItem.ServiceStorage).SafeFireAndForget();
                }
            };
        }

        #region Commands

        public ICommand RecordCommand { get; set; }

        public IAsyncCommand<Window> SaveVideoCommand { get; set; }

        public IAsyncCommand<Window> UploadVideoCommand { get; set; }

        public ICommand ShowPanelCommand { get; set; }

        protected override ICommand UploadToServiceCommand { get; set; }

        #endregion

        #region Private methods

        void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the service collection rebuilds the list; other settings are
            // ignored.
            if(e.PropertyName == nameof(Settings.Default.ServicesCollection))
                Services = LoadServices();
        }

        /// <summary>
        ///     Action is called if video saved successful.
        /// </summary>
        /// <param name="obj">Returns UploadSuccessResult object</param>
        void ActionOnSuccess(UploadSuccessResult obj)
        {
            try
            {
                // Removes the local copy after upload; a failed delete is ignored.
                if (File.Exists(VideoPath))
                    File.Delete(VideoPath);
            }
            catch { }
        }

        /// <summary>
        ///     Action is called if upload failed.
        /// </summary>
        void ActionOnFail()
        {
            // Reopens the preview for the current VideoPath, which points to the renamed file if a
            // move already happened.
            new ShowVideoPreviewCommand(VideoPath).Execute();
        }

        /// <summary>
        ///     Save video to selected output folder.
        /// </summary>
        /// <returns>Returns a Task.</returns>
        async Task SaveVideo(Window wnd)
        {
            // One key per save, so HideProgress removes the same progress entry that SetProgress
            // created.
            var key = Guid.NewGuid();
            var dialog = new System.Windows.Forms.SaveFileDialog
            {
                AddExtension = true,
                Filter =
                    $"{StringHelper.GetSimpleExtension(FileExtension)} files|*.{StringHelper.GetSimpleExtension(FileExtension)}",
                ValidateNames = true,
                FileName = FileName
            };
            // Cancelling leaves the window open and the file untouched.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            wnd?.Close();
            ProgressBarManager.SetProgress(key, 0);
            var result = await Task.Run(async () =>
            {
                try
                {
                    // The target is cleared first because File.Move throws when the destination
                    // exists.
                    if (File.Exists(dialog.FileName))
                        File.Delete(dialog.FileName);
                    // GIF output is converted from the recording, which is then deleted; MP4 is
                    // moved as is.
                    if (FileExtension == ".gif")
                    {
                        await FfmpegWrapper.MpegToGif(VideoPath, dialog.FileName);

                        File.Delete(VideoPath);
                    }
                    else
                        File.Move(VideoPath, dialog.FileName);
                    // Set inside the task so the notification below selects the saved file in
                    // Explorer.
                    VideoPath = dialog.FileName;
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog(ex);
                    // Any error is logged and reported as false, which reopens the preview even
                    // though the window was closed.
                    return false;
                }
                return true;
            });
            ProgressBarManager.HideProgress(key);
            if (result)
            {
                if (!Settings.Default.IsHideSuccessNotifications)
                    NotificationManager.ShowSimpleText(Strings.RVideo_FileSaved, null, 3000,
                        () => Process.Start("explorer.exe", $"/Select, \"{VideoPath}\""));
            }
            else
                ActionOnFail();
        }

        /// <summary>
        ///     Start default upload.
        /// </summary>
        /// <param name="wnd">Current window.</param>
        async Task UploadVideoDefault(Window wnd)
        {
            wnd?.Close();
            // The default service is checked the same way as a service picked from the menu.
            var service = ServiceStorageHelper.GetDefaultService();
            var uploader = UploadManager.GetUploader(service);

            // Upload is refused when the service cannot upload, or when the license hides
            // restricted services and this one is restricted; the service is selected in the
            // account store, a log-in notice is shown and the preview reopens.
            if (!service.IsAbleToUpload || (LicenseManager.HideServices && service.IsRestricted))
            {
                AccountControlStore.SelectedService = service;
                NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
                ActionOnFail();
            }
            else
            {
                await ProcessUpload(uploader, service);
            }
        }

        /// <summary>
        ///     Start upload to the given service.
        /// </summary>
        /// <param name="service">Service to upload to.</param>
        /// <param name="folderId">Folder id if needed.</param>
        async Task UploadVideoToService(ServiceStorage service, string folderId = null)
        {
            // Same checks and outcomes as UploadVideoDefault, for a service picked from the upload
            // menu.
            var uploader = UploadManager.GetUploader(service);

            if (!service.IsAbleToUpload || (LicenseManager.HideServices && service.IsRestricted))
            {
                AccountControlStore.SelectedService = service;
                NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
                ActionOnFail();
            }
            else
            {
                await ProcessUpload(uploader, service, folderId);
            }
        }

        async Task ProcessUpload(Uploader uploader, ServiceStorage service, string folderId = null)
        {
            try
            {
                // The upload target is FileName plus FileExtension in the recording's folder, e.g.
                // a recording in C:\tmp with FileName "demo" and ".gif" becomes C:\tmp\demo.gif.
                // Without a folder, the extension is swapped in the path string.
                var fileInfo = new FileInfo(VideoPath);
                var isInvalidPath = fileInfo.Directory?.FullName == null;
                string newPath;
                if (!isInvalidPath)
                    newPath = Path.Combine(fileInfo.Directory?.FullName, FileName + FileExtension);
                else
                    newPath = VideoPath.Replace(Path.GetExtension(VideoPath), FileExtension);

                // GIF conversion writes to the new path under its own progress key and removes the
                // source afterwards.
                if (FileExtension == ".gif")
                {
                    var key = Guid.NewGuid();
                    ProgressBarManager.SetProgress(key, 0);
                    await FfmpegWrapper.MpegToGif(VideoPath, newPath);
                    File.Delete(VideoPath);
                    ProgressBarManager.HideProgress(key);
                }
                else if (!isInvalidPath)
                    File.Move(VideoPath, newPath);
                // Follows the file so the upload and both callbacks use the new name; when there
                // is no folder and no conversion, nothing is moved.
                VideoPath = newPath;

                // Garsatra uploads take a folder id. Other services take the file's name with its
                // extension, and the default name is sent as "Screencast".
                var param = service is GarsatraStorage
                    ? new GarsatraUploadParameters(VideoPath, folderId)
                    : new UploadParameters(VideoPath, service,
                        (FileName == Strings.RecordVideoPreviewFilename ? "Screencast" : FileName) + FileExtension);
                // The upload reports back through ActionOnSuccess and ActionOnFail.
                await UploadManager.Upload(uploader, param, ActionOnSuccess, ActionOnFail);
            }
            catch (Exception ex)
            {
                // Errors from renaming, conversion or starting the upload end here with a notice
                // and a log entry; the preview is not reopened.
                NotificationManager.ShowSimpleText(Strings.Notify_FileUploadFail);
                LogManager.WriteExceptionToLog(nameof(ProcessUpload), ex);
            }
        }

        #endregion
    }
}
