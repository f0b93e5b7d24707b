namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The content of a log entry a plugin hands over, such as a line of the build summary.
    /// </summary>
    public class LogEntryPayload
    {
        public LogEntryPayload(LogLevel level, string text, LogDetails details = null)
        {
            Level = level;
            Text = text;
            Details = details;
        }

        public LogLevel Level { get; }

        public string Text { get; }

        public LogDetails Details { get; }
    }
}
