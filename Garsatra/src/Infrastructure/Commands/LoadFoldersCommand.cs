using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.API.Folder;
using System;
using System.Collections.Generic;

namespace Garsatra.Infrastructure.Commands;

internal class LoadFoldersCommand : MainCommand
{
    protected override async void ImplementCommand()
    {
        try
        {
            if (!ServiceStorageHelper.GetGarsatraService().IsAbleToUpload)
            {
                return;
            }

            var response = await FolderListRequest.Send();
            if (response == null)
                return;

            List<FolderItem> folderItems = response.Folders;

            //Publish event that new folders are ready to use
            RaiseCommandFinished(new LoadFoldersEnd(folderItems));
        }
        catch (Exception ex)
        {
            LogManager.WriteExceptionToLog(nameof(LoadFoldersCommand), ex);
        }
    }
}
