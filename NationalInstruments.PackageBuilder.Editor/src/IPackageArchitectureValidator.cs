namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Contract for checking a package architecture against the native one; returns a string rather
    /// than a bool, so callers read the result as a message and not a flag.
    /// </summary>
    public interface IPackageArchitectureValidator
    {
        /// <summary>
        /// Checks whether a package architecture is the current native architecture (ie x64 or x86).
        /// </summary>
        /// <param name="architecture">The architecture to validate.</param>
        string ValidateArchitecture(NationalInstruments.PackageBuilder.Engine.Models.PackageArchitecture architecture);
    }
}
