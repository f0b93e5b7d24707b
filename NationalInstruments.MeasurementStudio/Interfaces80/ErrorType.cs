namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// How an error is reported: Dialog shows it to the user, every other kind goes to the event
    /// log. The names tell where the error comes from or how bad it is.
    /// </summary>
    public enum ErrorType
    {
        Unknown = 0,
        Dialog,
        Silent,
        Warning,
        Error,
        Critical,
        Fatal,
        FatalRuntime,
        CannotRecover,
        Recoverable,
        Unexpected,
        UnexpectedOrFatal,
        User,
        UserError,
        InstallationError,
        ProjectSystemError,
        VisualStudio,
        MeasurementStudio
    }
}
