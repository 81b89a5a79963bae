/*
 * Context-menu command that ignores its parameter and cancels the current upload through
 * UploadManager.
 */
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	internal class CancelUploadCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			UploadManager.CancelUpload();
		}
	}
}
