// Stand-in for AsyncAwaitBestPractices.MVVM's AsyncCommand and AsyncCommand<T>: commands over a Func<Task>.
using System;
using System.Threading.Tasks;

namespace AsyncAwaitBestPractices.MVVM
{
    /// <summary>
    /// Always executable. Execute starts the task without awaiting it; ExecuteAsync hands it back.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;

        public AsyncCommand(Func<Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public Task ExecuteAsync() => _execute();

        public void Execute(object parameter) => ExecuteAsync().SafeFireAndForget();
    }

    /// <summary>
    /// As AsyncCommand; the command parameter is cast to T and passed to the function.
    /// </summary>
    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;

        public AsyncCommand(Func<T, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public Task ExecuteAsync(T parameter) => _execute(parameter);

        public void Execute(object parameter) => ExecuteAsync((T)parameter).SafeFireAndForget();
    }
}
