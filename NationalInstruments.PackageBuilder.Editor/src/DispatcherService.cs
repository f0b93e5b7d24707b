/*
 * Runs actions on the thread of a WPF Dispatcher. Invoke and BeginInvoke run the action inline
 * when the caller already has access to that thread. Otherwise they hand it to the dispatcher,
 * waiting for it or queuing it.
 */
using System;
using System.Windows.Threading;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DispatcherService : IDispatcherService
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherService(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void Invoke(Action action)
        {
            if (CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        public void BeginInvoke(Action action)
        {
            // On the dispatcher thread the action runs at once rather than being queued, so it
            // finishes before BeginInvoke returns.
            if (CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.BeginInvoke(action);
            }
        }

        public bool CheckAccess()
        {
            return _dispatcher.CheckAccess();
        }
    }
}
