/*
 * Copies the URL parameter to the clipboard and tells the user whether that worked. Null or empty
 * input is ignored without a notice, and a failed clipboard write shows the can't-copy notice
 * instead.
 */
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.CommonContextMenu
{
    public class SubCopyLinkCommand : MenuCommand
    {
        public override void Execute(object parameter)
        {
            var url = parameter as string;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            if (!ClipboardHelper.SetText(url))
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CantCopyLink);
                return;
            }
            NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_LinkCopied);
        }
    }
}
