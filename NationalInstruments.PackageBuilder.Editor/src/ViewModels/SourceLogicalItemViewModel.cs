using System.Collections.ObjectModel;
using System.ComponentModel;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents the logical view model for a source item. This can refer to source item that appears in distribution items, or
    /// source items that are represented in the rootSourceItems collection.
    /// </summary>
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.SourceItemViewModel" />
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.ISourceLogicalItemViewModel" />
    [TypeDescriptionProvider(typeof (PropertiesPaneTypeDescriptorProvider))]
    public abstract class SourceLogicalItemViewModel : SourceItemViewModel, ISourceLogicalItemViewModel
    {
        /// <summary>
        /// Factory methods that can create new <see cref="SourceLogicalItemViewModel"/> instances.
        /// </summary>
        /// <param name="model">The model.</param>
        public delegate ISourceLogicalItemViewModel Factory(ISourceItem model);

        /// <summary>
        /// Child item view model factory methods that can create new <see cref="ITreeNodeViewModel"/> instances.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        public delegate ITreeNodeViewModel ChildFactory(ISourceItem model, ISourceLogicalItemViewModel parent);

        /// <summary>
        /// Child item view model factory methods that can create new <see cref="ITreeNodeViewModel"/> instances.
        /// </summary>
        /// <param name="children">The children.</param>
        /// <param name="parent">The parent.</param>
        public delegate ObservableMirrorCollection<ITreeNodeViewModel, ISourceItem> ChildrenFactory(ReadOnlyObservableCollection<ISourceItem> children, ISourceLogicalItemViewModel parent);

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceLogicalItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="childrenFactory">The children factory.</param>
        /// <param name="targetRootDirectoryMapper">The target root directory mapper.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="dropBehaviorOverrides">The drop behavior overrides.</param>
        protected SourceLogicalItemViewModel(
            ISourceItem model, 
            ISourceLogicalItemViewModel parent,
            ChildrenFactory childrenFactory,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IDispatcherService dispatcherService,
            IDropBehaviorOverrides dropBehaviorOverrides)
            : base(model.AbsolutePath,
                  parent,
                  targetRootDirectoryMapper,
                  dropBehaviorOverrides,
                  dispatcherService,
                  model)
        {
            // Model is set by the base constructor, so the factory can read its dependent items
            // here.
            Children = childrenFactory(Model.DependentItems, this);
        }

        /// <summary>
        /// Gets the child items of this instance.
        /// </summary>
        public override ObservableCollection<ITreeNodeViewModel> Children { get; }

        /// <summary>
        /// Determines whether [is circular dependency] [the specified model].
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <returns><c>true</c> if the the specified model is in parent path; otherwise, <c>false</c>; </returns>
        public static bool IsCircularDependency(ISourceItem model, ISourceLogicalItemViewModel parent)
        {
            // Walks up through parents that are logical items; the walk stops at the first parent
            // of another type.
            ISourceLogicalItemViewModel parentItem = parent;

            while (parentItem != null)
            {
                // The model must equal one of the parents; a sibling or a cousin with the same
                // model does not count.
                if (parentItem.Model.Equals(model))
                {
                    return true;
                }

                parentItem = parentItem.Parent as ISourceLogicalItemViewModel;
            }

            return false;
        }
    }
}
