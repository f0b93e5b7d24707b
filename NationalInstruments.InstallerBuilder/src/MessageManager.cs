using System;
using System.Diagnostics.CodeAnalysis;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Occurs when a new log message appears.
    /// </summary>
    public delegate void NewMessageEventHandler(Object sender, NewMessageEventArgs args);
}

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Indicates the severity of log message.
    /// </summary>
    public enum MessageSeverity
    {
        /// <summary>
        /// No message is written.
        /// </summary>
        None = 0,
        /// <summary>
        /// A warning message text is written.
        /// </summary>
        Warning = 10,
        /// <summary>
        /// An error message text is written.
        /// </summary>
        Error = 20
    }
}
