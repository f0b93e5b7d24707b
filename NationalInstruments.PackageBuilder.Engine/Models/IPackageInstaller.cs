namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// An installer that installs packages.
    /// </summary>
    public interface IPackageInstaller : IFeed
    {
        string Description { get; set; }

        bool IncludeCertificates { get; set; }
    }
}
