namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a package installer product taken from installer media on disk.
    /// </summary>
    public interface IOnDiskInstallerProductViewModel : IPackageInstallerProductViewModel
    {
        /// <summary>
        /// Path of the product on disk.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Short description of the product.
        /// </summary>
        string ShortDescription { get; }

        /// <summary>
        /// Section of the product.
        /// </summary>
        string Section { get; }
    }
}
