/*
 * Opens the string parameter through the shell, so a URL goes to the default browser.
 */
using System;
using System.Diagnostics;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда открытия ссылки в браузере
	/// </summary>
	public class OpenLinkCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			string link = parameter as string;
			if (string.IsNullOrEmpty(link))
			{
				return;
			}

			// The literal "LinkLink" stands for the list page on the base domain; any other
			// non-empty string is opened as given.
			OpenUrl(link == "LinkLink" ? GarsatraConstants.BaseDomain + "/list" : link);
		}

		private static void OpenUrl(string link)
		{
			// A failure to start the process is only logged, and the user sees nothing.
			try
			{
				var sInfo = new ProcessStartInfo(link) { UseShellExecute = true };
				var process = new Process
				{
					StartInfo = sInfo
				};
				process.Start();
			}
			catch (Exception ex)
			{
				LogManager.WriteExceptionToLog("OpenLinkCommand", ex);
			}
		}
	}
}
