/*
 * Records one log entry and renders it as text. The constructor stamps local time, and every value
 * it takes is read-only afterwards. ToString(bool, bool) builds a "Level: text" line, with an
 * optional bracketed stamp before it and indented lines after it for operation, code, source and
 * details. Logger calls it with the extra info but without the stamp when it writes the internal
 * log file.
 */
using System;
using System.Globalization;
using System.Text;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// One entry of the user log.
    /// </summary>
    public class LogEntry : ILogEntry
    {
        public LogEntry(LogLevel level, string text, Operation operation, Duration duration, int errorCode, string source, ILogDetails details)
        {
            // The stamp is local wall-clock time taken when the entry is built, not when the
            // logged event happened.
            TimeStamp = DateTime.Now;
            Level = level;
            Text = text;
            Operation = operation;
            Duration = duration;
            ErrorCode = errorCode;
            Source = source;
            Details = details;
        }

        public DateTime TimeStamp { get; }

        public LogLevel Level { get; }

        public Operation Operation { get; }

        public Duration Duration { get; }

        public int ErrorCode { get; }

        public string Source { get; }

        public string Text { get; }

        public ILogDetails Details { get; }

        /// <summary>
        /// "[time] Level: text"; the additional info adds the operation, the code, the source and
        /// the details, one line each.
        /// </summary>
        public string ToString(bool includeAdditionalInfo, bool includeTimestamp)
        {
            var text = new StringBuilder();
            if (includeTimestamp)
            {
                // The fixed pattern and invariant culture keep the stamp identical on every
                // machine culture, at millisecond precision.
                text.Append('[').Append(TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)).Append("] ");
            }
            // Appending the enum writes its name, so a warning reads "Warning: text".
            text.Append(Level).Append(": ").Append(Text);
            if (includeAdditionalInfo)
            {
                text.AppendLine().Append("    Operation: ").Append(Operation);
                // A code of zero counts as no code and is left out; Logger passes zero unless a
                // code is given.
                if (ErrorCode != 0)
                {
                    text.AppendLine().Append("    Code: ").Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                }
                if (!string.IsNullOrEmpty(Source))
                {
                    text.AppendLine().Append("    Source: ").Append(Source);
                }
                // Only the concrete LogDetails type is written; null or another ILogDetails
                // implementation adds nothing.
                if (Details is LogDetails details)
                {
                    text.AppendLine().Append(details.ToString(true));
                }
            }
            return text.ToString();
        }
    }
}
