/*
 * Copies the link passed as the parameter to the clipboard; a null, empty or non-string parameter
 * does nothing.
 */
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.CommonContextMenu
{
    public class CopyLinkCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            var link = parameter as string;
            if (!string.IsNullOrEmpty(link))
            {
                ClipboardHelper.SetText(link);
            }
        }
    }
}
