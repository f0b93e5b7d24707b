using NationalInstruments.PackageBuilder.Editor.ViewModels;
using System;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Service for managing a dynamic set of panes.
    /// </summary>
    public interface IPaneCommandDispatcher
    {

        /// <summary>
        /// Gets the active tab's view model.
        /// </summary>
        IPaneViewModelBase ActivePane { get; }

        /// <summary>
        /// Registers a pane with the service.
        /// </summary>
        /// <param name="pane">Pane to register.</param>
        void RegisterPane(IPaneViewModelBase pane);

        /// <summary>
        /// Unregisters a pane from the service.
        /// </summary>
        /// <param name="pane">Pane to unregister.</param>
        void UnregisterPane(IPaneViewModelBase pane);

        /// <summary>
        /// Executes a method against all the registered panes.
        /// </summary>
        /// <typeparam name="T">The type to filter panes to.</typeparam>
        /// <param name="execute">The method to execute.</param>
        void ExecutePaneCommand<T>(Action<T> execute) where T : class;

        /// <summary>
        /// Asynchronously executes a method against all the registered panes.
        /// </summary>
        /// <typeparam name="T">The type to filter panes to.</typeparam>
        /// <param name="execute">The method to execute.</param>
        Task ExecutePaneCommandAsync<T>(Func<T, Task> execute) where T : class;

        /// <summary>
        /// Executes a method against the active pane.
        /// </summary>
        /// <typeparam name="T">The type to filter panes to.</typeparam>
        /// <param name="execute">The method to execute.</param>
        void ExecuteActivePaneCommand<T>(Action<T> execute) where T : class;

        /// <summary>
        /// Checks if a method can be executed against all the registered panes.
        /// </summary>
        /// <typeparam name="T">The type to filter panes to.</typeparam>
        /// <param name="canExecute">The method to execute.</param>
        bool CanExecutePaneCommand<T>(Func<T, bool> canExecute) where T : class;

        /// <summary>
        /// Checks if a method can be executed against the active pane.
        /// </summary>
        /// <typeparam name="T">The type to filter panes to.</typeparam>
        /// <param name="canExecute">The method to execute.</param>
        bool CanExecuteActivePaneCommand<T>(Func<T, bool> canExecute) where T : class;
    }
}
