using System;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Views.Windows;

namespace Garsatra.Infrastructure.Commands;

public class ShowEditorFromClipboardCommand : MainCommand
{
    protected override void ImplementCommand()
    {
        ExecuteInMainThread(OpenInEditorExecute);
    }

    public static void OpenInEditorExecute()
    {
        try
        {
            WPFContextMenuWindow.GetInstance().HideMenu();
            var img = ClipboardHelper.GetImage(out var windowTitle);
            if (img == null)
            {
                NotificationManager.ShowSimpleText(Strings.MenuShowEditorFromClipboardError);
                return;
            }
            new EditorOpenCommand(img, NameFormatterHelper.FormatFileName(windowTitle)).Execute();
        }
        catch (Exception ex)
        {
            LogManager.WriteExceptionToLog(ex);
            NotificationManager.ShowSimpleText(Strings.Notify_FailShowGarsatra);
        }
    }
}
