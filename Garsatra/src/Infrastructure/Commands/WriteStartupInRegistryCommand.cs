/*
 * Adds the app to startup through StartupHelper, shows a notice if that fails, and raises the
 * finished event in either case.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Commands
{
	/// <summary>
	/// Команда записи приложения в Startup
	/// </summary>
	public class WriteStartupInRegistryCommand : MainCommand
	{
		protected override void ImplementCommand()
		{
			if (!StartupHelper.WriteAppToStartup())
			{
				NotificationManager.ShowSimpleText(Strings.Notify_FailStartupAdd);
			}
			RaiseCommandFinished();
		}
	}
}
