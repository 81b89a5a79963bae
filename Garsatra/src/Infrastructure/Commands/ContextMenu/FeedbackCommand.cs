using Garsatra.Services.Managers;
using Garsatra.Infrastructure.Entities;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда, открывающая окно отправки обратной связи
	/// </summary>
	public class FeedbackCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			// Feedback lives in the settings window, opened on its Feedback page.
			WindowsManager.ShowSettingsWindow(SettingsMenu.Feedback);
		}
	}
}
