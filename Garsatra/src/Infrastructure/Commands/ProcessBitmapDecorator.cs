/*
 * Runs the after-capture steps for a finished screenshot. These are an optional copy to the
 * clipboard, then the single action chosen in settings (editor, save, upload or external editor),
 * then an optional autosave into the configured folder. A failed upload check or a failed external
 * run falls back to the built-in editor, so the capture can still be used.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Properties;
using Garsatra.Services.Files;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;
using Serilog.Events;

namespace Garsatra.Infrastructure.Commands;

public class ProcessBitmapDecorator : ScreenshotDecorator
{
	public ProcessBitmapDecorator(ShotCommand command)
		: base(command)
	{
	}

	protected override void HandleShotFinished(object sender, ScreenshotFinishedEventArgs e)
	{
		ProcessBitmapDecoratorExecute(e);
	}

	private static async void ProcessBitmapDecoratorExecute(ScreenshotFinishedEventArgs args)
	{
		if (args == null)
		{
			throw new ArgumentNullException("args");
		}
		// The clipboard copy is independent of the chosen action, and the success notice can be
		// turned off.
		if (Settings.Default.IsAutoCopy)
		{
			if (ClipboardHelper.SetImage(args.Picture))
			{
				if (!Settings.Default.IsHideSuccessNotifications)
				{
					NotificationManager.ShowSimpleText(Strings.Editor_ImageCopiedToClipboard);
				}
			}
			else
			{
				NotificationManager.ShowSimpleText(Strings.Notify_FailedOnCopyImageToClipboard);
			}
		}
		switch (Settings.Default.ActionOnScreenshot)
		{
		case ActionAfterScreenShot.OpenGarsatraEditor:
			new EditorOpenCommand(args.Picture, args.Title).Execute();
			break;
		case ActionAfterScreenShot.SaveScreenShot:
			new SaveCommand(args.Picture, args.Title, isIsFromEditor: false).Execute();
			break;
		case ActionAfterScreenShot.UploadScreenShot:
		{
			string path = MediaHelper.ImageToFile(args.Picture, args.Title, null, false);
			ServiceStorage netService = ServiceStorageHelper.GetDefaultService();
			// When the service check fails, the image opens in the editor instead, and the service
			// is selected so the user can fix the login.
			if (!await netService.ServiceUploader.CheckConnection(netService))
			{
				new EditorOpenCommand(args.Picture, args.Title).Execute();
				NotificationManager.ShowSimpleText(Strings.Notify_CheckAuthData);
				AccountControlStore.SelectedService = netService;
			}
			else
			{
				await UploadManager.Upload(path);
			}
			break;
		}
		case ActionAfterScreenShot.OpenExternalEditor:
			RunInExternalEditor(args.Picture, args.Title);
			break;
		}
		// Autosave runs only for the Screenshots or All choice, and is skipped when the action was
		// Save, which has already stored the file; e.g. All plus Upload autosaves, while All plus
		// Save does not.
		if ((Settings.Default.AutosaveState != AutosaveChoice.Screenshots && Settings.Default.AutosaveState != AutosaveChoice.All) || Settings.Default.ActionOnScreenshot == ActionAfterScreenShot.SaveScreenShot)
		{
			return;
		}
		try
		{
			// A missing autosave folder skips the save without logging.
			if (!Directory.Exists(Settings.Default.AutosaveOutputFolderPath))
			{
				return;
			}
			// The title is passed through the name helper with a limit of 50 before it is used as
			// the file name.
			bool autosaveFileStatus = AutoSaveFile.SaveFile(args.Picture, NameFormatterHelper.CorrectInvalidCharactersAndLength(args.Title, 50), Settings.Default.AutosaveOutputFolderPath);
			LogManager.WriteMessageToLog("ProcessBitmapDecorator", "ProcessBitmapDecoratorExecute", autosaveFileStatus ? "Screenshot was saved" : "Screenshot was not saved", LogEventLevel.Information);
		}
		catch (Exception ex)
		{
			LogManager.WriteExceptionToLog("ProcessBitmapDecorator", "ProcessBitmapDecoratorExecute", ex);
		}
	}

	/// <summary>
	/// Opens the image in the built-in editor when the external command reports an unsuccessful run
	/// or when creating or executing it throws.
	/// </summary>
	internal static void RunInExternalEditor(BitmapSource source, string title)
	{
		try
		{
			RunInExternalEditorCommand runInExternalEditorCommand = new RunInExternalEditorCommand(source, title);
			runInExternalEditorCommand.CommandFinished += delegate(object _, CommandFinishedEventArgs eventArgs)
			{
				if (eventArgs is ExternalRunEventArgs { IsSuccessfulRun: false })
				{
					new EditorOpenCommand(source, title).Execute();
				}
			};
			runInExternalEditorCommand.Execute();
		}
		catch (Exception ex)
		{
			LogManager.WriteExceptionToLog(ex);
			new EditorOpenCommand(source, title).Execute();
		}
	}
}
