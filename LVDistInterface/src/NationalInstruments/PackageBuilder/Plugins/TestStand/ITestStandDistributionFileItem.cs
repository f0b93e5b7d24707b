using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.TestStand
{
    /// <summary>
    /// Represents a distribution item from TestStand's distribution builder GUI
    /// that has been converted to another item type. It includes all of 
    /// the paths needed to copy the file to the appropriate build directory as well as
    /// the source and distribution items. When a build is executed, the source
    /// item is used to create the distribution item. (Or several distribution
    /// items if the source item is a directory.)
    /// </summary>
    public interface ITestStandDistributionFileItem
    {
        /// <summary>
        /// Path to where the file should be placed relative to the DistributionItem's path.
        /// </summary>
	    string DestinationRelativePath { get; }

        /// <summary>
        /// Contains the NI path for the source item represented with an ni:// URI. Examples:
        /// ni://FRAMEWORK/Sequence/Process.seq
        /// ni://CUSTOMERS/MyDll.dll
        /// </summary>
        string NiPathName { get; }
    
        /// <summary>
        /// Contains the same NI path for the source item represented with an ni:// URI as
        /// <see cref="NiPathName"/>, but this has not been modified by any plugins so it
        /// can be used for data persistence.
        /// </summary>
        string OriginalNiPathName { get; }

        /// <summary>
        /// Gets the full path to the source file for this distribution item.
        /// </summary>
        string SourceAbsolutePath { get; }

        /// <summary>
        /// Gets the source item that this distribution item was created from.
        /// </summary>
        ISourceItem SourceItem { get; }

        /// <summary>
        /// Gets the distribution item that this object created.
        /// May be null during the analysis phase (because distribution
        /// items weren't returned by plugins yet) and will be null during
        /// the build phase when the build has not completed building items (distribution
        /// code hasn't run yet).
        /// </summary>
        IDistributionFileItem DistributionItem { get; }

        /// <summary>
        /// Gets the plugin configuration options associated with this object.
        /// </summary>
        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }
    }
}
