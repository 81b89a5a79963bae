/*
 * Lets other processes of the app hand work to the running main window through Windows messages.
 * The main window handle is saved as text in window.hwnd inside a DataExchange folder under local
 * application data, and senders read it back to know where to post. MessageServer hooks the main
 * window's message procedure. WM_HOTKEY messages run callbacks registered per HotKey. The app-wide
 * registered message carries an AppDataExchangeCommand in wParam and an integer in lParam, usually
 * the number of a response file, and is turned into the matching command. Init must run after the
 * window has a native handle, or no hook is installed.
 */
using System.IO;
using System.Windows;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Storages.Garsatra.API.File;
using Garsatra.Views.UserControls;
using Garsatra.UI.Controls;

namespace Garsatra.Services.AppDataExchange
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Interop;
    using Managers.Logger;
    using Environment = System.Environment;

    public static class AppDataExchangeConstant
    {
        private const string DataExchangeFolder = "DataExchange";

        /// <summary>
        /// Built as local application data, then the app name, then DataExchange. The folder is
        /// created on any read that finds it missing, so callers can write into it directly.
        /// </summary>
        public static string PathToExchangeDirectory
        {
            get
            {
                var path = System.IO.Path.Combine(System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName),
                    DataExchangeFolder);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// Sender and receiver both register this name with RegisterWindowMessage, which returns
        /// the same id for the same name in every process; that shared id is how they agree on the
        /// message.
        /// </summary>
        public static string AppMessageName = "WM_GARSATRA_SERVICE";
    }

    /// <summary>
    /// Stores and loads the main window handle through a file so that another process can find the
    /// window to post to.
    /// </summary>
    public class MainWindowManager
    {
        private static string GetFilePath()
        {
            return System.IO.Path.Combine(AppDataExchangeConstant.PathToExchangeDirectory, "window.hwnd");
        }

        /// <summary>
        /// Writes the handle as one decimal line, replacing any earlier file; any error is
        /// swallowed and nothing is reported.
        /// </summary>
        public static void SaveMainWindwHandle(int handle)
        {
            try
            {
                using (var sw = new StreamWriter(GetFilePath()))
                {
                    sw.WriteLine(handle);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero when the file is missing, empty or unparsable. Convert.ToInt32 gives
        /// 0 for the null that ReadLine returns on an empty file.
        /// </summary>
        public static IntPtr GetMainWindowHandle()
        {
            var handle = IntPtr.Zero;

            try
            {
                var filePath = GetFilePath();
                if (File.Exists(filePath))
                {
                    using (var sr = new StreamReader(filePath))
                    {
                        // The handle goes through Int32, matching the int that SaveMainWindwHandle
                        // writes.
                        handle = new IntPtr(Convert.ToInt32(sr.ReadLine()));
                    }
                }
            }
            catch
            {
                handle = IntPtr.Zero;
            }

            return handle;
        }
    }

    /// <summary>
    /// Receives hotkeys and cross-process commands on the main window's message loop.
    /// </summary>
    public static class MessageServer
    {
        #region Fields

        /// <summary>
        /// The Windows WM_HOTKEY message id.
        /// </summary>
        private const int WmHotkey = 0x0312;

        /// <summary>
        /// Id of the registered app message; zero until Init runs.
        /// </summary>
        private static int _message;

        /// <summary>
        /// One callback per hotkey; registering the same hotkey again replaces its callback.
        /// </summary>
        private static readonly Dictionary<HotKey, HotKeyAction> Actions = new Dictionary<HotKey, HotKeyAction>();

        public delegate void HotKeyAction();

        #endregion

        #region Public methods        

        /// <summary>
        /// The message is registered before the hook is added, so _message already holds the real
        /// id when WindowProc first runs.
        /// </summary>
        public static void Init(System.Windows.Window wnd)
        {
            RegisterMessage();
            RegisterHook(wnd);
        }

        public static void RegisterCallback(HotKey hotkey, HotKeyAction action)
        {
            Actions[hotkey] = action;
        }

        public static void UnregisterCallback(HotKey hotkey)
        {
            if (Actions.ContainsKey(hotkey))
                Actions.Remove(hotkey);
        }

        #endregion

        #region Local methods

        private static void RegisterMessage()
        {
            _message = (int) NativeHelper.RegisterWindowMessage(AppDataExchangeConstant.AppMessageName);
        }

        private static void RegisterHook(System.Windows.Media.Visual wnd)
        {
            // FromVisual yields an HwndSource only once the window has a native handle; otherwise
            // the hook is silently skipped, and no hotkeys or commands arrive.
            var source = PresentationSource.FromVisual(wnd) as HwndSource;
            if (source != null)
                source.AddHook(WindowProc);
        }

        /// <summary>
        /// Never sets handled and returns zero on every path, so messages also reach the window's
        /// other handlers.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hWnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Hotkeys are ignored while HotkeyControl.IsAnyAssigning is true.
            if (message == WmHotkey && !HotkeyControl.IsAnyAssigning && !HotkeyControl.IsAnyAssigning)
            {
                // For WM_HOTKEY, wParam holds the id given when the hotkey was registered; here it
                // is read as a HotKey value.
                HotKey hotKey = (HotKey) (int) wParam;
                if (!Actions.ContainsKey(hotKey))
                    return IntPtr.Zero;
                // A null callback stored for a hotkey is skipped by the null-conditional call.
                Actions[hotKey]?.Invoke();
            }
            else if (message == _message)
            {
                // App messages go to the overload that decodes their wParam and lParam.
                WindowProc(wParam, lParam);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads wParam as the command and lParam as its integer argument. For the response-file
        /// commands that integer is the number returned by SaveResponse. A command not listed in
        /// the switch does nothing. An exception from a command is logged here and does not escape
        /// into the message loop.
        /// </summary>
        private static void WindowProc(IntPtr wParam, IntPtr lParam)
        {
            try
            {
                var cmd = (AppDataExchangeCommand) (int) wParam;
                var val = (int) lParam;

                switch (cmd)
                {
                    case AppDataExchangeCommand.CommandShowFirstInstanceMessage:
                        var updateCommand = new CallSecondInstanceCommand();
                        updateCommand.Execute();
                        break;
                    case AppDataExchangeCommand.CommandReceiveResnapResponse:
                        var resnapCommand = new ResnapCommand(val);
                        resnapCommand.Execute();
                        break;
                    case AppDataExchangeCommand.CommandReceiveAppResponse:
                        var schemeCommand = new PrivitixSchemeCommand(val);
               
                        
                        schemeCommand.Execute();
                        break;
                    case AppDataExchangeCommand.CommandReceiveUploadFile:
                        var uploadFileCommand = new SystemFileUploadCommand(val);
                        uploadFileCommand.Execute();
                        break;
                    case AppDataExchangeCommand.CommandReceiveUploadFolder:
                        var uploadFolderCommand = new SystemFolderUploadCommand(val);
                        uploadFolderCommand.Execute();
                        break;
                        
                    case AppDataExchangeCommand.CommandReceiveOpenWithResponse:

                        // Has its own handler, so a failed open is logged with this class and
                        // method name, and the outer catch is not reached.
                        try
                        {
                            var filePath = OpenWithResponseManager.ReadResponse(val);
                            var editorOpenCommand = new EditorOpenCommand(filePath);
                            editorOpenCommand.Execute();
                        }
                        catch (Exception ex)
                        {
                            LogManager.WriteExceptionToLog("MessageServer", "WindowProc", ex, "");
                        }
                        
                        break;
                    case AppDataExchangeCommand.CommandCopyToClipboard:
                        CopyToClipboard(val);
                        break;
                    case AppDataExchangeCommand.CommandOpenInExternalEditor:
                        OpenInExternalEditor(val);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex, "");
            }
        }

        /// <summary>
        /// async void: WindowProc cannot await it, so every error must be caught inside.
        /// </summary>
        private static async void CopyToClipboard(int fileNumber)
        {
            // A new key ties this call's progress indicator to its own HideProgress in finally,
            // which runs on success and failure alike.
            var progressKey = Guid.NewGuid();
            try
            {
                ProgressBarManager.SetProgress(progressKey);
                // Reading a response also deletes its file, so each file number can be read
                // successfully only once.
                var path = CopyToClipboardResponseManager.ReadResponse(fileNumber);
                var imageId = await FileDownloadRequest.Send(path);
                var imageCopied = ClipboardHelper.SetImage(imageId);
                // The notice reflects whether ClipboardHelper set the image; a read or download
                // error shows the load-failed notice below instead.
                NotificationManager.ShowSimpleText(imageCopied ? Strings.Notify_ImageCopiedToTheClipboard : Strings.Notify_FailedOnCopyImageToClipboard);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowSimpleText(Strings.Notify_FailedToLoadImage);
                LogManager.WriteExceptionToLog(ex,"");
            }
            finally
            {
                ProgressBarManager.HideProgress(progressKey);
            }
        }

        /// <summary>
        /// Follows the same pattern as CopyToClipboard, but the downloaded image is opened in an
        /// external editor together with its path.
        /// </summary>
        private static async void OpenInExternalEditor(int fileNumber)
        {
            var progressKey = Guid.NewGuid();
            try
            {
                ProgressBarManager.SetProgress(progressKey);
                var path = OpenInExternalEditorResponseManager.ReadResponse(fileNumber);
				
				// ReadResponse returns empty text when the read fails, and null for an empty file;
				// in that case one more read is made before downloading.
				if (string.IsNullOrEmpty(path))
					path = OpenInExternalEditorResponseManager.ReadResponse(fileNumber);
				
                var imageId = await FileDownloadRequest.Send(path);
                ProcessBitmapDecorator.RunInExternalEditor(imageId, path);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowSimpleText(Strings.Notify_FailedToLoadImage);
                LogManager.WriteExceptionToLog(ex,"");
            }
            finally
            {
                ProgressBarManager.HideProgress(progressKey);
            }
        }
        #endregion
    }
}
