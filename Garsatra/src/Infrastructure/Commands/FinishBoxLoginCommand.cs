/*
 * Keeps the URL it was built with and, through ExecuteInMainThread, passes it to
 * BoxUploader.Instance.FinishLogin to complete the Box sign-in.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Storages.Box;

namespace Garsatra.Infrastructure.Commands
{
  public class FinishBoxLoginCommand : MainCommand
  {
    private readonly string _url;

    public FinishBoxLoginCommand(string url)
    {
      _url = url;
    }

    protected override void ImplementCommand()
    {
      ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
      BoxUploader.Instance.FinishLogin(this._url);
    }
  }
}
