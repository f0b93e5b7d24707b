namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents the set of user action events that put entries into the error log.
    /// These are commands that bring the solution to a new state as opposed to persistent
    /// warnings of the state of the providers and solution after the last command.
    /// This is the default use case for logging.
    /// </summary>
    public enum LogUserActionSelection
    {
        /// <summary>
        /// All shows every user action. The others limit the log to one kind of action.
        /// </summary>
        All,
        Discovery,
        Analysis,
        Build
    }
}
