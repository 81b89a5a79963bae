/*
 * Turns dropped files and folders into either an editor open or an upload. After the editor-mode,
 * login and connection checks, an UploadTask fixes the output path for each dropped path. Zipping
 * in PrepareFile then runs alongside the choice of destination, which for the Garsatra uploader
 * comes from a share window filled by a folder load. ProcessFileReady joins the two: a pool thread
 * waits on the task's ready signal or its cancellation, then the upload runs on the main thread
 * and deletes the temporary zips when it finishes. Closing the share window, or a zipping failure,
 * cancels the task, so nothing is uploaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.Dropzone;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Garsatra.Services.Storages.Garsatra.API.Folder;
using Garsatra.Views.UserControls;
using Garsatra.Views.Windows;
using WpfScreenHelper;
using Screen = WpfScreenHelper.Screen;

namespace Garsatra.Infrastructure.Commands;

public class FilesDroppedCommand : MainCommand
{
	/// <summary>
	/// Window that the share window is placed against.
	/// </summary>
	private Window vb;

	/// <summary>
	/// ToList copies the dropped paths at construction, so later changes to the caller's sequence
	/// don't reach the command.
	/// </summary>
	private readonly List<string> _filePaths;

	public FilesDroppedCommand(IEnumerable<string> files, Window wnd)
	{
		vb = wnd;
		_filePaths = files.ToList();
	}

	protected override void ImplementCommand()
	{
		if (!CheckRestricted())
		{
			FilesDroppedCommandExecute(_filePaths, vb);
		}
	}

	/// <summary>
	/// Only zips made here differ from their dropped path (a folder's zip, or the one zip of several
	/// files at index 0); plain files map to themselves in OutputFilePaths and must not be deleted.
	/// </summary>
	private static void DeleteTemporaryFiles(UploadTask uploadTask)
	{
		try
		{
			for (int i = 0; i < uploadTask.Paths.Count; i++)
			{
				// With several files zipped into one archive, OutputFilePaths is [zip, null,
				// null], so the null check lets only index 0 be deleted.
				if (uploadTask.OutputFilePaths[i] != null && uploadTask.OutputFilePaths[i] != uploadTask.Paths[i])
				{
					File.Delete(uploadTask.OutputFilePaths[i]);
				}
			}
		}
		catch (Exception ex)
		{
			LogManager.WriteExceptionToLog("FilesDroppedCommand", "DeleteTemporaryFiles", ex);
		}
	}

	private static async void FilesDroppedCommandExecute(List<string> filePaths, Window wnd)
	{
		// An empty drop does nothing.
		if (filePaths.Count <= 0)
		{
			return;
		}
		// In editor mode nothing is uploaded: one file opens in the editor, and two or more only
		// show a notice.
		if (Settings.Default.ActionOnDropzone == ActionOnDropZone.Editor)
		{
			if (filePaths.Count == 1)
			{
				new EditorOpenCommand(filePaths.Single()).Execute();
			}
			else
			{
				NotificationManager.ShowSimpleText(Strings.Settings_OnDropZone_TooManyFiles);
			}
			return;
		}
		Uploader uploader = UploadManager.GetDefaultUploader();
		ServiceStorage netService = ServiceStorageHelper.GetDefaultService();
		// When the service can't upload, the user is told to log in and the service is selected in
		// the account control.
		if (!netService.IsAbleToUpload)
		{
			NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
			AccountControlStore.SelectedService = netService;
			return;
		}
		// The general connection is checked before the uploader's own check, so each failure gets
		// its own message.
		if (!await LicenseManager.CheckConnection())
		{
			NotificationManager.ShowSimpleText(Strings.Settings_NoConnectionText, Strings.Settings_NoConnectionTitle);
			return;
		}
		if (!await uploader.CheckConnection(netService))
		{
			NotificationManager.ShowSimpleText(Strings.Notify_CheckAuthData);
			AccountControlStore.SelectedService = netService;
			return;
		}
		// Reads file attributes at once: for a single folder, index 0 gets a new zip path, while a
		// single plain file maps to itself.
		UploadTask uploadTask = new UploadTask(filePaths, Settings.Default.ArchiveMultipleFiles);
		// Only the Garsatra uploader asks for a destination folder; the upload is queued from the
		// share window's events.
		if (uploader is GarsatraUploader)
		{
			LoadFoldersCommand loadFoldersCommand = new LoadFoldersCommand();
			loadFoldersCommand.CommandFinished += delegate(object sender, CommandFinishedEventArgs args)
			{
				MainCommand.ExecuteInMainThread(delegate
				{
					// Folders may be null when the finish arguments are not LoadFoldersEnd.
					ShowShareWindow(wnd, (args as LoadFoldersEnd)?.Folders, uploadTask);
				});
			};
			loadFoldersCommand.Execute();
		}
		else
		{
			// Other uploaders queue the upload at once, with no destination.
			ProcessFileReady(uploadTask, new FilesUploadCommand(uploadTask.OutputFilePaths));
		}
		// Zipping starts after the upload waiter is queued; the signal is manual-reset, so a Set
		// before the Wait still lets the upload through.
		await PrepareFile(uploadTask);
	}

	private static void ShowShareWindow(Window wnd, List<FolderItem> folders, UploadTask uploadTask)
	{
		// One output shows its own file name, e.g. a folder's zip path gives the zip's name;
		// several outputs show the localized several-files text.
		string fileName = ((uploadTask.OutputFilePaths.Count == 1) ? uploadTask.OutputFilePaths[0] : Strings.ShareWindow_SeveralFiles);
		ShareWindow shareWindow = new ShareWindow
		{
			FileName = Path.GetFileName(fileName),
			flist = 
			{
				Folders = folders
			}
		};
		// Both share choices close the window and queue the upload, one with a folder id and one
		// with a special target.
		shareWindow.flist.Share += delegate(object sender, ShareEventArgs args)
		{
			MainCommand.ExecuteInMainThread(delegate
			{
				shareWindow.Close();
			});
			ProcessFileReady(uploadTask, new FilesUploadCommand(uploadTask.OutputFilePaths, args.FolderId));
		};
		shareWindow.flist.SpecialShare += delegate(object sender, SpecialShareEventArgs args)
		{
			MainCommand.ExecuteInMainThread(delegate
			{
				shareWindow.Close();
			});
			ProcessFileReady(uploadTask, new FilesUploadCommand(uploadTask.OutputFilePaths, args.Target));
		};
		// Closing without sharing cancels the task, which stops the pool waiter, and removes any
		// zips already written.
		shareWindow.ForceClose += delegate
		{
			MainCommand.ExecuteInMainThread(delegate
			{
				uploadTask.Cts.Cancel();
				DeleteTemporaryFiles(uploadTask);
			});
		};
		shareWindow.Show();
		SetWndLeftTop(shareWindow, wnd);
		shareWindow.Activate();
	}

	/// <summary>
	/// Blocks a pool thread until the file is ready; on cancel nothing is uploaded and no
	/// temporary file is removed. The upload itself runs on the main
	/// thread, where the clipboard and the windows it touches live.
	/// </summary>
	private static void ProcessFileReady(UploadTask task, MainCommand command)
	{
		// The wait runs on a pool thread, so a long zip does not block the main thread.
		ThreadPool.QueueUserWorkItem(delegate
		{
			try
			{
				// Wait throws OperationCanceledException when the token is cancelled; the empty
				// catch makes that a silent end.
				task.FileReadySignal.Wait(task.Token);
				MainCommand.ExecuteInMainThread(() => AsyncUpload(task, command));
			}
			catch (OperationCanceledException)
			{
			}
		});
	}

	private static void SetWndLeftTop(Window wnd, Window parent)
	{
		try
		{
			Point point = new Point(parent.Left, parent.Top);
			System.Windows.Rect wpfBounds = Screen.FromWindow(wnd).WpfBounds;
			// Placed left of the parent unless that crosses the screen's left edge: with the
			// parent's Left at 100, a width of 300 and the screen's Left at 0, 0 > -200, so Left
			// becomes 100; with the parent's Left at 500, Left becomes 200. Top follows the same
			// rule.
			if (wpfBounds.Left > point.X - wnd.Width)
			{
				wnd.Left = point.X;
			}
			else
			{
				wnd.Left = point.X - wnd.Width;
			}
			if (wpfBounds.Top > point.Y - wnd.Height)
			{
				wnd.Top = point.Y;
			}
			else
			{
				wnd.Top = point.Y - wnd.Height;
			}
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
			ProgressBarManager.SetProgress(uploadTask.ProgressKey, null);
			// A single plain file needs no work and falls through to the signal.
			if (uploadTask.Paths.Count == 1)
			{
				FileAttributes attributes = File.GetAttributes(uploadTask.Paths[0]);
				if (attributes.HasFlag(FileAttributes.Directory))
				{
					await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths[0], uploadTask.OutputFilePaths[0]));
				}
			}
			else
			{
				if (Settings.Default.ArchiveMultipleFiles)
				{
					// All paths go into the one zip at index 0.
					await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths, uploadTask.OutputFilePaths[0]));
				}
				else
				{
					// Without archiving, each folder is zipped to its own output path, and plain
					// files are left alone.
					for (int i = 0; i < uploadTask.Paths.Count; i++)
					{
						FileAttributes attributes = File.GetAttributes(uploadTask.Paths[i]);
						if (attributes.HasFlag(FileAttributes.Directory))
						{
							await Task.Run(() => ZipFileHelper.CreateZipArchiveAsync(uploadTask.Paths[i], uploadTask.OutputFilePaths[i]));
						}
					}
				}
			}
			// Reached only when every zip succeeded; this releases the waiting upload.
			uploadTask.FileReadySignal.Set();
		}
		catch (Exception ex)
		{
			// Cancelling here ends the pool waiter, so a failed zip is never uploaded.
			uploadTask.Cts.Cancel();
			LogManager.WriteExceptionToLog("FilesDroppedCommand", "PrepareFile", ex);
		}
		finally
		{
			// The progress bar is hidden on success and on failure.
			ProgressBarManager.HideProgress(uploadTask.ProgressKey);
		}
	}

	private static void AsyncUpload(UploadTask uploadTask, MainCommand uploadCmd)
	{
		try
		{
			// Subscribed before Execute, so a finish raised during Execute still deletes the
			// temporary files.
			uploadCmd.CommandFinished += delegate
			{
				DeleteTemporaryFiles(uploadTask);
			};
			uploadCmd.Execute();
		}
		catch (Exception ex)
		{
			LogManager.WriteExceptionToLog("FilesDroppedCommand", "AsyncUpload", ex);
		}
	}
}
