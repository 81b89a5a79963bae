/*
 * Creates a new ContactUsWindow on each execution and calls Show on it, passing the work to
 * ExecuteInMainThread.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Views.Windows.Alert;

namespace Garsatra.Infrastructure.Commands
{
  class ShowContactUsWindowCommand : MainCommand
  {
    protected override void ImplementCommand()
    {
      ExecuteInMainThread(ShowAlertWindow);
    }

    private void ShowAlertWindow()
    {
      var window = new ContactUsWindow();
      window.Show();
    }
  }
}
