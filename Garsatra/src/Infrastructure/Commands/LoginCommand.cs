/*
 * Forwards the constructor string to LoginManager.FinishBaseLogin through ExecuteInMainThread and
 * leaves the returned task to SafeFireAndForget, so the command does not wait for login.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.Managers;
using System.Net.Http;
using AsyncAwaitBestPractices;

namespace Garsatra.Infrastructure.Commands
{
  public class LoginCommand : MainCommand
  {
    private readonly string _code;

    public LoginCommand(string url)
    {
      _code = url;
    }

    protected override void ImplementCommand()
    {
      ExecuteInMainThread(MainThreadProc);
    }

    private void MainThreadProc()
    {
      LoginManager.FinishBaseLogin(_code)
        .SafeFireAndForget();
    }
  }
}
