/*
 * Toggles whether the drop zone is shown, through ApplicationManager.
 */
using Garsatra.Managers;

namespace Garsatra.CommonContextMenu
{
    public class DropzoneCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            ApplicationManager.Instance.ActionShowHideDropZone();
        }
    }
}
