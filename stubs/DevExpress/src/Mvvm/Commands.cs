// Stand-in for DevExpress.Mvvm.DelegateCommand<T> and AsyncCommand<T>: commands that run their delegate,
// enabled as their can-execute delegate says and re-queried as WPF commands are.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute?.Invoke(Convert(parameter)) ?? true;

        public void Execute(object parameter) => _execute(Convert(parameter));

        private static T Convert(object parameter) => parameter is T value ? value : default(T);
    }

    /// <summary>Starts the task; a fault is thrown again on the dispatcher, as a synchronous command's would be.</summary>
    public class AsyncCommand<T> : DelegateCommand<T>
    {
        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute)
            : base(async parameter => await execute(parameter), canExecute)
        {
        }
    }
}
