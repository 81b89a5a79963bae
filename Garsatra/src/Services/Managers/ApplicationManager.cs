using System;
using System.Diagnostics;
using System.IO;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Dropzone;
using Garsatra.Services.Managers.Logger;
using Newtonsoft.Json;

namespace Garsatra.Services.Managers
{
	/// <summary>
	/// The running application: its drop zone and the exit, restart and drop zone actions of the menu and hotkeys.
	/// </summary>
	public class ApplicationManager
	{
		private static ApplicationManager _instance;

		public static ApplicationManager Instance => _instance ?? (_instance = new ApplicationManager());

		private ApplicationManager()
		{
		}

		/// <summary>
		/// Set by GarsatraRun: frees the native layer and the instance lock, then ends the application.
		/// </summary>
		public Action Shutdown { get; set; }

		public string AppName => AssemblyHelper.GetAppName;

		public DropZone AppDropZone { get; private set; }

		/// <summary>
		/// The drop zone shows itself when the settings say so; files dropped on it go to FilesDroppedCommand.
		/// With /journal the settings are written to the log first.
		/// </summary>
		public void Start(bool showAdditionalInfo)
		{
			if (showAdditionalInfo)
				LogManager.WriteMessageToLog(nameof(ApplicationManager), nameof(Start), JsonConvert.SerializeObject(ApplicationSettingsBaseExtension.GetSettingsDictionary()));

			AppDropZone = new DropZone();
			AppDropZone.FilesDropped += (sender, e) => new FilesDroppedCommand(e.FilePaths, e.DropZoneWindow).Execute();
		}

		public void ActionShowHideDropZone()
		{
			Settings.Default.IsShowDropzone = !Settings.Default.IsShowDropzone;
			Settings.Default.Save();
		}

		public void ActionExit()
		{
			MainCommand.ExecuteInMainThread(Exit);
		}

		/// <summary>
		/// The new process starts once this one has let go of the instance lock.
		/// </summary>
		public void ActionRestart()
		{
			MainCommand.ExecuteInMainThread(() =>
			{
				Exit();
				Process.Start(AssemblyHelper.GetPathToExe);
			});
		}

		private void Exit()
		{
			ApplicationSettingsBaseExtension.SaveAllSettingsInstances();
			Shutdown();
		}

		/// <summary>
		/// The folder for the application's temporary files; GarsatraRun empties it at each start.
		/// </summary>
		public static string GetTempFolder()
		{
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName, "Temp");
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
