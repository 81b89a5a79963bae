/*
 * Starts the desktop app from a dictionary of launch parameters. It first checks a single-instance
 * guard, then turns any recognized parameters into response tasks. A second instance may also turn
 * a file path from the command line into a response task. It runs those tasks, waits for them and
 * shuts down. The first instance migrates and saves settings, applies flag parameters, initializes
 * the native layer and main window, and starts the application manager. It then awaits the
 * background services, schedules one-time welcome and tip notifications, checks URL schemes,
 * empties the temp folder and starts the same parameter tasks without awaiting them. Shutdown
 * calls the native shutdown only after startup has set _started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Native;
using Garsatra.Properties;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra.Transport;
using Garsatra.Services.URLScheme;
using Garsatra.ViewModels;
using Garsatra.Views.Windows;
using Garsatra.Views.Windows.Alert;
using Newtonsoft.Json;
using Sentry;

namespace Garsatra
{
	public class GarsatraRun
	{
		/// <summary>
		/// Set only after ApplicationManager.Start returns, so a second instance that exits early
		/// never calls NativeMain.Shutdown.
		/// </summary>
		private bool _started = false;

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		private void Shutdown()
		{
			// Native shutdown errors are swallowed so the guard release and WPF shutdown below
			// still run.
			if (_started)
				try
				{
					NativeMain.Shutdown();
				}
				catch {}
			// Runs on both exits: the second-instance path and whatever calls
			// ApplicationManager.Instance.Shutdown, which Run points at this method.
			OneInstanceProtector.Release();
			Application.Current.Shutdown();
		}

		/// <summary>
		/// The guard check and the parameter tasks come before the branch, so both the
		/// second-instance and the first-instance paths share the same task list.
		/// </summary>
		public async Task Run(Dictionary<string, string> parameters)
		{
			//mainly we need to allow only one instance of app run at same time
			bool cheking_result = OneInstanceProtector.IsAllowedToStart();
			
			// Sentry is set up only for the first instance, so a second instance's errors are
			// written through LogManager alone.
			if (cheking_result)
			{
				LogManager.SentryInit();
			}

			//if there are some parameters from another Garsatra instance
			//we need to send that params and exit
			var tasks = new List<Task>();
			// Each recognized key adds one task to the list rather than running it; RunTasks later
			// calls Start on each.
			if (parameters.ContainsKey("resnap"))
			{
				var task = ResnapResponseManager.PostResponse(ResnapResponseManager.SaveResponse(parameters["resnap"]));
				tasks.Add(task);
			}

			if (parameters.ContainsKey("process"))
			{
				string path = parameters["process"].Replace("garsatraaction://", "");
				// The value, once the scheme prefix is removed, is expected to contain a '/';
				// without one nothing is forwarded. For "name/shot.png" the filename is "shot.png".
				string[] pathParts = path.Split('/');
				string filename = pathParts.Length > 1 ? pathParts[1] : null;

				// The filename is forwarded only when the path begins with the process name. Only
				// the second segment is sent, so "name/a/b" forwards "a".
				if (filename != null && path.StartsWith(ResnapResponseManager.GetProcessName()))
				{
					var task = ResnapResponseManager.PostResponse(ResnapResponseManager.SaveResponse(filename));
					tasks.Add(task);
				}
			}

			if (parameters.ContainsKey("uploadfile"))
			{
				var task = UploadFileResponseManager.PostResponse(UploadFileResponseManager.SaveResponse(parameters["uploadfile"]));
				tasks.Add(task);
			}

			if (parameters.ContainsKey("uploadfolder"))
			{
				var task = UploadFolderResponseManager.PostResponse(UploadFolderResponseManager.SaveResponse(parameters["uploadfolder"]));
				tasks.Add(task);
			}

			if (parameters.ContainsKey("msnapscheme"))
			{
				var task = PrivitixResponseManager.PostResponse(PrivitixResponseManager.SaveResponse(parameters["msnapscheme"]));
				tasks.Add(task);
			}

			// A second instance hands its work to the running one and exits without touching
			// settings or windows.
			if (!cheking_result)
			{
				// With no parameter tasks, a file given as args[1] is sent as an open-with
				// request. Otherwise, or if reading the arguments throws, the first instance is
				// asked to show its already-running message.
				if (!tasks.Any())
				{
					try
					{
						var args = Environment.GetCommandLineArgs();

						if (args.Length > 1 && File.Exists(args[1]))
						{
							var task = OpenWithResponseManager.PostResponse(OpenWithResponseManager.SaveResponse(args[1]));
							tasks.Add(task);
						}
						else
						{
							var task = ResponseManagerBase.PostResponse(AppDataExchangeCommand.CommandShowFirstInstanceMessage);
							tasks.Add(task);
						}
					}
					catch
					{
						var task = ResponseManagerBase.PostResponse(AppDataExchangeCommand.CommandShowFirstInstanceMessage);
						tasks.Add(task);
					}
				}

				// Any task failure is logged and shutdown still follows.
				RunTasks(tasks);
				try
				{
					await Task.WhenAll(tasks);
				}
				catch (Exception e)
				{
					LogManager.WriteExceptionToLog(e);
				}
				Shutdown();
				return;
			}

			//migrate settings to a new version
			if (Settings.Default.IsUpgradeRequired)
			{
				// Old settings are migrated before anything below reads Settings.Default.
				SettingsMigrationHelper.UpgradeFromOldSettings();
			}

			ApplicationSettingsBaseExtension.UpgradeSettings();


			LocalizationHelper.SetupLanguages();

			// Both angle flags may be present; unforceangle is applied last, so it wins.
			if (parameters.ContainsKey("http10"))
				ServiceConstants.IsUseHttp10 = true;

			if (parameters.ContainsKey("forceangle"))
				Settings.Default.Editor_IsForceAngle = true;

			if (parameters.ContainsKey("unforceangle"))
				Settings.Default.Editor_IsForceAngle = false;

			// Saved right away; SuggestLaunchAtStart treats a count of 1 as the first start.
			Settings.Default.NumberOfStarts++;
			Settings.Default.Save();

			ApplicationManager.Instance.Shutdown = Shutdown;

			// Native init failures are swallowed and startup continues.
			try
			{
				NativeMain.Init(Resources.logo_48.GetHicon());
				NativeMain.SetLogger(new GarsatraNativeLogger());
				NativeMain.SetFormatRetriever(new GarsatraFormatIndexRetriever());
			}
			catch
			{
			}

			// The main window is constructed without keeping a reference here.
			new MainWindow();


			//run the app
			var showAdditionalInfo = parameters.ContainsKey("journal");
			ApplicationManager.Instance.Start(showAdditionalInfo);
			_started = true;
			
			//set user for sentry
			if (!string.IsNullOrWhiteSpace(Garsatra.Properties.Garsatra.Default.Email))
			{
				// The Sentry user is attached only when an email is stored; the device hardware ID
				// serves as the user id.
				SentrySdk.ConfigureScope(scope =>
				{
					scope.User = new SentryUser()
					{
						Email = Garsatra.Properties.Garsatra.Default.Email,
						Id = HardwareInfoHelper.GetDeviceHWID()
					};
				});
			}

			AlertManager.InitTrialAlertsShowing();
			NotificationManager.Init();
			// These background initializations are awaited one after another, in this order.
			await Services.NotificationCenter.Init();
			await LicenseManager.InitBackgroundCheckUserPlan();
			await SgsManager.InitBackgroundCheckSgs();
			await UpdaterService.InitBackgroundCheckUpdates();
			await OktaManager.InitBackgroundCheckSettings();
			// This runs before SuggestLaunchAtStart. On the very first launch ShowedOtn lacks
			// "Welcome window", so no tray hint is scheduled until a later start.
			CreateIcon(parameters);
			await SuggestLaunchAtStart();
			// Startup registration is rewritten when the setting is on but the registry entry is
			// missing.
			if (Settings.Default.IsRunAtStartup && !StartupHelper.IsAppAlreadyInStartupSection())
			{
				new WriteStartupInRegistryCommand().Execute();
			}

			CheckGarsatraURLscheme();
			NewExplorerContextMenuManager.RefreshApplicationItems();
			CleanGarsatraTempFolder();
			// The first instance also starts the parameter tasks, without awaiting them.
			RunTasks(tasks);
		}

		private async Task SuggestLaunchAtStart()
		{
			// ShowedOtn holds a JSON list of one-time items already shown; a JSON null becomes an
			// empty list.
			var showedOtn = JsonConvert.DeserializeObject<List<string>>(Settings.Default.ShowedOtn) ?? new List<string>();
			if (!showedOtn.Contains("Welcome window"))
			{
				// Without features the welcome window waits for the first login. The handler
				// removes itself so it shows once, and it saves settings itself because the Save
				// below has already run by then.
				if (!TriggersHelper.IsFeaturesAvailable)
				{
					EventHandler onLoggedIn = null;
					onLoggedIn = (sender, e) =>
					             {
						             new WelcomeWindow().Show();
						             showedOtn.Add("Welcome window");
						             Settings.Default.ShowedOtn = JsonConvert.SerializeObject(showedOtn);
						             LoginManager.OnLoggedIn -= onLoggedIn;
						             Settings.Default.Save();
					             };
					LoginManager.OnLoggedIn += onLoggedIn;
				}
				else
				{
					var window = new WelcomeWindow();
					window.Show();
					showedOtn.Add("Welcome window");
					Settings.Default.ShowedOtn = JsonConvert.SerializeObject(showedOtn);
				}
			}

			if (TriggersHelper.IsNeedToLogin)
			{
				WPFContextMenuWindow.GetInstance().ShowMenu();
			}

			// 1111-11-11 marks an install date that has not been set yet, so the dates are stamped
			// only once.
			if (Settings.Default.InstallDate == new DateTime(1111, 11, 11))
			{
				Settings.Default.InstallDate = DateTime.Today;
				Settings.Default.EventlogMergingDate = DateTime.UtcNow;
			}

			Settings.Default.Save();

			//send data to dataHub only if it`s first start
			if (Settings.Default.NumberOfStarts > 1)
			{
				// NumberOfStarts was incremented in Run, so only a value of 1 reaches the
				// first_run event below.
				return;
			}

			await DataHubRequest.Send("first_run", new Dictionary<string, object>()
				                                       {
					                                       { "auto_run", Settings.Default.IsRunAtStartup }
				                                       });
			Settings.Default.Save();
		}

		private void CreateIcon(IReadOnlyDictionary<string, string> parameters)
		{
			// Nothing is scheduled until the welcome window has been recorded as shown.
			var showedOtn = JsonConvert.DeserializeObject<List<string>>(Settings.Default.ShowedOtn) ?? new List<string>();

			if (!showedOtn.Contains("Welcome window"))
			{
				return;
			}

			var isAutorun = parameters.ContainsKey("osrun");
			// Launches flagged osrun get no hint.
			if (Settings.Default.IsShowHintOnAppStart && !isAutorun)
			{
				Action notifHandler;

				// The default welcome comes first, then the referral note on a later start. After
				// both are recorded, a random tip is shown on each start.
				if (!showedOtn.Contains("Default welcome"))
				{
					notifHandler = () =>
					               {
						               StringBuilder sb = new StringBuilder();
						               sb.Append(Strings.Main_StartupBalloonMain);
									   sb.AppendLine();
						               // Each hotkey line is appended only when that hotkey is
						               // set.
						               if (Settings.Default.Hotkey_CropArea != null)
						               {
							               sb.Append(string.Format(Strings.Main_StartupBalloonCrop, Settings.Default.Hotkey_CropArea));
						               }
						               if (Settings.Default.Hotkey_CropFullscreen != null)
						               {
							               sb.Append(string.Format(Strings.Main_StartupBalloonFull, Settings.Default.Hotkey_CropFullscreen));
						               }				                   
						               NotificationManager.ShowSimpleText(sb.ToString());
						               showedOtn.Add("Default welcome");
						               Settings.Default.ShowedOtn = JsonConvert.SerializeObject(showedOtn);
					               };
				}
				else if (!showedOtn.Contains("Refferal welcome"))
				{
					notifHandler = () =>
					               {
						               NotificationManager.ShowSimpleText(Strings.NotifText_referral, null,
							               3000,
							               () => { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/articles/referral-program") { UseShellExecute = true }); },
							               Strings.NotifImage_referral);
						               showedOtn.Add("Refferal welcome");
						               Settings.Default.ShowedOtn = JsonConvert.SerializeObject(showedOtn);
					               };
				}
				else
				{
					notifHandler = () =>
					               {
						               GetRandomNotif(out string text, out string imageUri, out Action action);
						               NotificationManager.ShowSimpleText(text, null, 3000, action, imageUri);
					               };
				}

				EventHandler onLoggedIn = null;
				// After login, or at once when features are available, a 5-second System.Timers
				// timer shows the notification on a thread-pool thread. It stops itself after the
				// first Elapsed, so the notification fires once.
				onLoggedIn = (sender, e) =>
				             {
					             var timer = new Timer(TimeSpan.FromSeconds(5).TotalMilliseconds);
					             timer.Elapsed += (a, ss) =>
					                              {
						                              notifHandler?.Invoke();
						                              timer.Stop();
					                              };
					             timer.Start();

					             LoginManager.OnLoggedIn -= onLoggedIn;
				             };

				if (!TriggersHelper.IsFeaturesAvailable)
				{
					LoginManager.OnLoggedIn += onLoggedIn;
				}
				else
				{
					// Called directly with null sender and args.
					onLoggedIn(null, null);
				}
			}
		}

		private void GetRandomNotif(out string text, out string imageUri, out Action action)
		{
			// Next(0, 4) returns 0 to 3, so each value has a case.
			switch (new Random().Next(0, 4))
			{
				case 0:
					text = Strings.NotifText_brush;
					imageUri = Strings.NotifImage_brush;
					action = () => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/articles/highlight-text") { UseShellExecute = true });
					return;
				case 1:
					text = Strings.NotifText_dropzone;
					imageUri = Strings.NotifImage_dropzone;
					action = () => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/articles/dropzone") { UseShellExecute = true });
					return;
				case 2:
					text = Strings.NotifText_hotkey;
					imageUri = Strings.NotifImage_hotkey;
					action = () => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/articles/hotkeys") { UseShellExecute = true });
					return;
				case 3:
					text = Strings.NotifText_timer;
					imageUri = Strings.NotifImage_timer;
					action = () => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/articles/capturing-dynamic-elements") { UseShellExecute = true });
					return;
			}
			// The switch has no default, so the out parameters need this final assignment to be
			// definitely assigned.
			text = Strings.NotifText_brush;
			imageUri = Strings.NotifImage_brush;
			action = () => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/articles/highlight-text") { UseShellExecute = true });
		}

		private void CheckGarsatraURLscheme()
		{
			// Each of the three URL schemes is checked and corrected against the current
			// executable path.
			var commonScheme = new CommonURLScheme(AssemblyHelper.GetPathToExe);
			commonScheme.CheckAndCorrect();

			var privitixScheme = new PrivitixURLScheme(AssemblyHelper.GetPathToExe);
			privitixScheme.CheckAndCorrect();

			var actionScheme = new GarsatraActionURLScheme(AssemblyHelper.GetPathToExe);
			actionScheme.CheckAndCorrect();
		}

		private void CleanGarsatraTempFolder()
		{
			var dir = ApplicationManager.GetTempFolder();
			ClearDir(dir);
		}

		/// <summary>
		/// Deletes only top-level files and leaves subfolders. The first failed delete ends the
		/// loop and is logged, leaving the remaining files in place.
		/// </summary>
		private static void ClearDir(string directoryPath)
		{
			try
			{
				if (Directory.Exists(directoryPath))
				{
					foreach (var file in Directory.GetFiles(directoryPath))
					{
						File.Delete(file);
					}
				}
			}
			catch (Exception exc)
			{
				LogManager.WriteExceptionToLog("GarsatraRun", "ClearDir", exc);
			}
		}

		private static void RunTasks(IEnumerable<Task> tasks)
		{
			foreach (var task in tasks)
			{
				try
				{
					// Task.Start throws for a task that is already running or finished; that is
					// logged and the loop moves on.
					task.Start();
				}
				catch (Exception e)
				{
					LogManager.WriteExceptionToLog(e);
				}
			}
		}
	}
}
