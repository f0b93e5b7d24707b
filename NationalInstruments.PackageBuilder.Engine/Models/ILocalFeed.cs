namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package repository on disk.
    /// </summary>
    public interface ILocalFeed : IFeed
    {
    }
}
