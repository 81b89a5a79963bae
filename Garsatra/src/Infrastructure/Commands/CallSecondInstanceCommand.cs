using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;
using Garsatra.Services.Managers;

namespace Garsatra.Infrastructure.Commands;

public class CallSecondInstanceCommand : MainCommand
{
    protected override void ImplementCommand()
    {        
        switch (Settings.Default.ActionOnSecondLaunch)
        {
            case ActionOnSecondLaunch.ShowNotification:
                NotificationManager.ShowSimpleText(Strings.Main_GarsatraHereMessage, Strings.Main_GarsatraHereTitle);
                break;
            case ActionOnSecondLaunch.StartCrop:
                ShotCommand command;
                switch (Settings.Default.SnippingToolMode)
                {
                    case SnippingToolMode.Light:
                        command = new LightCroppedShotCommand(false);
                        break;
                    default:
                        command = new CroppedShotCommand(false);
                        break;
                }
                var croppedShot = new ProcessBitmapDecorator(command);
                croppedShot.Execute();
                break;

            case ActionOnSecondLaunch.FullscreenShot:

                var fullShot = new ProcessBitmapDecorator(new FullShotCommand());
                fullShot.Execute();
                break;
        }

        RaiseCommandFinished();
    }
}
