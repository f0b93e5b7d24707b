namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A product of an installer on disk, added to a package installer.
    /// </summary>
    public interface IOnDiskInstallerProduct : IPackageInstallerProduct
    {
        string Path { get; }

        string Section { get; }

        string ShortDescription { get; }
    }
}
