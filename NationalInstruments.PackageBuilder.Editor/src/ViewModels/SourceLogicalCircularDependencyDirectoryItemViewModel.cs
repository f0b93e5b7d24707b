using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Logical directory item view model for items that reference source items along their parent path of the tree.
    /// </summary>
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.SourceLogicalFileItemViewModel" />
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.ISourceLogicalCircularDependencyDirectoryItemViewModel" />
    public class SourceLogicalCircularDependencyDirectoryItemViewModel : SourceLogicalFileItemViewModel, ISourceLogicalCircularDependencyDirectoryItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceLogicalCircularDependencyDirectoryItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="targetRootDirectoryMapper">The target root directory mapper.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="dropBehaviorOverrides">The drop behavior overrides.</param>
        public SourceLogicalCircularDependencyDirectoryItemViewModel(
            ISourceItem model,
            ISourceLogicalItemViewModel parent,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IDispatcherService dispatcherService,
            IDropBehaviorOverrides dropBehaviorOverrides) : base(model, parent, (x, y) => null, targetRootDirectoryMapper, dispatcherService, dropBehaviorOverrides) { }
    }
}
