/*
 * Asks the user for one file and passes it to UploadManager.Upload. Without upload rights it opens
 * the account window and shows a login notice before any dialog appears. Cancelling the dialog
 * uploads nothing.
 */
using System.Windows.Forms;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.Core;

namespace Garsatra.CommonContextMenu
{
    public class UploadCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            if (!UploadManager.GetDefaultUploader().IsAbleToUpload)
            {
                WindowsManager.ShowAccountWindow();
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
                return;
            }

            var fileDialog = new OpenFileDialog
            {
                Title = LanguageManager.Instance.UploadDialog_Title,
                CheckPathExists = true,
                Multiselect = false,
            };
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                UploadManager.Upload(fileDialog.FileName);
            }
        }
    }
}
