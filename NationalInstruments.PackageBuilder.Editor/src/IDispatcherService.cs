/*
 * Abstraction over a UI dispatcher: synchronous and queued invocation, plus a thread-access check.
 */
using System;

namespace NationalInstruments.PackageBuilder.Editor
{
    public interface IDispatcherService
    {
        void Invoke(Action action);
        void BeginInvoke(Action action);
        bool CheckAccess();
    }
}
