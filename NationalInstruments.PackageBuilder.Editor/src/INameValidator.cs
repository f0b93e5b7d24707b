namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Interface for name validator. Validates a name by ensuring no invalid characters, checking default names and other
    ///     names.
    /// </summary>
    public interface INameValidator
    {
        /// <summary>
        /// Returns a string rather than a bool, giving callers text from each check.
        /// </summary>
        string ValidateName(string name);
    }
}
