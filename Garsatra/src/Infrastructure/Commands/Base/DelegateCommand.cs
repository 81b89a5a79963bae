/*
 * ICommand whose behavior is set through properties. Execute runs the parameterless action and
 * then the parameter action, each only if it is set. CanExecute is true unless CanExecuteFunc
 * returns false. CanExecuteChanged forwards to CommandManager.RequerySuggested, so WPF re-queries
 * on its own triggers.
 */
using System;
using System.Windows.Input;

namespace Garsatra.Infrastructure.Commands.Base
{
	/// <summary>
	/// Базовый класс для всех делегатных команд
	/// </summary>
	public class DelegateCommand : ICommand
	{
		public Action CommandAction { get; set; }
		public Action<object> CommandActionWithParameter { get; set; }

		public Func<bool> CanExecuteFunc { get; set; }

		public void Execute(object parameter)
		{
			CommandAction?.Invoke();
			CommandActionWithParameter?.Invoke(parameter);
		}

		public bool CanExecute(object parameter)
		{
			return CanExecuteFunc == null || CanExecuteFunc();
		}

		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}
	}
}
