using System.Collections.Generic;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Storages.Garsatra.API.Folder;

namespace Garsatra.Infrastructure.Commands;
/// <summary>The load folders end.</summary>
public class LoadFoldersEnd : CommandFinishedEventArgs
{
  /// <summary>
  /// A list of Folders 
  /// </summary>
  public List<FolderItem> Folders;

  /// <summary>The load folders end.</summary>
  /// <param name="iFolders">The i folders.</param>
  public LoadFoldersEnd(List<FolderItem> iFolders)
  {
    Folders = iFolders;
  }
}
