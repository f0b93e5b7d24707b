/*
 * Immutable log record made of a level, a numeric code, a text and optional details, with a text
 * form for display.
 */
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

namespace LVDistInterface.InterProcessCommunication
{
    public class LdiLogMessage
    {
        public LogLevel Level { get; }
        public int Code { get; }
        public string Message { get; }
        public LdiLogDetails Details { get; }

        /// <summary>
        /// The three-argument form leaves Details null, which makes ToString produce a single line.
        /// </summary>
        public LdiLogMessage(LogLevel level, int code, string message)
        {
            Level = level;
            Code = code;
            Message = message;
            Details = null;
        }

        public LdiLogMessage(LogLevel level, int code, string message, LdiLogDetails details)
        {
            Level = level;
            Code = code;
            Message = message;
            Details = details;
        }

        public override string ToString()
        {
            // Without details the result is one line, for example code 12 and text "Disk low" end
            // in "12 Disk low". With details, a newline and the details' own ToString text follow.
            if (Details == null)
            {
                return $"{Level} {Code} {Message}";
            }

            return $"{Level} {Code} {Message}\n{Details}";
        }
    }
}
