/*
 * Makes the Windows startup entry match the IsRunAtStartup setting, adding or repairing it when
 * the setting is on and removing it when it is off. Errors are only logged, and CommandFinished is
 * raised in both cases.
 */
using System;
using Garsatra.Commands;
using Garsatra.Logger;
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.CommonCommands
{
    public class CheckStartupInRegistryCommand : MainCommand
    {
        protected override void ImplementCommand()
        {
            try
            {
                if (Properties.Settings.Default.IsRunAtStartup)
                {
                    RunOnWindowsStartup.FixAppStartup();
                }
                else
                {
                    RunOnWindowsStartup.RemoveAppFromStartup();
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(@"CheckStartupInRegistryCommand.ImplementCommand", e, "");
            }
            RaiseCommandFinished();
        }
    }
}
