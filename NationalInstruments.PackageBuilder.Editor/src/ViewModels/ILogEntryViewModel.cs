using NationalInstruments.PackageBuilder.Engine;
using System;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model representing a log entry.
    /// </summary>
    public interface ILogEntryViewModel
    {
        /// <summary>
        /// Gets the log message which can be accessed using the Text method.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the additional details of the log entry which contains information about the operation.
        /// </summary>
        ILogDetailsViewModel AdditionalDetails { get; }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        Operation Operation { get; }

        /// <summary>
        /// Gets the source.
        /// </summary>
        string Source { get; }

        /// <summary>
        /// Gets the duration the operation took.
        /// </summary>
        Duration Duration { get; }

        /// <summary>
        /// Gets the level of the log entry, which represents whether it is a trace statement, warning, information, debug, or error message.
        /// </summary>
        LogLevel Level { get; }

        /// <summary>
        /// Gets the time the log entry was fired.
        /// </summary>
        DateTime TimeStamp { get; }

        /// <summary>
        /// Gets the message code.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Gets the string representation of the log entry, with an option to show additional details and the timestamp.
        /// </summary>
        string ToString(bool showAdditionalDetails, bool showTimestamp);
    }
}
