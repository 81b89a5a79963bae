/*
 * Opens a WebViewEditor window on either a bitmap with a given title or a file path, whose file
 * name including extension becomes the title. CheckDelayedImplementation can stop the command
 * before anything is shown; otherwise MainThreadProc uses the path constructor whenever _filePath
 * is not blank.
 */
using System.IO;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Views.Windows;
using Strings = Garsatra.Properties.Strings;

namespace Garsatra.Infrastructure.Commands
{
  public class OpenWebViewEditorCommand : MainCommand
  {
    private readonly BitmapSource _image;
    private readonly string _title;
    private readonly string _filePath;

    #region Constructor

    public OpenWebViewEditorCommand(BitmapSource source, string title)
    {
      _image = source;
      _title = title;
    }

    public OpenWebViewEditorCommand(string path)
    {
      _filePath = path;
      _title = Path.GetFileName(path);
    }

    #endregion

    protected override void ImplementCommand()
    {
      if (CheckDelayedImplementation()) return;

      ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
      if (string.IsNullOrWhiteSpace(_filePath))
        new WebViewEditor(_image, _title).Show();
      else
        new WebViewEditor(_filePath, _title).Show();
    }
  }
}
