/*
 * Shows the trial-ended alert once, with a button that opens the store page and one to continue.
 * If the app is not idle, the alert is shown at once on the main thread. Otherwise the command
 * waits for the state-change event and shows it when the app leaves idle. After the alert is
 * shown, the key "Trial end" is added to a JSON list kept in settings, so later runs skip it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Properties;
using Newtonsoft.Json;

namespace Garsatra.Infrastructure.Commands.Alert
{
	internal class ShowTrialEndAlertCommand : MainCommand
	{
		/// <summary>
		/// Static and shared by all instances; it blocks repeat runs. After an immediate show it
		/// stays set, while the deferred path clears it once the alert is shown.
		/// </summary>
		private static bool alreadyShows;

		protected override void ImplementCommand()
		{
			if (alreadyShows)
			{
				return;
			}
			alreadyShows = true;
			if (!TriggersHelper.IsGarsatraIdle)
			{
				ExecuteInMainThread(ShowAlertWindow);
			}
			else
			{
				TriggersHelper.GarsatraStateChanged += TriggersHelper_GarsatraStateChanged;
			}
		}

		private void TriggersHelper_GarsatraStateChanged(object sender, EventArgs e)
		{
			// The handler unsubscribes before showing, so one state change leads to at most one
			// alert.
			if (TriggersHelper.IsGarsatraIdle == false)
			{
				TriggersHelper.GarsatraStateChanged -= TriggersHelper_GarsatraStateChanged;
				ExecuteInMainThread(ShowAlertWindow);
				alreadyShows = false;
			}
		}

		private void ShowAlertWindow()
		{
			if (!LicenseManager.TrialAccount)
			{
				return;
			}

			// A JSON null in the setting becomes an empty list.
			var shownAlerts = JsonConvert.DeserializeObject<List<string>>(Properties.Settings.Default.ShowedOtn) ?? new List<string>();
			if (shownAlerts.Contains("Trial end"))
			{
				return;
			}

			AlertManager.CreateAlert(Strings.TrialAlert_TitleEnded, Strings.TrialAlert_Ended, Strings.TrialAlert_CanContinue)
				.WithAcceptButton(Strings.TrialAlert_BuySub, () => { Process.Start(new ProcessStartInfo("https://store.example/pay") { UseShellExecute = true }); })
				.WithCancelButton(Strings.TrialAlert_ContinueButton).ShowDialog();

			shownAlerts.Add("Trial end");
			Properties.Settings.Default.ShowedOtn = JsonConvert.SerializeObject(shownAlerts);
			Properties.Settings.Default.Save();
		}
	}
}
