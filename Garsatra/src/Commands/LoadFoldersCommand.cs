/*
 * Fetches the Garsatra folder list and raises CommandFinished with a LoadFoldersEnd that carries
 * the folders.
 */
using System;

using Garsatra.Logger;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.API.Folder;

namespace Garsatra.Commands
{
    internal class LoadFoldersCommand : MainCommand
    {
        /// <summary>
        /// Because this is async void, Execute returns before the request completes. Missing upload
        /// access, a null response or an exception (which is logged) all end without raising
        /// CommandFinished.
        /// </summary>
        protected override async void ImplementCommand()
        {
            try
            {
                if( !GarsatraUploader.Instance.IsAbleToUpload ) return;

                var folderListResponse = await FolderListRequest.Send();
                if( folderListResponse == null ) return;
                var folders = folderListResponse.Folders;
                RaiseCommandFinished(new LoadFoldersEnd(folders));
            }
            catch( Exception e )
            {
                LogManager.WriteExceptionToLog("LoadFoldersCommand", e);
            }
        }
    }
}
