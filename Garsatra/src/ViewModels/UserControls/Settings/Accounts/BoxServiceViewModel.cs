/*
 * Lets the Box account settings list and refresh the folders of the currently selected Box
 * storage. Both commands fill the storage through the shared Box uploader. A store update
 * re-announces BoxStorage so bindings read the new selection.
 */
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Box;
using System;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Storages;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts;

public class BoxServiceViewModel : DefaultPropertyChanged {
  private IAsyncCommand<string> _getBoxFoldersCommand;
  private IAsyncCommand _updateBoxFoldersCommand;

  public BoxServiceViewModel() {
    AccountControlStore.AccountStoreUpdated += OnAccountStoreUpdated;
  }

  /// <summary>
  /// The as-cast gives null when the selected service is not a BoxStorage, and it is re-evaluated
  /// on every read.
  /// </summary>
  public BoxStorage BoxStorage => AccountControlStore.SelectedService as BoxStorage;

  /// <summary>
  /// Each command is created on first access and reused afterwards.
  /// </summary>
  public IAsyncCommand<string> GetBoxFoldersCommand => _getBoxFoldersCommand ??= new AsyncCommand<string>(GetBoxFolders);
  public IAsyncCommand UpdateBoxFoldersCommand => _updateBoxFoldersCommand ??= new AsyncCommand(BoxUpdateFolders);

  private async Task GetBoxFolders(string folderId) {
    // The uploader receives only the storage, so the folder id is stored on it before the call.
    BoxStorage.SelectedFolderId = folderId;
    try {
      await BoxUploader.Instance.ListFoldersAndFill(BoxStorage);
    } catch (Exception exception) {
      LogManager.WriteExceptionToLog(exception);
    }
  }

  private async Task BoxUpdateFolders() {
    BoxStorage.IsTestButtonActive = false;
    try {
      await BoxUploader.Instance.ListFoldersAndFill(BoxStorage);
    }
    catch ( Exception exception ) {
      // The exception is shown and logged but not rethrown, so the test button is always
      // re-enabled afterwards.
      NotificationManager.ShowSimpleText(exception.Message);
      LogManager.WriteExceptionToLog(exception);
    }
    BoxStorage.IsTestButtonActive = true;
  }

  private void OnAccountStoreUpdated() {
    OnPropertyChanged(nameof(BoxStorage));
  }
}
