/*
 * Opens the screenshot editor for one image and handles the callbacks the editor makes.
 * ImplementCommand builds the editor's settings and callback table on the main thread and shows
 * the editor. Editor.ShowEditor returns an int, which is used to send the user's Garsatra folders
 * to that editor once they have loaded. The callbacks save, print, upload, open an external
 * program or add a second screenshot, and each one's bool result goes back to the editor. When the
 * editor closes, its tool state is written back to Settings and its final image is stored in a
 * per-user folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using Garsatra.AppDataExchange;
using Garsatra.CommonCommands;
using Garsatra.Entities.Settings;
using Garsatra.Files;
using Garsatra.GoogleAnalytics;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Native;
using Garsatra.Properties;
using Garsatra.Screenshot;
using Garsatra.Server;
using Garsatra.Services.AmazonS3;
using Garsatra.Services.Core;
using Garsatra.Services.FTP;
using Garsatra.Services.FTPS;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.API.Folder;
using Garsatra.Services.S3Compatible;
using Garsatra.Services.SFTP;
using Garsatra.Services.WebDAV;
using Garsatra.UI.SnippingTool;
using Garsatra.Dropzone;
using Settings = Garsatra.Properties.Settings;

namespace Garsatra.Commands
{
    /// <summary>
    /// Each instance opens one editor. The callbacks it registers stay bound to it, so an
    /// upload-failure retry can reuse its _Advising.
    /// </summary>
    public class EditorOpenCommand : MainCommand
    {
        /// <summary>
        /// Area hint passed to Editor.ShowEditor. OpenFileExecute and the privitix resnap both
        /// build it from Int32Rect.Empty.
        /// </summary>
        private readonly AreaAdvising _Advising;
        private readonly BitmapSource _Picture;
        private readonly FileTitle     _Title;

        private const string SHOW_EDITOR_EXCEPTION_MESSAGE             = "Can't open the editor";
        private const string SAVE_LAST_IMAGE_LAST_SCREENSHOT_FOLDER    = "LastScreenshot";
        private const string ON_OPEN_EXTERNAL_FILE_NAME_DOES_NOT_EXIST_MESSAGE = " doesn't exist";
        private const string GOOGLE_ANALYTICS_CATEGORY                 = "editor";
        private const string GOOGLE_ANALYTICS_ACTIONS                  = "external_editor_button";
        private const string ON_OPEN_EXTERNAL_EXEC_NAME                = "name";
        private const string ON_OPEN_EXTERNAL_EXEC_ARGS                = "args";

        /// <summary>
        /// Wraps a plain rectangle in an AreaAdvising. The second constructor takes a ready-made
        /// one, as the upload-failure retry does to keep the first hint.
        /// </summary>
        public EditorOpenCommand(BitmapSource parPicture, FileTitle parTitle, Int32Rect parAdvising)
        {
            _Picture      = parPicture;
            _Title        = parTitle;
            _Advising     = new AreaAdvising( parAdvising );
        }

        public EditorOpenCommand(BitmapSource source, FileTitle title, AreaAdvising advising)
        {
            _Picture      = source;
            _Title        = title;
            _Advising     = advising;
        }

        /// <summary>
        /// Loads an image file from disk and opens it in the editor. This can be called without an
        /// existing command instance.
        /// </summary>
        public static void OpenFileExecute (string path)
        {
            try
            {
	            var bitmapImage = new BitmapImage();
	            // FileShare.ReadWrite lets the file be read while another process still has it
	            // open for writing.
	            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
		            bitmapImage.BeginInit();
		            // OnLoad decodes the whole image during EndInit, so the bitmap stays usable
		            // after the using block closes the stream.
		            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
		            bitmapImage.StreamSource = stream;
		            bitmapImage.EndInit();
	            }

	            // The title is the file name without its extension, stamped with the current UTC
	            // time. For example, "C:\shots\cat.png" gives "cat". An empty rectangle gives no
	            // area hint.
	            var o = new EditorOpenCommand(bitmapImage, new FileTitle(Path.GetFileNameWithoutExtension(path),DateTime.UtcNow), Int32Rect.Empty);
	            o.Execute();
            } catch (Exception e) {
                LogManager.WriteMessageToLog("OpenFileExecute", "Can't open the image file");
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailOpen);
            }
        }

        protected override void ImplementCommand()
        {
            // ShowEditor catches its own exceptions, so a failure to open the editor does not keep
            // RaiseCommandFinished from running.
            ExecuteInMainThread(ShowEditor);
            RaiseCommandFinished();
        }
        private void ShowEditor()
        {
            try
            {
                // Only Russian maps to a Russian editor; every other language setting falls back
                // to English.
                var language = Settings.Default.Language == Entities.Settings.Dictionary.Russian
                                   ? EditorLanguage.Russian
                                   : EditorLanguage.English;
                // This is null when no default external app is set or when reading it failed.
                var pathOfExternalEditor = GetPathOfExternalEditor();
                var isCloseOnShareOrSave = Settings.Default.Editor_IsCloseOnShareOrSave;
                // Tells the editor whether the configured save format is PNG; any other format
                // gives false.
                var isPng = Settings.Default.FileFormatExtension == FileFormatExtension.Png;
                // The tool state that OnEditorClosed saved is fed back here, so the editor reopens
                // with the last colour, width, shadow and tool. The is*set flags report which
                // upload services can upload right now.
                var inputProperties = new EditorInputProperties
                {
                    shapeColor = Settings.Default.Editor_Color,
                    hasShadow = Settings.Default.Editor_IsHasShadow,
                    lineWidth = Settings.Default.Editor_LineWidth,
                    wholeImageShadow = Settings.Default.Editor_IsAddShadowToPicture,
                    lastUsedTool = Settings.Default.Editor_LastUsedTool,
                    forceAngle = Settings.Default.Editor_IsForceAngle,
                    isGarsatraSet = GarsatraUploader.Instance.IsAbleToUpload,
                    isSFTPset = SFTPUploader.Instance.IsAbleToUpload,
                    isFTPset = FTPUploader.Instance.IsAbleToUpload,
                    isFTPSset = FTPSUploader.Instance.IsAbleToUpload,
                    isWebDAVset = WebDAVUploader.Instance.IsAbleToUpload,
                    isAmazonS3set = AmazonS3Uploader.Instance.IsAbleToUpload,
                    isAmazonS3Compatibleset = S3CompatibleUploader.Instance.IsAbleToUpload
                };

                var responders = new Responders
                {
                    onEditorClose = OnEditorClosed,
                    onPrintImage = OnPrintImage,
                    onOpenInExternalEditor = OnOpenExternal,
                    onSaveImage = OnSaveImage,
                    onUploadImage = OnUploadImage,
                    onEditorSecondScreenshot = OnAddScreenshot,
                    onShowSettingsWindow = OnShowSettingsWindow
                };

                // The returned int is handed to LoadAndSetFolders so that the folder list reaches
                // this editor.
                var intPtr = Editor.ShowEditor(
                    _Picture, pathOfExternalEditor,
                    _Title.Name, Resources.DroidSans_Bold,
                    Resources.DroidSansFallback, language,
                    isCloseOnShareOrSave, isPng, inputProperties, responders, _Advising);

                // The folders are requested only after the editor is shown, so they are filled in
                // whenever the request completes.
                LoadAndSetFolders(intPtr);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "ShowEditor", e);
                NotificationManager.ShowSimpleText(SHOW_EDITOR_EXCEPTION_MESSAGE);
            }
        }

        /// <summary>
        /// Tells the user to log in and opens the account window. It always returns true.
        /// </summary>
        private bool OnShowSettingsWindow()
        {
            NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
            WindowsManager.ShowAccountWindow();
            return true;
        }

        private static string GetPathOfExternalEditor()
        {
            try
            {
                // The ?. operator gives null when there is no default app. Exceptions are logged
                // and also give null, so the editor still opens, just without an external editor
                // path.
                return Settings.Default.ExternalEditorCollection.DefaultApp?.ComponentPath;
            }
            catch(Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "GetPathOfExternalEditor", e);
                return null;
            }
        }

        /// <summary>
        /// parIndex is the value returned by Editor.ShowEditor.
        /// </summary>
        private static void LoadAndSetFolders(int parIndex)
        {
            try
            {
                var command = new LoadFoldersCommand();
                // The handler runs only if LoadFoldersCommand raises CommandFinished, which it
                // does only after a successful folder request. That can happen after this method
                // has returned, so the handler has its own try/catch instead of relying on the
                // outer one.
                command.CommandFinished += (obj, ea) =>
                {
                    try
                    {
                        // Event args of any other type are ignored.
                        var loadFoldersEnd = ea as LoadFoldersEnd;
                        if( loadFoldersEnd == null ) return;
                        // Each folder becomes a pair of its Identity and its ToString display
                        // text.
                        var foldersList = loadFoldersEnd.Folders
                            .Select(f => new Tuple<string, string>(f.Identity, f.ToString())).ToList();
                        Editor.SetGarsatraFolders(parIndex, foldersList);
                    }
                    catch( Exception e )
                    {
                        LogManager.WriteExceptionToLog( "EditorOpenCommand", "LoadAndSetFolders", e );
                    }
                };
                command.Execute();
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "LoadAndSetFolders", e);
            }
        }

        private static void OnEditorClosed(EditorOutput parOutput)
        {
            try
            {
                Settings.Default.Editor_IsHasShadow         = parOutput.hasShadow;
                Settings.Default.Editor_LineWidth           = parOutput.lineWidth;
                Settings.Default.Editor_Color               = parOutput.shapeColor;
                Settings.Default.Editor_IsAddShadowToPicture= parOutput.wholeImageShadow;
                Settings.Default.Editor_LastUsedTool        = parOutput.lastUsedTool;
                // Settings are saved before the image is written. A failure in SaveLastImage,
                // including its null-argument exceptions, therefore still keeps the tool state,
                // and those exceptions are logged by the catch below.
                Settings.Default.Save();

                SaveLastImage(parOutput.lastImage,parOutput.imageTitle);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "OnEditorClosed", e);
            }
        }

        /// <summary>
        /// Writes into %LocalAppData%\&lt;app name&gt;\LastScreenshot. The title goes to
        /// last.title, which is overwritten each time, and the image is saved under the name "last"
        /// through MediaHelper.ImageToFile.
        /// </summary>
        private static void SaveLastImage(BitmapSource source, string title)
        {
            // These checks sit outside the try, so their exceptions reach the caller instead of
            // the log below.
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (string.IsNullOrEmpty(title)) throw new ArgumentNullException(nameof(title));

            try
            {
                var folderPath = Path.Combine(
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        AssemblyHelper.GetAppName), SAVE_LAST_IMAGE_LAST_SCREENSHOT_FOLDER);

                // CreateDirectory also creates any missing parent folders.
                if(!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);

                File.WriteAllText(Path.Combine(folderPath, "last.title"), title);
                MediaHelper.ImageToFile(source, "last", folderPath, true);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "SaveLastImage", e);
            }
        }

        /// <summary>
        /// Printing errors are only logged. The result is false whether printing worked or not.
        /// </summary>
        private bool OnPrintImage(BitmapSource parImage, string parTitle)
        {
            try
            {
                var command = new PrintCommand(parImage, parTitle);
                command.Execute();
            }
            catch( Exception e )
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "OnPrintImage", e);
            }

            return false;
        }

        private bool OnOpenExternal(string parFileName)
        {
            try
            {
                // For an empty name or a file that doesn't exist, this logs the name and returns
                // false without starting anything.
                if( string.IsNullOrEmpty( parFileName ) || !File.Exists( parFileName ) )
                {
                    LogManager.WriteMessageToLog("EditorOpenCommand", "OnOpenExternal", parFileName + ON_OPEN_EXTERNAL_FILE_NAME_DOES_NOT_EXIST_MESSAGE);
                    return false;
                }

                // DefaultApp is not null-checked here. If it is null, the exception goes to the
                // catch below and the method returns false.
                GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics(GOOGLE_ANALYTICS_CATEGORY, GOOGLE_ANALYTICS_ACTIONS,
                    Settings.Default.ExternalEditorCollection.DefaultApp.FriendlyName);

                // PathToExecute is a format string with {0} standing for the file. Unbalanced
                // braces in it make Format throw, which is also caught below.
                var arg = string.Format( Settings.Default.ExternalEditorCollection.DefaultApp.PathToExecute, parFileName );
                // The first pattern accepts a whole command that is a single executable, bare or
                // in quotes, with .exe matched case-insensitively. For example,
                // "C:\Tools\paint.exe" is started with no arguments.
                var reg = new Regex( @"^(?<name>.+\.(?i:exe))$|^\""(?<name>.+\.(?i:exe))\""$" );
                var matchCollection = reg.Match( arg );
                if( matchCollection.Success )
                {
                    var fileName = matchCollection.Groups[ON_OPEN_EXTERNAL_EXEC_NAME].Value;
                    Process.Start( fileName );
                }
                else
                {
                    // The second pattern splits the executable from its arguments at a space after
                    // ".exe". For "C:\Tools\paint.exe" "C:\tmp\a.png" with quotes, the first
                    // alternative fails because a quote, not a space, follows .exe. The quoted
                    // alternative then gives the name C:\Tools\paint.exe and the args
                    // "C:\tmp\a.png", with the quotes kept. If neither pattern matches, the whole
                    // string goes to Process.Start as one file name.
                    var reg2 = new Regex( @"^(?<name>.+\.(?i:exe)) (?<args>.+)$|^\""(?<name>.+\.(?i:exe))\"" (?<args>.+)$" );
                    matchCollection = reg2.Match( arg );
                    if( matchCollection.Success )
                    {
                        var fileName = matchCollection.Groups[ON_OPEN_EXTERNAL_EXEC_NAME].Value;
                        var args     = matchCollection.Groups[ON_OPEN_EXTERNAL_EXEC_ARGS].Value;
                        Process.Start( fileName, args );
                    }
                    else Process.Start( arg );
                }

                // Returns true once a process start was requested.
                return true;
            }
            catch( Exception e )
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "OnOpenExternal", e);
                return false;
            }

        }


        private bool OnSaveImage(BitmapSource parImage, string parTitle)
        {
            try
            {
                var isClose  = false;
                // The file title is stamped with local time.
                var fileName = new FileTitle( parTitle, DateTime.Now );

                var command = new SaveCommand( parImage, fileName, true );
                // isClose becomes true only when the save reports IsSaved and the
                // close-on-share-or-save setting is on. It becomes the return value only if
                // CommandFinished fires before Execute returns; otherwise false is returned.
                command.CommandFinished += (sender,args) =>
                                               {
                                                   if( ((SaveCommandEventArgs) args).IsSaved )
                                                       isClose = Settings.Default.Editor_IsCloseOnShareOrSave;
                };
                command.Execute();

                return isClose;
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("EditorOpenCommand", "OnSaveImage", e);
            }

            return false;
        }

        private bool OnUploadImage(BitmapSource source, string title, UploadInfo args)
        {
            try
            {
                if (source == null) throw new ArgumentNullException(nameof(source));

                // The uploader is chosen by args.target.
                var uploader = UploadManager.GetUploader(args.target);

                // If this service can't upload, the method opens the account window, shows a
                // log-in notice and returns false.
                if( !uploader.IsAbleToUpload )
                {
                    WindowsManager.ShowAccountWindow();
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_YouHaveToLogIn);
                    return false;
                }

                // Writes the image to a file named from the title, with invalid characters
                // corrected and the length capped at 50. This file is what gets uploaded.
                var filePath    = MediaHelper.ImageToFile(source, NameFormatter.CorrectInvalidCharactersAndLength(title, 50));
                // A null or empty folderId uses generic parameters; otherwise the upload targets
                // that Garsatra folder.
                var uploadParameters = string.IsNullOrEmpty( args.folderId )
                                       ? new UploadParameters( filePath )
                                       : new GarsatraUploadParameters( filePath, args.folderId );
                // After a successful upload the image file is deleted, and any failure to delete
                // it is ignored.
                Action<UploadSuccessResult> uploadSuccess = usr =>
                                                                {
                                                                    try
                                                                    {
                                                                        File.Delete(filePath);
                                                                    }
                                                                    catch { }
                                                                };

                // On failure, if close-on-share is set (the case in which this method returned
                // true), the same picture is opened in a new editor. The new editor gets a fresh
                // title and the original area hint.
                Action uploadFail = () =>
                                        {
                                            try
                                            {
                                                if (Settings.Default.Editor_IsCloseOnShareOrSave)
                                                {
                                                    var command = new EditorOpenCommand(source, new FileTitle(title, DateTime.UtcNow), _Advising);
                                                    command.Execute();
                                                }
                                            }
                                            catch { }
                                        };

                UploadManager.Upload(uploader, uploadParameters,uploadSuccess,uploadFail);

                // This is returned right after the upload starts, before its outcome is known.
                return Settings.Default.Editor_IsCloseOnShareOrSave;
            }
            catch (Exception e)
            {
                // A null source, null args or a file error ends here, and the result is false.
                LogManager.WriteExceptionToLog(e);
            }

            return false;
        }

        /// <summary>
        /// Light mode uses the snipping tool and every other mode uses the crop overlay. If
        /// starting either one fails, a screenshot-failure notice is shown and the method returns
        /// false.
        /// </summary>
        private bool OnAddScreenshot(int parIndex)
        {
            try
            {
                switch (Settings.Default.SnippingToolMode)
                {
                    case SnippingToolMode.Light:
                        return ProcessLightShot(parIndex);
                    default:
                        return ProcessDefaultShot(parIndex);
                }
            }
            catch (Exception e)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailScreenshot);
                LogManager.WriteExceptionToLog("EditorOpenCommand", "OnAddScreenshot", e);
            }

            return false;
        }

        private bool ProcessLightShot(int parIndex)
        {
            var tool = SnippingTool.GetInstance();
            // If a snip is already in progress, this returns false without starting another one.
            if( tool.IsSnipping ) return false;

            // A null source skips adding the image. ShowEditorAfterCrop runs in every case, in its
            // own try, so a failure to add the image still brings the editor back.
            tool.StartSnip((source, rect) =>
            {
                try
                {
                    if (source != null)
                    {
                        Editor.SetAdditionalImage(parIndex, source);
                        // The selected area is stored in Settings for later use; it is not saved
                        // to disk here.
                        Settings.Default.Screenshot_LastArea = rect;
                    }

                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessLightShot", e);
                }

                try
                {
                    Editor.ShowEditorAfterCrop(parIndex);
                }
                catch (Exception exception)
                {
                    LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessLightShot", exception);
                }
            }, false);

            // True means the snip was started, not that an image was added.
            return true;
        }

        private bool ProcessDefaultShot(int parIndex)
        {
            var cropParam = new CropProperties
            {
                doHighlightWindows      = Settings.Default.CropProperties.IsHighlightWindow,
                isHintVisible           = Settings.Default.CropProperties.IsShowTooltip,
                isMagnifierVisible      = Settings.Default.CropProperties.IsShowMagnifier
            };
            var magnifierToolTip = LanguageManager.Instance.Crop_MagnifierHint;
            // The last argument shows a notification containing the colour the overlay reports as
            // copied.
            CropManager.StartCrop(cropResult =>
            {
                try
                {
                    // A cancel leaves the editor's image unchanged but still reaches
                    // ShowEditorAfterCrop below.
                    if (cropResult.result != CropResultType.Cancel)
                    {
                        Editor.SetAdditionalImage(parIndex, cropResult.bitmap);
                        // areaInfo holds the corner coordinates, and width and height are max
                        // minus min. For example, xMin 100, yMin 50, xMax 400, yMax 250 gives
                        // Int32Rect(100, 50, 300, 200).
                        var rect = new Int32Rect(cropResult.areaInfo.xMin, cropResult.areaInfo.yMin,
                            cropResult.areaInfo.xMax - cropResult.areaInfo.xMin,
                            cropResult.areaInfo.yMax - cropResult.areaInfo.yMin);
                        Settings.Default.Screenshot_LastArea = rect;
                    }
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessDefaultShot", e);
                }

                try
                {
                    Editor.ShowEditorAfterCrop(parIndex);
                }
                catch (Exception exception)
                {
                    LogManager.WriteExceptionToLog("EditorOpenCommand", "ProcessDefaultShot", exception);
                }
            }, cropParam, magnifierToolTip, false, color => NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_ColorCopied,color)));
            return true;
        }
    }
}
