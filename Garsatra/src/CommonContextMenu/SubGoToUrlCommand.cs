/*
 * Opens the URL parameter by starting a process with it, and ignores null or empty input. Unlike
 * OpenLinkCommand, it has no marker string and records no analytics. Start failures are logged
 * under this class name and not shown to the user.
 */
using System;
using System.Diagnostics;
using Garsatra.Logger;

namespace Garsatra.CommonContextMenu
{
    public class SubGoToUrlCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            var url = parameter as string;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            OpenUrl(url);
        }

        private void OpenUrl(string link)
        {
            try
            {
                var pStartInfo = new ProcessStartInfo(link);
                new Process
                {
                    StartInfo = pStartInfo
                }.Start();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("SubGoToUrlCommand",e, "");
            }
        }
    }
}
