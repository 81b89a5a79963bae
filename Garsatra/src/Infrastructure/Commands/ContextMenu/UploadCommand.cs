/*
 * Uploads one file picked by the user to the default storage service. If that service cannot
 * upload, or is restricted while services are hidden by the license, the command does not open the
 * picker. Instead it selects that service in the account settings and shows a login notice.
 */
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Core;
using Microsoft.Win32;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using AsyncAwaitBestPractices;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда выгрузки картинки или видео с устройства на облако
	/// </summary>
	public class UploadCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			var service = ServiceStorageHelper.GetDefaultService();
			if (!service.IsAbleToUpload || (LicenseManager.HideServices && service.IsRestricted))
			{
				Stores.Settings.AccountControlStore.SelectedService = service;
				NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
				return;
			}

			var ofd = new OpenFileDialog()
			{
				Title = Strings.UploadDialog_Title,
				CheckPathExists = true,
				Multiselect = false,
			};

			if (ofd.ShowDialog() == true)
			{
				// SafeFireAndForget runs the upload without waiting, so Execute returns before the
				// upload ends.
				UploadManager.Upload(ofd.FileName)
					.SafeFireAndForget();
			}
		}
	}
}
