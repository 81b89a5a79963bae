/*
 * Copies the command parameter to the clipboard when it is a non-empty string; a null, empty or
 * non-string parameter does nothing.
 */
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда копирования ссылки в Clipboard
	/// </summary>
	public class CopyLinkCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			string link = parameter as string;
			if (!string.IsNullOrEmpty(link))
			{
				ClipboardHelper.SetText(link);
			}
		}
	}
}
