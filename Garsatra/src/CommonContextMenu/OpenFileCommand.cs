/*
 * Lets the user pick an image file and opens it in the editor. Cancelling the dialog does nothing.
 * An analytics event with the file's extension is recorded, and failures there are only logged so
 * the file still opens. If opening fails, the error is logged and a notice is shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Garsatra.Commands;
using Garsatra.GoogleAnalytics;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Application = System.Windows.Application;

namespace Garsatra.CommonContextMenu
{
    public class OpenFileCommand : MenuCommand

    {
        public override void Execute(object parameter)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = @"Images|*.bmp;*.jpg;*.jpeg;*.png|BMP|*.bmp|JPEG|*.jpg;*.jpeg|PNG|*.png"
            };
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                var pathToFile = openFileDialog.FileName;
                try
                {
                    GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("status_menu", "open_button", Path.GetExtension(pathToFile));
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog("OpenFileCommand", e, "");
                }
                EditorOpenCommand.OpenFileExecute(pathToFile);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("OpenFileCommand", ex, "");
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailOpen);
            }
        }

    }
}
