namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a product in a package installer.
    /// </summary>
    public interface IPackageInstallerProductViewModel : IProductViewModel
    {
        /// <summary>
        /// How the product is installed.
        /// </summary>
        InstallationBehavior InstallationBehavior { get; set; }
    }
}
