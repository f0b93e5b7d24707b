/*
 * Read-only view of one user log entry: its time, level, operation, duration, code, source, text
 * and details.
 */
using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// One entry of the user log.
    /// </summary>
    public interface ILogEntry
    {
        DateTime TimeStamp { get; }

        LogLevel Level { get; }

        Operation Operation { get; }

        Duration Duration { get; }

        int ErrorCode { get; }

        string Source { get; }

        string Text { get; }

        ILogDetails Details { get; }

        /// <summary>
        /// The two flags decide whether the extra information and the time stamp go into the text.
        /// </summary>
        string ToString(bool includeAdditionalInfo, bool includeTimestamp);
    }
}
