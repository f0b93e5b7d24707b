using System.Threading;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Lets a plugin hand files on to the plugin that supports them.
    /// </summary>
    public interface IPluginService
    {
        /// <summary>
        /// True when some plugin can discover the file; fileExtension is the extension looked up.
        /// </summary>
        bool IsFileDiscoverable(string path, out string fileExtension);

        bool DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem sourceItem);
    }
}
