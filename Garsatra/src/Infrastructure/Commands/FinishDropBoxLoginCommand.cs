/*
 * Passes the constructor string to DropBoxUploader.Instance.FinishLogin via ExecuteInMainThread;
 * SafeFireAndForget takes the returned task unawaited, so the command returns before login
 * finishes.
 */
using AsyncAwaitBestPractices;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Storages.DropBox;

namespace Garsatra.Infrastructure.Commands
{
  public class FinishDropBoxLoginCommand : MainCommand
  {
    private readonly string _code;

    public FinishDropBoxLoginCommand(string url)
    {
      _code = url;
    }

    protected override void ImplementCommand()
    {
      ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
      DropBoxUploader.Instance.FinishLogin(_code)
        .SafeFireAndForget();
    }
  }
}
