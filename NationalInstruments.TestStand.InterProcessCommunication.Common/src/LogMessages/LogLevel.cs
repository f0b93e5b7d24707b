/*
 * Severity levels, ordered by underlying value from Trace (0) up to Fatal (6).
 */
namespace NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

public enum LogLevel
{
    Trace,
    Debug,
    Process,
    Info,
    Warn,
    Error,
    Fatal
}
