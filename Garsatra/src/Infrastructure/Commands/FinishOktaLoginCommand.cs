/*
 * Completes the Okta sign-in by handing the stored URL to OktaManager.FinishLogin inside
 * ExecuteInMainThread; the task runs fire-and-forget, so ImplementCommand does not wait for it.
 */
using AsyncAwaitBestPractices;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Managers;

namespace Garsatra.Infrastructure.Commands
{
  internal class FinishOktaLoginCommand : MainCommand
  {
    private readonly string _url;

    public FinishOktaLoginCommand(string url)
    {
      _url = url;
    }

    protected override void ImplementCommand()
    {
      ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
      OktaManager.FinishLogin(_url)
        .SafeFireAndForget();
    }
  }
}
