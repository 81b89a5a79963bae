using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;

namespace Garsatra.Infrastructure.Commands;

/// <summary>
/// Command removes the application from startup
/// </summary>
public class RemoveStartupInRegistryCommand : MainCommand
{
    protected override void ImplementCommand()
    {
        if (!StartupHelper.RemoveAppFromStartup())
        {
            NotificationManager.ShowSimpleText(Strings.Notify_FailStartupRemove);
        }

        RaiseCommandFinished();
    }
}
