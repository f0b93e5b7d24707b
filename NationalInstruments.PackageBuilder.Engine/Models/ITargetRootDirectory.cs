namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A root directory on the target computer, by its logical name.
    /// </summary>
    public interface ITargetRootDirectory
    {
        string LogicalName { get; }

        /// <summary>
        /// True when the root exists on targets of the given architecture.
        /// </summary>
        bool IsVisibleOn(PackageArchitecture architecture);

        /// <summary>
        /// The same for an architecture given by its PackageArchitecture name.
        /// </summary>
        bool IsVisibleOn(string architecture);
    }
}
