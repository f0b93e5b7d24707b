namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Severity of a log entry. Internal entries go to the internal log only.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Warning,
        Error,
        Internal
    }
}
