/*
 * Keeps a registry of pane view models and routes commands to them by type. A command goes either
 * to the first registered pane that is a T or to the active pane when that pane is a T. When no
 * pane fits, the action is skipped and the can-execute checks return false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
	public class PaneCommandDispatcher : IPaneCommandDispatcher
	{
        /// <summary>
        /// Panes are kept in registration order, which decides the winner when several panes share
        /// a type.
        /// </summary>
        readonly IList<IPaneViewModelBase> _panes;

        public PaneCommandDispatcher()
        {
            _panes = new List<IPaneViewModelBase>();
        }

        public IPaneViewModelBase ActivePane
        {
            // The first registered pane reporting IsActive, or null when none does.
            get { return _panes.FirstOrDefault(pane => pane.IsActive); }
        }

        public void RegisterPane(IPaneViewModelBase pane)
        {
            // There is no duplicate check, so a pane registered twice keeps two entries until it
            // is unregistered twice.
            _panes.Add(pane);
        }

        public void UnregisterPane(IPaneViewModelBase pane)
        {
            _panes.Remove(pane);
        }

        public void ExecutePaneCommand<T>(Action<T> execute) where T : class
        {
            if (_panes.FirstOrDefault(p => p is T) is T pane)
            {
                execute.Invoke(pane);
            }
        }

        public async Task ExecutePaneCommandAsync<T>(Func<T, Task> execute) where T : class
        {
            if (_panes.FirstOrDefault(p => p is T) is T pane)
            {
                // When no pane matches, the returned task completes without running the command.
                await execute.Invoke(pane);
            }
        }

        public void ExecuteActivePaneCommand<T>(Action<T> execute) where T : class
        {
            if (ActivePane is T pane)
            {
                execute.Invoke(pane);
            }
        }

        public bool CanExecutePaneCommand<T>(Func<T, bool> canExecute) where T : class
        {
            // The predicate is evaluated only when a matching pane exists.
            return _panes.FirstOrDefault(p => p is T) is T pane && canExecute.Invoke(pane);
        }

        public bool CanExecuteActivePaneCommand<T>(Func<T, bool> canExecute) where T : class
        {
            return ActivePane is T pane && canExecute.Invoke(pane);
        }
	}
}
