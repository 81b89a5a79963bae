using System;
using System.IO;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Views.Windows;

namespace Garsatra.Infrastructure.Commands;

public class OpenLastImageEditorCommand : MainCommand
{
    protected override void ImplementCommand()
    {
        ExecuteInMainThread(ShowEditorExecute);
    }

    private static void ShowEditorExecute()
    {
        try
        {
            WPFContextMenuWindow.GetInstance().HideMenu();
            var currentDirectory = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName), "LastScreenshot");
            if (!Directory.Exists(currentDirectory))
            {
                Directory.CreateDirectory(currentDirectory);
            }
            var image = Path.Combine(currentDirectory, "last.png");
            var title = Path.Combine(currentDirectory, "last.title");

            if (!File.Exists(image))
            {
                return;
            }

            var titleData = "";
            using (var sreader = new StreamReader(title))
            {
                titleData = sreader.ReadLine();
            }

            using (var fileStream = new FileStream(image, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var bitmap = (PngBitmapDecoder)BitmapDecoder.Create(fileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                new EditorOpenCommand(bitmap.Frames[0], titleData).Execute();
            }
        }
        catch (Exception ex)
        {
            LogManager.WriteExceptionToLog(nameof(OpenLastImageEditorCommand), ex);
            NotificationManager.ShowSimpleText(Strings.Notify_FailShowGarsatra);
        }
    }
}
