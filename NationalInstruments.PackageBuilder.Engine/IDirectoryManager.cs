using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Resolves the solution's default and output directories.
    /// </summary>
    public interface IDirectoryManager
    {
        string GetDefaultSolutionDirectory();

        string GetOutputDirectoryFullPath(IDistribution distribution);

        string GetOutputDirectoryFullPath(IFeed feed);

        /// <summary>
        /// The full path of path (relative to basePath), created if it does not exist.
        /// </summary>
        string GetOrCreateDirectoryPath(string path, string basePath);
    }
}
