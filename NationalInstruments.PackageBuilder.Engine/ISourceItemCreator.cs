using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Holds the source items found during one discovery, one per path.
    /// </summary>
    public interface ISourceItemCreator
    {
        bool SourceItemExists(string path);

        /// <summary>
        /// Returns the item for path, creating it when it does not exist yet.
        /// </summary>
        ISourceItem GetOrCreateItemReference(string path, bool isVirtual);
    }
}
