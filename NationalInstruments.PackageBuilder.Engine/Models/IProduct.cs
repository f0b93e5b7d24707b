namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A product in a feed.
    /// </summary>
    public interface IProduct : IModelBase
    {
        string PackageName { get; }

        string PackageVersion { get; }

        string Architecture { get; }
    }
}
