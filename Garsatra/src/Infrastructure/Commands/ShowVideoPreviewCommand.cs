using System.IO;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Views.Windows.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class ShowVideoPreviewCommand : MainCommand
{
    private readonly string _recordPath = null;
    public ShowVideoPreviewCommand(string path)
    {
        _recordPath = path;
    }

    protected override void ImplementCommand()
    {
        if (File.Exists(_recordPath))
            ExecuteInMainThread(
                () =>
                {
                    ShowVideoCommandExecute(_recordPath);
                });
    }

    private static void ShowVideoCommandExecute(string path)
    {
        var window = new VideoPreviewWindow(path);
        window.Show();
    }
}
