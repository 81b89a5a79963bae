using Garsatra.Services.Managers;
using Garsatra.Infrastructure.Entities;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда, открывающая окно настроек приложения
	/// </summary>
	public class SettingsCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			// Opens the shared settings window on its General page.
			WindowsManager.ShowSettingsWindow(SettingsMenu.General);
		}
	}
}
