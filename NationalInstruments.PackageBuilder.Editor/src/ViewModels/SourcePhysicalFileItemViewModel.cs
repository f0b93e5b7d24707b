/*
 * Represents a file node in the physical tree. It reports itself to the properties pane as an
 * InputItem, while path, parent and model handling come from SourcePhysicalItemViewModel.
 */
using System.ComponentModel;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class SourcePhysicalFileItemViewModel : SourcePhysicalItemViewModel, ISourcePhysicalFileItemViewModel
    {
        public SourcePhysicalFileItemViewModel(string path, ISourceItem model, ISourcePhysicalItemViewModel parent, ITargetRootDirectoryMapper targetRootDirectoryMapper, IDispatcherService dispatcherService, IDropBehaviorOverrides dropBehaviorOverrides)
            : base(path, model, parent, targetRootDirectoryMapper, dispatcherService, dropBehaviorOverrides)
        {      
        }

        /// <summary>
        /// Gets the object description.
        /// </summary>
        public override ObjectDescription ObjectDescription
        {
            // A new description instance is built on each read.
            get { return new ObjectDescription(SelectableObjectType.InputItem); }
        }
    }
}
