using System;
using System.Windows;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Commands.Base
{
	/// <summary>
	/// Base for the program's commands: Execute runs ImplementCommand, and a command tells that it is done
	/// through CommandFinished.
	/// </summary>
	public abstract class MainCommand
	{
		public event EventHandler<CommandFinishedEventArgs> CommandFinished;

		protected abstract void ImplementCommand();

		public void Execute()
		{
			try
			{
				ImplementCommand();
			}
			catch (Exception ex)
			{
				LogManager.WriteExceptionToLog(GetType().Name, "Execute", ex);
			}
		}

		protected void RaiseCommandFinished(CommandFinishedEventArgs args = null)
		{
			CommandFinished?.Invoke(this, args ?? new CommandFinishedEventArgs());
		}

		/// <summary>
		/// While the program is busy (menu, editor, settings or preview open), the command waits and runs once the
		/// program is idle again. Returns true when the command was put off.
		/// </summary>
		protected bool CheckDelayedImplementation()
		{
			if (TriggersHelper.IsGarsatraIdle)
				return false;

			EventHandler onStateChanged = null;
			onStateChanged = (sender, e) =>
			{
				if (!TriggersHelper.IsGarsatraIdle)
					return;
				TriggersHelper.GarsatraStateChanged -= onStateChanged;
				Execute();
			};
			TriggersHelper.GarsatraStateChanged += onStateChanged;
			return true;
		}

		/// <summary>
		/// Returns true when the account state forbids the program's features; a user who has to sign in is told so.
		/// </summary>
		protected bool CheckRestricted()
		{
			if (TriggersHelper.IsFeaturesAvailable)
				return false;

			if (TriggersHelper.IsNeedToLogin)
				NotificationManager.ShowSimpleText(Strings.Notify_YouHaveToLogIn);
			return true;
		}

		/// <summary>
		/// Runs the action on the UI thread and returns once it has run; without a running application it runs at once.
		/// </summary>
		public static void ExecuteInMainThread(Action action)
		{
			var dispatcher = Application.Current?.Dispatcher;
			if (dispatcher == null)
				action();
			else
				dispatcher.Invoke(action);
		}
	}
}
