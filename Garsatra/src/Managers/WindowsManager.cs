/*
 * Shows the application's windows on the main window's dispatcher thread, so the public Show
 * methods can be called from any thread. Show methods that take an owner store it on the handler
 * first. Each then passes a private TryShow method to ExecuteInMainThread, which calls a
 * WindowHandler or the ShowHotKeyMap callback. Exceptions thrown while dispatching or by the
 * action are logged, not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Garsatra.About;
using Garsatra.AppSettings;
using Garsatra.Logger;
using Garsatra.UI;

namespace Garsatra.Managers
{
	public static class WindowsManager
	{
		public static WindowHandler SettingsHandler = new WindowHandler(typeof(SettingsWindow));
		public static WindowHandler AboutHandler = new WindowHandler(typeof(About.About));
		public static WindowHandler InstalledAppsHandler = new WindowHandler(typeof(AddingExternalEditor));
		/// <summary>
		/// These handlers start null and must be assigned before their Show methods are called.
		/// </summary>
		public static WindowHandler SetAccountFormHandler;
		public static WindowHandler WhatsNewHandler;
		public static WindowHandler SystemsRequirements;
		/// <summary>
		/// Optional callback; while it is unset, ShowHotkeyMapWindow does nothing.
		/// </summary>
		public static Action ShowHotKeyMap;

		public static void ExecuteInMainThread(Action action)
		{
			// Without a main window there is no dispatcher to use, so the action is dropped
			// without logging.
			if (Application.Current.MainWindow == null)
				return;
			try
			{
				// Invoke blocks the caller until the action has run on the UI thread; the object
				// argument is always null and unused.
				Application.Current.MainWindow.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<object>(obj =>
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						// Logs the failing method's name, so a window that throws does not reach
						// the caller.
						LogManager.WriteExceptionToLog($"{nameof(ExecuteInMainThread)}[action = {action.Method}]", e);
					}
				}), null);
			}
			catch (Exception e)
			{
				// Covers failures in dispatching itself, apart from the action.
				LogManager.WriteExceptionToLog(nameof(ExecuteInMainThread), e);
			}
		}

		public static void ShowSettingsWindow()
		{
			ExecuteInMainThread(TryShowSettingsWindow);
		}

		public static void ShowFeedbackWindow()
		{
			ExecuteInMainThread(TryShowFeedbackWindow);
		}

		public static void ShowHotkeyWindow()
		{
			ExecuteInMainThread(TryShowHotkeyWindow);
		}

		public static void ShowAccountWindow()
		{
			ExecuteInMainThread(TryShowAccountWindow);
		}

		public static void ShowSetAccountForm()
		{
			ExecuteInMainThread(TryShowSetAccountForm);
		}

		public static void ShowAboutWindow(Window owner = null)
		{
			// The owner is stored before dispatching so the handler has it when ShowWindow runs.
			AboutHandler.SetOwner = owner;
			ExecuteInMainThread(TryShowAboutWindow);
		}

		public static void ShowHotkeyMapWindow()
		{
			ExecuteInMainThread(TryShowHotkeyMapWindow);
		}

		public static void ShowAddingExternalAppWindow(Window owner = null)
		{
			InstalledAppsHandler.SetOwner = owner;
			ExecuteInMainThread(TryShowExternalAppWindow);
		}

		public static void ShowWhatsNewWindow()
		{
			ExecuteInMainThread(TryShowWhatsNewWindow);
		}

		public static void ShowSystemsRequirementsWindow(Window owner)
		{
			// This line runs outside the logged dispatcher call, so SystemsRequirements must
			// already be assigned here; owner has no default.
			SystemsRequirements.SetOwner = owner;
			ExecuteInMainThread(TryShowSystemsRequirementsWindow);
		}

		private static void TryShowSettingsWindow()
		{
			SettingsHandler.ShowWindow();
		}

		private static void TryShowFeedbackWindow()
		{
			// Feedback, hotkey and account all open the settings window. The callback switches it
			// to the wanted section, and the cast skips that step if the window does not implement
			// ISettingsWindow.
			SettingsHandler.ShowWindow(window => (window as ISettingsWindow)?.SetFeedbackFromOutside());
		}

		private static void TryShowHotkeyWindow()
		{
			SettingsHandler.ShowWindow(wind => (wind as ISettingsWindow)?.SetHotkeyFromOutside());
		}

		private static void TryShowAccountWindow()
		{
			SettingsHandler.ShowWindow(window => (window as ISettingsWindow)?.SetAccountFromOutside());
		}

		private static void TryShowSetAccountForm()
		{
			// The only window here shown as a dialog.
			SetAccountFormHandler.ShowDialogWindow();
		}

		private static void TryShowAboutWindow()
		{
			AboutHandler.ShowWindow();
		}

		private static void TryShowHotkeyMapWindow()
		{
			ShowHotKeyMap?.Invoke();
		}

		private static void TryShowExternalAppWindow()
		{
			InstalledAppsHandler.ShowWindow();
		}

		private static void TryShowWhatsNewWindow()
		{
			WhatsNewHandler.ShowWindow();
		}

		private static void TryShowSystemsRequirementsWindow()
		{
			SystemsRequirements.ShowWindow();
		}
	}
}
