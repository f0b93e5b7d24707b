/*
 * Base class for the file and folder nodes of the physical tree. It passes path, parent, model and
 * services to SourceItemViewModel, and gives each node its own observable child collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public abstract class SourcePhysicalItemViewModel : SourceItemViewModel, ISourcePhysicalItemViewModel
    {
        protected SourcePhysicalItemViewModel(string path, ISourceItem model, ISourcePhysicalItemViewModel parent, ITargetRootDirectoryMapper targetRootDirectoryMapper, IDispatcherService dispatcherService, IDropBehaviorOverrides dropBehaviorOverrides)
            : base(path, parent, targetRootDirectoryMapper, dropBehaviorOverrides, dispatcherService, model)
        {
        }

        /// <summary>
        /// The item's child nodes.
        /// </summary>
        public override ObservableCollection<ITreeNodeViewModel> Children { get; } = new ObservableCollection<ITreeNodeViewModel>();
    }
}
