/*
 * Adds, updates or removes an upload item in the current user's Explorer right-click menu for
 * files and for directories, based on application settings. The static constructor subscribes to
 * setting changes and clears entries stored under older names. It runs before any public call
 * completes. After that, RefreshApplicationItems writes or deletes depending on
 * IsShowInContextMenu. Writing builds a label from the default service, an icon path and a quoted
 * command line, then walks HKCU\Software\Classes\<type>\shell\GarsatraItem, creating keys as
 * needed and rewriting only values that differ. Deleting opens the same path without creating
 * anything and removes the item's whole subtree.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Managers
{
    /// <summary>
    /// Keeps an upload item in the current user's Explorer context menu for files and directories,
    /// under Software\Classes\&lt;type&gt;\shell.
    /// </summary>
    public static class NewExplorerContextMenuManager
    {
        /// <summary>
        /// Software and Classes are opened one level at a time to reach HKCU\Software\Classes, the
        /// per-user branch of the file-association tree.
        /// </summary>
        private const string Software = "Software";
        private const string SoftwareClasses = "Classes";

        /// <summary>
        /// "*" targets every file type and Directory targets file-system folders. Folder appears
        /// only in cleanup and is never written.
        /// </summary>
        private const string TypeAllFiles = "*";
        private const string TypeFolders = "Folder";
        private const string TypeDirectories = "Directory";
        private const string Shell = "shell";
        private const string Command = "command"; 

        /// <summary>
        /// Keys with these names are only ever deleted, during the one-time cleanup in Init.
        /// </summary>
        private const string ObsoleteEnglishItemName = "Upload to garsatra.ai";
        private const string ObsoleteRussianItemName = "Загрузить на garsatra.ai";

        /// <summary>
        /// The key name is fixed and separate from the visible label. Changing language or default
        /// service therefore rewrites values inside the same key instead of leaving an old key
        /// behind.
        /// </summary>
        private const string AppItem = "GarsatraItem";

        static NewExplorerContextMenuManager()
        {
            // Runs the first time the class is touched: subscribes to settings changes and removes
            // items under the earlier names.
            Init();
        }

        private static void Init()
        {
            Settings.Default.PropertyChanged += (_, args) =>
            {
                // Label and visibility depend on these settings, so any change rewrites or removes
                // the registry entries.
                if (args.PropertyName == nameof(Settings.IsShowInContextMenu) ||
                    args.PropertyName == nameof(Settings.Language) ||
                    args.PropertyName == nameof(Settings.DefaultService))
                {
                    // Nothing in this class unsubscribes the handler, so it stays attached for the
                    // life of the process.
                    RefreshApplicationItems();
                }
            };

            // Cleanup runs once, when the class is first used, before any refresh the caller
            // requests.
            DeleteObsoleteItems();
        }

        public static void RefreshApplicationItems()
        {
            // The first call to this public method also triggers the static constructor, so
            // subscription and cleanup happen before the first refresh.
            if (Settings.Default.IsShowInContextMenu)
                EnsureApplicationItems();
            else
                EnsureApplicationItemsDeleted();
        }

        private static void EnsureApplicationItems()
        {
            try
            {
                // All inputs are computed before any registry write. An exception from any of
                // them, such as an unknown storage type in the label, leaves both entries as they
                // were.
                var pathToExe = AssemblyHelper.GetPathToExe;
                var name = GetContextMenuLabel();
                var filesCommand = GetFilesCommand(pathToExe);
                var iconPath = GetIconPath();
                var foldersCommand = GetFoldersCommand(pathToExe);

                // Each call catches its own errors, so a failure on the "*" key does not stop the
                // Directory key from being written.
                EnsureExistsAndCorrect(TypeAllFiles, name, iconPath, filesCommand);
                EnsureExistsAndCorrect(TypeDirectories, name, iconPath, foldersCommand);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        private static string GetContextMenuLabel()
        {
            var defaultService = ServiceStorageHelper.GetDefaultService();
            // When two or more services share the default's name, the label adds the account,
            // bucket or space to tell them apart.
            var hasManyServicesOfSameName =
                Settings.Default.ServicesCollection.Count(
                    service => service.Name == defaultService.Name) > 1;

            // Example: two services named FTP, with the default one's Login set to backup, give
            // the FTP upload text followed by ": backup". A single FTP service gives the plain
            // text. The Garsatra arm adds no suffix in either branch. Type patterns also match
            // derived types, so the first matching arm in listed order wins.
            if (hasManyServicesOfSameName)
            {
                // Each storage type needs its own arm; an unlisted type throws, which
                // EnsureApplicationItems logs and the menu is left unchanged.
                return defaultService switch
                {
                    GarsatraStorage => Strings.ExplorerContextMenu_UploadToGarsatra,
                    SFtpStorage => $"{Strings.ExplorerContextMenu_UploadToSFTP}: {defaultService.Login}",
                    FtpsStorage => $"{Strings.ExplorerContextMenu_UploadToFTPS}: {defaultService.Login}",
                    FtpStorage => $"{Strings.ExplorerContextMenu_UploadToFTP}: {defaultService.Login}",
                    WebDavStorage => $"{Strings.ExplorerContextMenu_UploadToWebDAV}: {defaultService.Login}",
                    S3Compatible b => $"{Strings.ExplorerContextMenu_UploadToS3Compatible}: {b.SelectedBucket}",
                    S3Storage s => $"{Strings.ExplorerContextMenu_UploadToS3}: {s.SelectedBucket}",
                    DOStorage d => $"{Strings.ExplorerContextMenu_UploadToDigitalOceanSpaces}: {d.SelectedSpace}",
                    GoogleDriveStorage => $"{Strings.ExplorerContextMenu_UploadToGoogleDrive}: {defaultService.Login}",
                    YouTubeStorage => $"{Strings.ExplorerContextMenu_UploadToYouTube}: {defaultService.Login}",
                    BoxStorage => $"{Strings.ExplorerContextMenu_UploadToBox}: {defaultService.Login}",
                    DropBoxStorage => $"{Strings.ExplorerContextMenu_UploadToDropbox}: {defaultService.Login}",
                    pCloudStorage => $"{Strings.ExplorerContextMenu_UploadTopCloud}: {defaultService.Login}",
                    _ => throw new ArgumentOutOfRangeException(nameof(Settings.DefaultService)
                        , $"{Settings.Default.DefaultService} is not implemented")
                };
            }

            // Same arms as above without the suffix, so both switches must be extended together
            // when a storage type is added.
            return defaultService switch
            {
                GarsatraStorage => Strings.ExplorerContextMenu_UploadToGarsatra,
                SFtpStorage => Strings.ExplorerContextMenu_UploadToSFTP,
                FtpsStorage => Strings.ExplorerContextMenu_UploadToFTPS,
                FtpStorage => Strings.ExplorerContextMenu_UploadToFTP,
                WebDavStorage => Strings.ExplorerContextMenu_UploadToWebDAV,
                S3Compatible => Strings.ExplorerContextMenu_UploadToS3Compatible,
                S3Storage => Strings.ExplorerContextMenu_UploadToS3,
                DOStorage => Strings.ExplorerContextMenu_UploadToDigitalOceanSpaces,
                GoogleDriveStorage => Strings.ExplorerContextMenu_UploadToGoogleDrive,
                YouTubeStorage => Strings.ExplorerContextMenu_UploadToYouTube,
                BoxStorage => Strings.ExplorerContextMenu_UploadToBox,
                DropBoxStorage => Strings.ExplorerContextMenu_UploadToDropbox,
                pCloudStorage => Strings.ExplorerContextMenu_UploadTopCloud,
                _ => throw new ArgumentOutOfRangeException(nameof(Settings.DefaultService)
                    , $"{Settings.Default.DefaultService} is not implemented")
            };
        }

        private static void EnsureApplicationItemsDeleted()
        {
            try
            {
                // Both calls share one try, but EnsureDeleted catches its own errors, so the
                // Directory removal still runs if the "*" removal fails.
                EnsureDeleted(TypeAllFiles);
                EnsureDeleted(TypeDirectories);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// %1 is quoted so paths with spaces reach the exe as one argument; the exe path itself is
        /// quoted as well.
        /// </summary>
        private static string GetFilesCommand(string pathToExe) => $@"""{pathToExe}"" /uploadfile ""%1""";

        /// <summary>
        /// Same shape as the files command, with /uploadfolder instead. Example: exe C:\Apps\G.exe
        /// and folder D:\My Docs give "C:\Apps\G.exe" /uploadfolder "D:\My Docs" once Explorer
        /// substitutes %1.
        /// </summary>
        private static string GetFoldersCommand(string pathToExe) => $@"""{pathToExe}"" /uploadfolder ""%1""";

        private static string GetIconPath() => AppIconFinderHelper.GetAppIconPath();

        /// <summary>
        /// Handles one item type from scratch and creates missing keys on the way. Values are
        /// compared as strings, so a non-string value under the same name reads as null and is
        /// overwritten.
        /// </summary>
        private static void EnsureExistsAndCorrect(string explorerItemType, string name, string iconPath, string command)
        {
            try
            {
                // Writes only under HKEY_CURRENT_USER, so no elevation is needed.
                using var localMachine = Registry.CurrentUser;
                using var softwareKey = localMachine.CreateSubKey(Software);
                using var softwareClassesKey = softwareKey?.CreateSubKey(SoftwareClasses);
                using var explorerItemTypeKey = softwareClassesKey?.CreateSubKey(explorerItemType);
                using var shell = explorerItemTypeKey?.CreateSubKey(Shell);
                using var appItem = shell?.CreateSubKey(AppItem);
                // GetValue(null) reads the key's default value, which Explorer shows as the menu
                // text.
                var currentName = appItem?.GetValue(null) as string;
                // Values are written only when they differ, avoiding needless registry writes on
                // every refresh.
                if (currentName is null || currentName != name)
                    appItem?.SetValue(null, name);

                // The Icon value tells Explorer which image to draw beside the item.
                var currentIconPath = appItem?.GetValue("Icon") as string;
                if (currentIconPath is null || currentIconPath != iconPath)
                    appItem?.SetValue("Icon", iconPath);
                // The command subkey holds the line Explorer runs when the item is clicked.
                using var commandKey = appItem?.CreateSubKey(Command);
                var currentCommand = commandKey?.GetValue(null) as string;
                if (currentCommand is null || currentCommand != command)
                    commandKey?.SetValue(null, command);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        private static void EnsureDeleted(string explorerItemType)
        {
            try
            {
                using var localMachine = Registry.CurrentUser;
                // OpenSubKey returns null for a missing key instead of creating it, so removal
                // never adds empty keys the way CreateSubKey would.
                using var softwareKey = localMachine.OpenSubKey(Software);
                using var softwareClassesKey = softwareKey?.OpenSubKey(SoftwareClasses);
                using var explorerItemTypeKey = softwareClassesKey?.OpenSubKey(explorerItemType);
                // The shell key is opened writable because its subkey is deleted; missing keys
                // along the path give null and nothing happens.
                using var shell = explorerItemTypeKey?.OpenSubKey(Shell, true);
                // Only the GarsatraItem subtree is removed, including its command subkey. The
                // shell key and its other verbs are left in place.
                DeleteSubtree(shell, AppItem);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }

        /// <summary>
        /// Failures here are swallowed without logging, so the callers' catch blocks only see
        /// errors raised while opening keys.
        /// </summary>
        private static void DeleteSubtree(RegistryKey key, string itemName)
        {
            try
            {
                if (key is null)
                    return;

                // Checking the name first avoids the exception DeleteSubKeyTree throws for a
                // missing key.
                if (key.GetSubKeyNames().Contains(itemName))
                    key.DeleteSubKeyTree(itemName);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Items live under Directory now; entries under Folder and entries named with the old
        /// labels are removed.
        /// </summary>
        private static void DeleteObsoleteItems()
        {
            DeleteObsoleteSubtree(TypeAllFiles);
            DeleteObsoleteSubtree(TypeFolders);
            // Also removes GarsatraItem from Folder\shell, so after start-up the item can exist
            // only under "*" and Directory.
            EnsureDeleted(TypeFolders);
        }

        private static void DeleteObsoleteSubtree(string explorerItemType)
        {
            try
            {
                using var localMachine = Registry.CurrentUser;
                using var softwareKey = localMachine.OpenSubKey(Software);
                using var softwareClassesKey = softwareKey?.OpenSubKey(SoftwareClasses);
                using var explorerItemTypeKey = softwareClassesKey?.OpenSubKey(explorerItemType);
                // Same path as EnsureDeleted, but the two old-label keys are removed instead of
                // GarsatraItem. Each is checked and deleted separately, so a missing one does not
                // block the other.
                using var shell = explorerItemTypeKey?.OpenSubKey(Shell, true);
                DeleteSubtree(shell, ObsoleteEnglishItemName);
                DeleteSubtree(shell, ObsoleteRussianItemName);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
            }
        }
    }
}
