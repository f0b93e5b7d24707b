using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// ObnenoSupportLocator implements this. GetObnenoSupportPath throws when no matching library
    /// exists.
    /// </summary>
    public interface IObnenoSupportLvlibpLocator
    {
        IFileSystemAccessor FileSystemAccessor { get; }
        string GetObnenoSupportPath(int lvVersionYear, string tsduObnenoSupportDirectory);
    }
}
