/*
 * Represents a file in a distribution built from a source item. Its name is the file name of the
 * destination path, or of the source item's absolute path when the destination path is empty, so
 * destination "bin\app.exe" gives "app.exe". Each item gets its own copy of every plugin's item
 * options, and the four flags raise change notifications through Set.
 */
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file of a distribution, built from a source item.
    /// </summary>
    public class DistributionFileItem : DistributionItem, IDistributionFileItem
    {
        private bool _activeXServer;
        private bool _createProgramItem;
        private bool _installToGac;
        private bool _processDuringStaging;

        /// <summary>
        /// The item takes the plugins' distribution item options, with their declared values.
        /// </summary>
        public DistributionFileItem(ISourceItem sourceItem, string destinationRelativePath, IPluginManager pluginManager)
            : base(NiLongPath.GetFileName(string.IsNullOrEmpty(destinationRelativePath) ? sourceItem?.AbsolutePath : destinationRelativePath), destinationRelativePath, sourceItem)
        {
            // Options are copied per item, so a value set on one file leaves every other file's
            // options unchanged.
            PluginConfigurationOptions = ConfigurationOption.CopyAll(pluginManager.InitializedPlugins.SelectMany(plugin => plugin.DistributionItemConfigurationOptions));
        }

        /// <summary>
        /// Null when the item has no source item.
        /// </summary>
        public string SourceAbsolutePath => SourceItem?.AbsolutePath;

        public IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        public bool ActiveXServer
        {
            get => _activeXServer;
            set => Set(ref _activeXServer, value);
        }

        public bool CreateProgramItem
        {
            get => _createProgramItem;
            set => Set(ref _createProgramItem, value);
        }

        public bool InstallToGac
        {
            get => _installToGac;
            set => Set(ref _installToGac, value);
        }

        public bool ProcessDuringStaging
        {
            get => _processDuringStaging;
            set => Set(ref _processDuringStaging, value);
        }
    }
}
