using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Infrastructure.Storages;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Google_Cloud;
using Garsatra.Services.Storages.Google_Drive;
using Garsatra.Services.Storages.OneDrive;
using Garsatra.Services.Storages.pCloud;

namespace Garsatra.Infrastructure.Commands
{
	/// <summary>
	/// Each command is created on first access and then reused by every binding.
	/// </summary>
	public static class CommonCommands
	{
		#region Fields

		private static ICommand _requestNavigateCommand;
		private static ICommand _removeSelectedServiceCommand;
		private static ICommand _clearSelectedServiceCommand;
		private static ICommand _logoutCommand;
		private static ICommand _updateGoogleCloudBucketsCommand;
		private static ICommand _openFolderCommand;

		#endregion


		public static ICommand RequestNavigateCommand
		{
			get
			{
				return _requestNavigateCommand ?? (_requestNavigateCommand = new DelegateCommand
				{
					CommandActionWithParameter = (parameter) =>
					{
						//open URL in a browser
						if (parameter is string link)
						{
							Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
							// Opening a link also closes the settings popup.
							Stores.Settings.SettingsWindowStore.IsPopUpOpened = false;
						}
					}
				});
			}
		}

		public static ICommand RemoveSelectedServiceCommand
		{
			get
			{
				return _removeSelectedServiceCommand ?? (_removeSelectedServiceCommand = new DelegateCommand
				{
					CommandActionWithParameter = (parameter) =>
					{
						if (!(parameter is ServiceStorage selectedService))
						{
							return;
						}

						//remove from services list
						if (Properties.Settings.Default.ServicesCollection.Contains(selectedService))
						{
							Properties.Settings.Default.ServicesCollection.Remove(selectedService);
							// Selection moves to the service from GetGarsatraService, so it never
							// points at the removed entry.
							AccountControlStore.SelectedService = ServiceStorageHelper.GetGarsatraService();

							//if the default one  was removed, set the default value
							if (Properties.Settings.Default.DefaultService == selectedService.Id)
							{
								Properties.Settings.Default.DefaultService = ServiceStorageHelper.GetGarsatraService().Id;
							}
						}
					}
				});
			}
		}

		public static ICommand ClearSelectedServiceCommand
		{
			get
			{
				return _clearSelectedServiceCommand ?? (_clearSelectedServiceCommand = new DelegateCommand
				{
					CommandActionWithParameter = (parameter) =>
					{
						if (!(parameter is ServiceStorage selectedService))
						{
							return;
						}

						// Looked up by Id, so the stored instance is reset even when the parameter
						// is a different object.
						var service = Properties.Settings.Default.ServicesCollection.FirstOrDefault(r => r.Id == selectedService.Id);
						if (service == null)
						{
							return;
						}

						service.SetToDefault();
					}
				});
			}
		}

		public static ICommand LogoutCommand
		{
			get
			{
				return _logoutCommand ?? (_logoutCommand = new AsyncCommand(LoginManager.Logout));
			}
		}

		/// <summary>
		/// Lists the buckets of the project chosen on the Google Cloud page; the parameter is its storage.
		/// </summary>
		public static ICommand UpdateGoogleCloudBucketsCommand
		{
			get
			{
				return _updateGoogleCloudBucketsCommand ?? (_updateGoogleCloudBucketsCommand = new AsyncCommand<ServiceStorage>(GoogleCloudUploader.Instance.ListFoldersAndFill));
			}
		}

		/// <summary>
		/// Opens a folder on the Google Drive, OneDrive or pCloud page of the selected account: the
		/// folder id in the parameter becomes its upload folder, and its subfolders are listed.
		/// </summary>
		public static ICommand OpenFolderCommand
		{
			get
			{
				return _openFolderCommand ?? (_openFolderCommand = new AsyncCommand<object>(OpenFolder));
			}
		}

		private static async Task OpenFolder(object folderId)
		{
			try
			{
				switch (AccountControlStore.SelectedService)
				{
					case GoogleDriveStorage googleDrive:
						googleDrive.SelectedFolderId = (string)folderId;
						await GoogleDriveUploader.Instance.ListFoldersAndFill(googleDrive);
						break;
					case OneDriveStorage oneDrive:
						oneDrive.SelectedFolderId = (string)folderId;
						await OneDriveUploader.Instance.ListFoldersAndFill(oneDrive);
						break;
					// pCloud's root has no parent, so going up from it does nothing.
					case pCloudStorage pCloud when folderId is long id:
						pCloud.SelectedFolderId = id;
						await pCloudUploader.Instance.ListFoldersAndFill(pCloud);
						break;
				}
			}
			catch (Exception exception)
			{
				LogManager.WriteExceptionToLog(exception);
			}
		}
	}
}
