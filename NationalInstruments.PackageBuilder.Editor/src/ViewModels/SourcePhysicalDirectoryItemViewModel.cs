/*
 * Represents a folder node in the physical (file system) tree of source items. It reports itself
 * to the properties pane as a Directory object. Its distribution inclusion state is always
 * NotApplicable, because inclusion is not decided at folder level here.
 */
using System.ComponentModel;
using System.IO;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class SourcePhysicalDirectoryItemViewModel : SourcePhysicalItemViewModel, ISourcePhysicalDirectoryItemViewModel
    {
        public SourcePhysicalDirectoryItemViewModel(string path, ISourceItem model, ISourcePhysicalItemViewModel parent, ITargetRootDirectoryMapper targetRootDirectoryMapper, IDispatcherService dispatcherService, IDropBehaviorOverrides dropBehaviorOverrides)
            : base(path, model, parent, targetRootDirectoryMapper, dispatcherService, dropBehaviorOverrides)
        {
        }

        /// <summary>
        /// Gets the object description.
        /// </summary>
        public override ObjectDescription ObjectDescription
        {
            // A new description instance is built on each read.
            get { return new ObjectDescription(SelectableObjectType.Directory); }
        }

        /// <summary>
        /// Gets the distribution inclusion state.
        /// </summary>
        public override DistributionInclusionState DistributionInclusionState
        {
            get { return DistributionInclusionState.NotApplicable; }
        }
    }
}
