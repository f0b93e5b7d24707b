using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace NationalInstruments.Core
{
    /// <summary>
    /// Helpers for tasks that are started and not awaited.
    /// </summary>
    public static class AsyncHelpers
    {
        /// <summary>
        /// Lets task run on without awaiting it; a failure is written to the trace with the name
        /// of the caller that started it, instead of going unobserved.
        /// </summary>
        public static void IgnoreAwait(this Task task, string callerName = null)
        {
            task.ContinueWith(
                t => Trace.TraceError($"{callerName}: {t.Exception}"),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
