using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Views.Windows;

namespace Garsatra.Infrastructure.Commands;

public class PrintCommand : MainCommand
{
    private readonly BitmapSource pictureToPrint;
        private readonly string title;

    /// <summary>
    /// Initializes a <see cref="PrintCommand"/> instance.
    /// </summary>
    /// <param name="source"><see cref="BitmapSource"/> to print.</param>
    public PrintCommand(BitmapSource source, string theTitle)
    {
        pictureToPrint = source;
        title = theTitle;
    }

    protected override void ImplementCommand()
    {
        ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
            PrintWindow win = new PrintWindow(pictureToPrint, title);
        win.Show();
    }
}
