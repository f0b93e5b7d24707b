using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents the logical view model for a source file. 
    /// </summary>
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.SourceLogicalItemViewModel"/>
    /// <seealso cref="ISourceLogicalFileItemViewModel"/>
    [TypeDescriptionProvider(typeof (PropertiesPaneTypeDescriptorProvider))]
    public class SourceLogicalFileItemViewModel : SourceLogicalItemViewModel, ISourceLogicalFileItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceLogicalFileItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="childrenFactory">The children factory.</param>
        /// <param name="tagRootDirectoryMapper">The tag root directory mapper.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="dropBehaviorOverrides">The drop behavior overrides.</param>
        public SourceLogicalFileItemViewModel(
            ISourceItem model,
            ISourceLogicalItemViewModel parent,
            ChildrenFactory childrenFactory,
            ITargetRootDirectoryMapper tagRootDirectoryMapper,
            IDispatcherService dispatcherService,
            IDropBehaviorOverrides dropBehaviorOverrides) 
            : base(
                model, 
                parent,
                childrenFactory, 
                tagRootDirectoryMapper, 
                dispatcherService,
                dropBehaviorOverrides) { }

        /// <summary>
        /// Gets the object description for this instance.
        /// </summary>
        public override ObjectDescription ObjectDescription => new ObjectDescription(SelectableObjectType.InputItem);
    }
}
