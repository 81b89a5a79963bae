/*
 * Handles files dropped on the drop zone, either opening one file in the editor or uploading the
 * dropped items. For an upload it checks that the default uploader can upload and connect, then
 * builds an UploadTask. The file is prepared (folders and multiple paths are zipped) while the
 * destination is chosen, through a ShareWindow folder picker for GarsatraUploader or directly for
 * other uploaders. The task's FileReadySignal joins the two paths: ProcessFileReady waits on it on
 * a pool thread, and PrepareFile sets it or cancels the token on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Garsatra.Commands;
using Garsatra.Dropzone;
using Garsatra.Entities.Settings;
using Garsatra.Extensions.Core;
using Garsatra.Extensions.Garsatra.API;
using Garsatra.Extensions.Garsatra.Extensions;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Services.Core;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.API.Folder;
using Garsatra.UI;
using System.Threading;
using System.Threading.Tasks;

namespace Garsatra.CommonCommands
{
    public class FilesDroppedCommand : MainCommand
    {
        /// <summary>
        /// The constructor copies the caller's sequence into a new list, so later changes to that
        /// sequence do not affect this command.
        /// </summary>
        readonly List<string> _filePaths;
        readonly System.Windows.Point _basePoint;

        public FilesDroppedCommand(IEnumerable<string> files, System.Windows.Point touched)
        {
            _filePaths = new List<string>(files);
            _basePoint = touched;
        }

        protected override void ImplementCommand()
        {
            FilesDroppedCommandExecute(_filePaths, _basePoint);
        }

        /// <summary>
        /// Deletes the output only when IsTemporary is set, so a single regular file the user
        /// dropped is never removed. Failures are logged.
        /// </summary>
        static void DeleteTemporaryFiles(UploadTask uploadTask)
        {
            try
            {
                if (uploadTask.IsTemporary)
                {
                    File.Delete(uploadTask.OutputFilePath);
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "DeleteTemporaryFiles", e, "");
            }
        }

        /// <summary>
        /// Nothing awaits this method, so ImplementCommand returns as soon as the first await
        /// yields.
        /// </summary>
        private static async void FilesDroppedCommandExecute(List<string> filePaths, System.Windows.Point basePoint)
        {
            // An empty drop does nothing.
            if (filePaths.Count <= 0)
            {
                return;
            }

            // Editor mode accepts exactly one path. Two or more show a too-many-files notice, and
            // nothing is uploaded.
            if (Settings.Default.ActionOnDropzone == ActionOnDropZone.Editor)
            {
                if (filePaths.Count == 1)
                {
                    EditorOpenCommand.OpenFileExecute(filePaths.Single());
                }
                else
                {
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Settings_OnDropZone_TooManyFiles);
                }
                return;
            }

            // The login check comes before the connection check, and a failure of either one opens
            // the account window.
            var uploader = UploadManager.GetDefaultUploader();
            if (!uploader.IsAbleToUpload)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
                WindowsManager.ShowAccountWindow();
                return;
            }

            if (!await uploader.CheckConnection())
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CheckAuthData);
                WindowsManager.ShowAccountWindow();
                return;
            }

            // The constructor reads the file attributes to decide the output path and whether a
            // zip must be built.
            var uploadTask = new UploadTask(filePaths);

            // For GarsatraUploader the folder list is loaded first and the user picks a target in
            // the share window. Folders is null if the finish arguments are not LoadFoldersEnd.
            if (uploader is GarsatraUploader)
            {
                LoadFoldersCommand command = new LoadFoldersCommand();
                command.CommandFinished += (sender, args) => ExecuteInMainThread(() => ShowShareWindow(basePoint, (args as LoadFoldersEnd)?.Folders, uploadTask));
                command.Execute();
            }
            else
            {
                // Other uploaders queue the upload right away, but it still waits for the
                // file-ready signal.
                ProcessFileReady(uploadTask, new FileUploadCommand(uploadTask.OutputFilePath));
            }

            // Preparation starts after the upload path is set up, so the zip is built while the
            // user is choosing a folder.
            await PrepareFile(uploadTask);
        }


        /// <summary>
        /// Share and SpecialShare both close the window and queue the upload, with either the
        /// chosen folder id or a special target. ForceClose cancels the task and removes any
        /// temporary zip.
        /// </summary>
        private static void ShowShareWindow(System.Windows.Point point, List<FolderItem> folders, UploadTask uploadTask)
        {
            var wnd = new ShareWindow
            {
                FileName = Path.GetFileName(uploadTask.OutputFilePath),
                flist = {Folders = folders}
            };
            wnd.flist.Share += (sender, args) =>
            {
                ExecuteInMainThread(() => wnd.Close());
                ProcessFileReady(uploadTask, new FileUploadCommand(uploadTask.OutputFilePath, args.FolderId));
            };
            wnd.flist.SpecialShare += (sender, args) =>
            {
                ExecuteInMainThread(() => wnd.Close());
                ProcessFileReady(uploadTask, new FileUploadCommand(uploadTask.OutputFilePath, args.Target));
            };

            wnd.ForceClose += (sender, args) => ExecuteInMainThread(() =>
            {
                // Cancelling makes a pending wait in ProcessFileReady throw, so no upload starts.
                uploadTask.Cts.Cancel();
                DeleteTemporaryFiles(uploadTask);
            });
            wnd.Show();
            // The window is shown before it is positioned, and SetWndLeftTop reads its Width and
            // Height.
            SetWndLeftTop(wnd, point);
            wnd.Activate();
        }

        /// <summary>
        /// A pool thread does the blocking wait so the UI thread stays free. The cancellation
        /// exception is swallowed, so a cancelled task simply drops its upload.
        /// </summary>
        private static void ProcessFileReady(UploadTask task, MainCommand command)
        {
            ThreadPool.QueueUserWorkItem(obj =>
            {
                // The upload goes ahead once the file is ready, unless it has been cancelled.
                try
                {
                    task.FileReadySignal.Wait(task.Token);
                    AsyncUpload(task, command);
                }
                catch (OperationCanceledException)
                {
                }
            });
        }

        /// <summary>
        /// Places the window's corner at the drop point after dividing by the current DPI scale,
        /// and flips it left or up when it would run past the work area. For example, with scale
        /// 1.5, X=1800 becomes 1200; with width 300 and a work-area right edge of 1280, 1500 &gt;
        /// 1280, so Left = 900.
        /// </summary>
        private static void SetWndLeftTop(Window wnd, System.Windows.Point point)
        {
            try
            {
                Rect desktop = SystemParameters.WorkArea;
                double mouseX = point.X / DpiHelper.CurrentScale.Width;
                double mouseY = point.Y / DpiHelper.CurrentScale.Height;

                if (mouseX + wnd.Width > desktop.Right)
                {
                    wnd.Left = mouseX - wnd.Width;
                }
                else
                {
                    wnd.Left = mouseX;
                }

                if (mouseY + wnd.Height > desktop.Bottom)
                {
                    wnd.Top = mouseY - wnd.Height;
                }
                else
                {
                    wnd.Top = mouseY;
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "SetWndLeftTop", e, "");
            }
        }


        /// <summary>
        /// Zips when the task has one directory or several paths, and uses a single regular file as
        /// it is. In every successful case the signal is set afterwards, and the progress entry for
        /// ProgressKey is hidden in finally.
        /// </summary>
        private static async Task PrepareFile(UploadTask uploadTask)
        {
            try
            {
                ProgressBarManager.SetProgress(uploadTask.ProgressKey);
                if (uploadTask.Paths.Count == 1)
                {
                    FileAttributes attr = File.GetAttributes(uploadTask.Paths[0]);
                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths[0], uploadTask.OutputFilePath));
                    }
                }
                else
                {
                    await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths, uploadTask.OutputFilePath));
                }
                uploadTask.FileReadySignal.Set();
            }
            catch (Exception e)
            {
                // Cancelling on failure releases the waiting pool thread, so an unfinished output
                // is never uploaded.
                uploadTask.Cts.Cancel();
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "PrepareFile", e, "");
            }
            finally
            {
                ProgressBarManager.HideProgress(uploadTask.ProgressKey);
            }
        }

        private static void AsyncUpload(UploadTask uploadTask, MainCommand uploadCmd)
        {
            try
            {
                // The handler is attached before Execute so that the temporary zip is deleted once
                // the upload command finishes.
                uploadCmd.CommandFinished += (s, a) => DeleteTemporaryFiles(uploadTask);
                uploadCmd.Execute();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("FilesDroppedCommand", "AsyncUpload", e, "");
            }
        }
    }

    /// <summary>
    /// Holds the state of one drop, shared by the UI flow, PrepareFile and the pool thread waiting
    /// in ProcessFileReady.
    /// </summary>
    class UploadTask
    {
        public readonly CancellationTokenSource Cts = new CancellationTokenSource();
        /// <summary>
        /// Starts unset and is set by PrepareFile once OutputFilePath is ready.
        /// </summary>
        public readonly ManualResetEventSlim FileReadySignal = new ManualResetEventSlim(false);

        public UploadTask(List<string> paths)
        {
            Paths = paths;
            // One regular file is uploaded in place. One directory, or several paths, gets a fresh
            // zip path and is marked temporary so it is deleted after use.
            if (paths.Count == 1)
            {
                string path = paths[0];
                FileAttributes attr = File.GetAttributes(path);
                if (attr.HasFlag(FileAttributes.Directory))
                {
                    OutputFilePath = ZipFileHelper.GetZipPath();
                    IsTemporary = true;
                }
                else
                {
                    OutputFilePath = path;
                }
            }
            else
            {
                OutputFilePath = ZipFileHelper.GetZipPath();
                IsTemporary = true;
            }
        }

        /// <summary>
        /// A new Guid for each task keeps the progress indicators of separate drops apart.
        /// </summary>
        public Guid ProgressKey { get; } = Guid.NewGuid();
        public List<string> Paths { get; }
        public string OutputFilePath { get; }
        public bool IsTemporary { get; }
        public CancellationToken Token => Cts.Token;
    }
}
