/*
 * Wraps delegates as a WPF ICommand: Execute calls whichever actions are set, CanExecute asks an
 * optional predicate, and change notification is handed to CommandManager's requery event.
 */
using System;
using System.Windows.Input;

namespace Garsatra.Entities
{
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }
        public Action<object> CommandActionWithParameter { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            // When both actions are set, both run, the parameterless one first.
            if (CommandAction != null)
            {
                CommandAction();
            }

            if (CommandActionWithParameter != null)
            {
                CommandActionWithParameter(parameter);
            }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled; the parameter is never consulted.
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
