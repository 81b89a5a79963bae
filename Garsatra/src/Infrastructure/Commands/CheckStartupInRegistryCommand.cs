/*
 * Brings the startup registration in line with Settings.Default.IsRunAtStartup, fixing it when set
 * and removing it otherwise; a failure is only logged, and CommandFinished is raised in either
 * case.
 */
using System;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Commands
{
  public class CheckStartupInRegistryCommand : MainCommand
  {
    protected override void ImplementCommand()
    {
      try
      {
        if (Settings.Default.IsRunAtStartup)
          StartupHelper.FixAppStartup();
        else
            StartupHelper.RemoveAppFromStartup();
      }
      catch (Exception ex)
      {
        LogManager.WriteExceptionToLog("CheckStartupInRegistryCommand", ex);
      }

      RaiseCommandFinished();
    }
  }
}
