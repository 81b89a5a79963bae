using Garsatra.Services.Managers;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда, показывающая и скрывающая DropZone
	/// </summary>
	public class DropzoneCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			// The same command both shows and hides the drop zone.
			ApplicationManager.Instance.ActionShowHideDropZone();
		}
	}
}
