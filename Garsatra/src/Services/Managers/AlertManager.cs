using System.Diagnostics;
using Garsatra.Infrastructure;
using Garsatra.Infrastructure.Commands.Alert;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Properties;

namespace Garsatra.Services.Managers
{
    /// <summary>
    /// Builds the program's alerts, shown in the WPF alert window, and holds the plan alerts: the
    /// trial end and the commercial use of a free or banned account.
    /// </summary>
    public static class AlertManager
    {
        private static readonly IAlertProvider AlertProvider = new WPFAlertProvider();

        public static AlertParametersBuilder CreateAlert(string title, params string[] text)
        {
            return new AlertParametersBuilder(title, AlertProvider, text);
        }

        /// <summary>
        /// After each plan check, an account whose trial has ended is told so (once, see
        /// ShowTrialEndAlertCommand).
        /// </summary>
        public static void InitTrialAlertsShowing()
        {
            LicenseManager.UpdateSettings += () =>
            {
                if (LicenseManager.TrialAccount)
                    new ShowTrialEndAlertCommand().Execute();
            };
        }

        /// <summary>
        /// Shown on the UI thread while the server reports this device as banned (SgsState.Banned).
        /// </summary>
        public static void ShowCommercialAlert()
        {
            MainCommand.ExecuteInMainThread(() => CreateAlert(Strings.CommercialAlert_Title, Strings.CommercialAlert_Text)
                .WithAcceptButton(Strings.TrialAlert_BuySub, () => Process.Start(new ProcessStartInfo("https://store.example/pay") { UseShellExecute = true }))
                .ShowDialog());
        }
    }
}
