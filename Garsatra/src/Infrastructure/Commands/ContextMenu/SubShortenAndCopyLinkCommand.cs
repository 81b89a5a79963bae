using Garsatra.Services.Storages.Garsatra.Managers;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	public class SubShortenAndCopyLinkCommand : MenuCommand
	{
		/// <summary>
		/// async void: exceptions from shortening are not observed by the caller.
		/// </summary>
		public override async void Execute(object parameter)
		{
            
            string url = parameter as string;

			//URL не передали
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
            // Links already on the short domain are copied unchanged and are never reported as a
            // failed shortening.
            bool needToShorten = !url.Contains("short.example");
            string shortenedUrl = !needToShorten
                ? url
                : await ShortLinkManager.ShortenURL(url);
			// An unchanged URL after shortening is treated as a failed shortening.
			bool success = shortenedUrl != url;

			if (!ClipboardHelper.SetText(shortenedUrl))
			{
				//Ошибка копирования ссылки в буфер обмена
				NotificationManager.ShowSimpleText(Strings.Notify_CantCopyLink);
			}
			else if (needToShorten && !success)
			{
				NotificationManager.ShowSimpleText(Strings.Notify_CantShortenLink);
			}
			//В буфер обмена скопирована ссылка и информационные уведомления не запрещены настройками
			else if (!Settings.Default.IsHideSuccessNotifications)
			{
				//Добавляем заметку о том, что скопирована ссылка
				NotificationManager.ShowSimpleText(Strings.Notify_LinkCopied);
			}

		}

	}
}
