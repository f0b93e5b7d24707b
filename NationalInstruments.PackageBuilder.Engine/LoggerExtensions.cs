/*
 * Turns a payload a plugin hands over into the ILogger call for its level, passing the operation
 * and details through unchanged.
 */
namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Logs the entries plugins hand over.
    /// </summary>
    internal static class LoggerExtensions
    {
        /// <summary>
        /// Logs entry under operation, at its level.
        /// </summary>
        public static void Log(this ILogger logger, LogEntryPayload entry, Operation operation)
        {
            switch (entry.Level)
            {
                case LogLevel.Error:
                    logger.Error(entry.Text, operation, logDetails: entry.Details);
                    break;
                case LogLevel.Warning:
                    logger.Warn(entry.Text, operation, logDetails: entry.Details);
                    break;
                // Internal payloads reach the file only; their operation and details are dropped.
                case LogLevel.Internal:
                    logger.Internal(entry.Text);
                    break;
                // Info and any other level value are logged as Info.
                default:
                    logger.Info(entry.Text, operation, logDetails: entry.Details);
                    break;
            }
        }
    }
}
