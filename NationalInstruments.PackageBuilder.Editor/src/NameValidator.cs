using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Base class for name validators.
    /// </summary>
    public class NameValidator : INameValidator
    {
        /// <summary>
        /// Validates the specified <paramref name="name"/> as valid filename.
        /// </summary>
        /// <param name="name">The name to validate.</param>
        /// <returns>null if <paramref name="name"/> is valid; otherwise a description of the error.</returns>
        public virtual string ValidateName(string name)
        {
            var filename = name?.Trim();

            // The empty check comes first, so a blank name gets that message rather than a
            // filename error. A whitespace-only name is empty after the trim.
            return Validators.ValidateNonEmptyString(filename, useFileSystemTypeInMessage: false) ?? Validators.ValidateAsWindowsFileName(filename);
        }
    }
}
