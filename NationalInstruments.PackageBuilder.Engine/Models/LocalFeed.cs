namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package repository on disk.
    /// </summary>
    public class LocalFeed : Feed, ILocalFeed
    {
        public LocalFeed(string name)
            : base(name)
        {
        }
    }
}
