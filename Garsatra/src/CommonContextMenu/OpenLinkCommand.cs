/*
 * Opens the link given as the parameter by starting a process with it, and ignores null or empty
 * input. The marker string "LinkLink" is not treated as an address: it records an analytics event
 * and opens the fixed storage list page instead.
 */
using System;
using System.Diagnostics;
using Garsatra.GoogleAnalytics;
using Garsatra.Logger;

namespace Garsatra.CommonContextMenu
{
    public class OpenLinkCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            var link = parameter as string;
            if (string.IsNullOrEmpty(link))
            {
                return;
            }
            if (link == "LinkLink")
            {
                GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "last_uploads", "open_storage");
                OpenUrl("https://garsatra.com/list");
                return;
            }
            OpenUrl(link);
        }

        public static void OpenUrl(string link)
        {
            try
            {
                // Start failures are logged and swallowed, so the user sees no error.
                var processStartInfo = new ProcessStartInfo(link);
                new Process
                {
                    StartInfo = processStartInfo
                }.Start();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("OpenLinkCommand",e, "");
            }
        }
    }
}
