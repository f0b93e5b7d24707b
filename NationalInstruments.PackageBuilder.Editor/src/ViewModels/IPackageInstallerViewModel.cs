namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a feed representing a package installer.
    /// </summary>
    public interface IPackageInstallerViewModel : IFeedViewModel
    {
        /// <summary>
        /// Description of the package installer.
        /// </summary>
        string Description { get; set; }
    }
}
