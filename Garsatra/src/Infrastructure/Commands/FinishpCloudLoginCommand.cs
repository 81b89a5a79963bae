/*
 * Keeps a URL and, through ExecuteInMainThread, hands it to pCloudUploader.Instance.FinishLogin,
 * which finishes the pCloud sign-in with it.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Storages.pCloud;

namespace Garsatra.Infrastructure.Commands
{
  public class FinishpCloudLoginCommand : MainCommand
  {
    private readonly string _url;

    public FinishpCloudLoginCommand(string url)
    {
      _url = url;
    }

    protected override void ImplementCommand()
    {
      ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
      pCloudUploader.Instance.FinishLogin(this._url);
    }
  }
}
