using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Base for the tray menu's items. A command that must wait for the menu to close first starts its work
	/// from the timer that InitTimer prepares.
	/// </summary>
	public abstract class MenuCommand : ICommand
	{
		protected DispatcherTimer timer;

		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public abstract void Execute(object parameter);

		protected void InitTimer()
		{
			timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
		}
	}
}
