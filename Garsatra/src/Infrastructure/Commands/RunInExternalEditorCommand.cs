/*
 * Opens a screenshot in the user's default external editor. The image is written to a file when
 * the command is built, and ImplementCommand starts the configured program with that file. It
 * always raises ExternalRunEventArgs, with false when no usable editor is configured or starting
 * it fails.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Commands;

public class RunInExternalEditorCommand : MainCommand
{
	private readonly string _filePath;

	public RunInExternalEditorCommand(BitmapSource source, string title)
	{
		string fileName = NameFormatterHelper.CorrectInvalidCharactersAndLength(title, 50);
		// The file is written at construction, before any Execute.
		_filePath = MediaHelper.ImageToFile(source, fileName, null, false);
	}

	protected override void ImplementCommand()
	{
		bool isRunOk = false;
		try
		{
			var applicationInfo = ApplicationInfoHelper.GetDefaultApplicationInfo();
			// Both a non-blank command and an existing component path are required; otherwise the
			// run counts as failed.
			if (!string.IsNullOrWhiteSpace(applicationInfo.PathToExecute) && File.Exists(applicationInfo.ComponentPath))
			{
				System.Diagnostics.Process.Start(GetStartInfo(applicationInfo.PathToExecute, _filePath));
				isRunOk = true;
			}
		}
		catch (Exception ex)
		{
			LogManager.WriteExceptionToLog("ImplementCommand", ex);
		}
		RaiseCommandFinished(new ExternalRunEventArgs(isRunOk));
	}

	/// <summary>
	/// What to start for the editor's command line and the image path.
	/// </summary>
	internal static System.Diagnostics.ProcessStartInfo GetStartInfo(string pathToExecute, string filePath)
	{
		Regex regex = new Regex("^(?<name>.+\\.(?i:exe))$|^\\\"(?<name>.+\\.(?i:exe))\\\"$");
		// The image path fills the {0} placeholder; stray braces make Format throw, which
		// ImplementCommand logs as a failed run.
		string input = string.Format(pathToExecute, filePath);
		Match match = regex.Match(input);
		// A bare or quoted path ending in .exe runs with no arguments.
		if (match.Success)
		{
			return new System.Diagnostics.ProcessStartInfo(match.Groups["name"].Value);
		}
		// For example, "C:\Tools\ed.exe" C:\img.png matches here with name C:\Tools\ed.exe and
		// args C:\img.png.
		regex = new Regex("^(?<name>.+\\.(?i:exe)) (?<args>.+)$|^\\\"(?<name>.+\\.(?i:exe))\\\" (?<args>.+)$");
		match = regex.Match(input);
		if (match.Success)
		{
			string text = match.Groups["name"].Value;
			string arguments = match.Groups["args"].Value;
			return new System.Diagnostics.ProcessStartInfo(text, arguments);
		}
		// Input with no .exe prefix is started through the shell.
		return new System.Diagnostics.ProcessStartInfo(input) { UseShellExecute = true };
	}
}
