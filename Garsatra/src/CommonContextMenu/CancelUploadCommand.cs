/*
 * Menu action that cancels the current upload through UploadManager.
 */
using Garsatra.Services.Core;

namespace Garsatra.CommonContextMenu
{
    class CancelUploadCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            UploadManager.CancelUpload();
        }
    }
}
