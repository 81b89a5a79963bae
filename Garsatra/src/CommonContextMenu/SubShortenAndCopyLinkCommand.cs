/*
 * Shortens the URL parameter, copies the result to the clipboard and reports the outcome in a
 * notification.
 */
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.Garsatra.Managers;
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.CommonContextMenu
{
    public class SubShortenAndCopyLinkCommand : MenuCommand
    {
        public override async void Execute(object parameter)
        {
            var url = parameter as string;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            string shortLink;
            bool isShortenUrl;

            // A URL that already contains the fixed shortener host is copied unchanged and counted
            // as shortened.
            if (url.Contains("short-link.example"))
            {
                shortLink = url;
                isShortenUrl = true;
            }
            else
            {
                shortLink = await ShortLinkManager.ShortenURL(url);
                // Shortening counts as failed when the manager returns the input unchanged.
                isShortenUrl = shortLink != url;
            }

            // A clipboard failure is reported first. If the copy worked but shortening failed, the
            // original URL is on the clipboard and the can't-shorten notice is shown.
            if (!ClipboardHelper.SetText(shortLink))
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CantCopyLink);
                return;
            }
            if (!isShortenUrl) {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_CantShortenLink);
                return;
            }
            NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_LinkCopied);
        }
    }
}
