using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Infrastructure.Commands;

public class EditorOpenCommand : MainCommand
{
    private readonly BitmapSource _image;
    private readonly string _title;
    private readonly string _filePath;

    public EditorOpenCommand(BitmapSource source, string title)
    {
        _image = source;
        _title = title;
    }

    public EditorOpenCommand(string path)
    {
        _filePath = path;
    }

    protected override void ImplementCommand()
    {
        if (CheckDelayedImplementation())
        {
            return;
        }

        ExecuteInMainThread(MainThreadProc);

        RaiseCommandFinished();
    }

    private void MainThreadProc()
    {
        if (string.IsNullOrWhiteSpace(_filePath))
        {
            var cmd = new OpenNativeEditorCommand(_image, _title);
            cmd.Execute();
        }
        else
        {
            var cmd = new OpenNativeEditorCommand(_filePath);
            cmd.Execute();
        }
    }
}
