using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Services.Managers;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда закрытия приложения со всеми зависимыми от него объектами
	/// </summary>
	public class QuitCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			// Dependent objects are shut down by ApplicationManager's exit action, not here.
			ApplicationManager.Instance.ActionExit();
		}
	}
}
