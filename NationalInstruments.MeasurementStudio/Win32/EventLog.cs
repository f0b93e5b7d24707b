using System;
using System.Diagnostics;

namespace NationalInstruments.MeasurementStudio.Win32
{
    /// <summary>
    /// Writes the framework's messages to the application event log.
    /// </summary>
    public static class EventLog
    {
        /// <summary>
        /// The event source the messages are written under.
        /// </summary>
        public const string Source = "Measurement Studio";

        /// <summary>
        /// Writes an error entry.
        /// </summary>
        public static void Write(string message)
        {
            Write(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes an entry of the given type; where the event log cannot be written the message goes
        /// to the trace listeners instead.
        /// </summary>
        public static void Write(string message, EventLogEntryType type)
        {
            Write(Source, message, type);
        }

        /// <summary>
        /// Writes an entry of the given type under the given source; where the event log cannot be
        /// written the message goes to the trace listeners instead.
        /// </summary>
        public static void Write(string source, string message, EventLogEntryType type)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry(source, message ?? string.Empty, type);
            }
            catch (Exception)
            {
                Trace.WriteLine(message, source);
            }
        }
    }
}
