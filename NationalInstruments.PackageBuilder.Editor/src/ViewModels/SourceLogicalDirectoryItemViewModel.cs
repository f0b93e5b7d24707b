using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;
using System;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents a distribution specific source directory that is in the solution.
    /// </summary>
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.SourceItemViewModel" />
    /// <seealso cref="NationalInstruments.PackageBuilder.Editor.ViewModels.ISourceDirectoryItemViewModel" />
    [TypeDescriptionProvider(typeof (PropertiesPaneTypeDescriptorProvider))]
    public class SourceLogicalDirectoryItemViewModel : SourceLogicalItemViewModel, ISourceLogicalDirectoryItemViewModel
    {
        /// <summary>
        /// The previous all descendents are in distribution state. Used to determine if the state has changed and
        /// to raise a property changed event to notify other views.
        /// </summary>
        private bool _previousAllDescendentsAreInDistribution;

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceLogicalDirectoryItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="childrenFactory">The children factory.</param>
        /// <param name="targetRootDirectoryMapper">The target root directory mapper.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="dropBehaviorOverrides">The drop behavior overrides.</param>
        public SourceLogicalDirectoryItemViewModel(
            ISourceItem model,
            ISourceLogicalItemViewModel parent,
            ChildrenFactory childrenFactory,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IDispatcherService dispatcherService,
            IDropBehaviorOverrides dropBehaviorOverrides)
            : base(
                model,
                parent,
                childrenFactory,
                targetRootDirectoryMapper,
                dispatcherService,
                dropBehaviorOverrides)
        {
            CollectionChangedEventManager.AddHandler(Children, Children_CollectionChanged);
            // Every unique node in the subtree is watched, not just direct children, so changes
            // deep in the tree reach this directory.
            SubscribeToEvents(Children.GetUniqueTreeNodes(x => x.Children));
        }

        /// <summary>
        /// Gets the child items of this instance.
        /// </summary>
        public sealed override ObservableCollection<ITreeNodeViewModel> Children => base.Children;

        /// <summary>
        /// Gets the object description for this instance.
        /// </summary>
        public override ObjectDescription ObjectDescription
            => new ObjectDescription(SelectableObjectType.Directory);

        /// <summary>
        /// Gets a value indicating whether all descendents are in distribution.
        /// </summary>
        /// <value><c>true</c> if all descendents are in distribution; otherwise, <c>false</c>.</value>
        public override bool AllDescendentsAreInDistribution
        {
            get
            {
                // The cached result is what the change handlers compare against, so it is
                // refreshed on every read.
                _previousAllDescendentsAreInDistribution =
                    Children
                        .GetUniqueTreeNodes(x => x.Children)
                        .OfType<ISourceItemViewModel>()
                        .All(x => x.AllDescendentsAreInDistribution);
                return _previousAllDescendentsAreInDistribution;
            }
        }

        /// <summary>
        /// Discoverable directories show no inclusion state of their own.
        /// </summary>
        public override DistributionInclusionState DistributionInclusionState
            => Model.IsDiscoverable ? DistributionInclusionState.NotApplicable : base.DistributionInclusionState;

        /// <summary>
        /// Handles the CollectionChanged event of the Children control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems and NewItems are null for some actions such as Reset, so they become empty
            // lists.
            var removedItems = (e.OldItems?.OfType<ISourceItemViewModel>()
                                ?? Enumerable.Empty<ISourceItemViewModel>()).ToList() ?? new List<ISourceItemViewModel>();
            var addedItems = (e.NewItems?.OfType<ISourceItemViewModel>()
                              ?? Enumerable.Empty<ISourceItemViewModel>()).ToList() ?? new List<ISourceItemViewModel>();
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    SubscribeToEvents(
                        addedItems);

                    // Adding items can only turn the result from true to false.
                    if (_previousAllDescendentsAreInDistribution && addedItems.Any(x => !x.AllDescendentsAreInDistribution))
                    {
                        // We are only changing to not all descendents are in distribution when
                        // the previous state is true otherwise move on.
                        RaisePropertiesChanged(nameof(AllDescendentsAreInDistribution));
                    }
                }
                break;
                case NotifyCollectionChangedAction.Remove:
                {
                    // Removing items can only turn the result from false to true, and only if a
                    // removed item was one that was not included.
                    if (!_previousAllDescendentsAreInDistribution && removedItems.Any(x => !x.AllDescendentsAreInDistribution))
                    {
                        // We can only change to all descendents are in distribution when
                        // the previous state is false otherwise move on.
                        RaisePropertiesChanged(nameof(AllDescendentsAreInDistribution));
                    }
                }
                break;

                // These actions give no usable before and after, so the value is always
                // recomputed.
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Replace:
                    // We will just recompute all descendents are in distribution at this point.
                    RaisePropertiesChanged(nameof(AllDescendentsAreInDistribution));
                    break;
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Child control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the current state is different that the previous state we need to
            // announce a property change event to allow the change to be seen.
            if (sender is ISourceItemViewModel child
                && child.AllDescendentsAreInDistribution != _previousAllDescendentsAreInDistribution)
            {
                RaisePropertiesChanged(nameof(AllDescendentsAreInDistribution));
            }
        }

        /// <summary>
        /// Subscribes to events.
        /// </summary>
        /// <param name="sourceItems">The source items.</param>
        private void SubscribeToEvents(IEnumerable<ITreeNodeViewModel> sourceItems)
        {
            foreach (var child in sourceItems)
            {
                // Some items do not support children; e.g. circular dependency items.
                if (child.Children != null)
                {
                    // Nested collections are watched too, so additions and removals at any depth
                    // reach this handler.
                    CollectionChangedEventManager.AddHandler(child.Children, Children_CollectionChanged);
                }
                
                // Weak subscription filtered to AllDescendentsAreInDistribution, so other property
                // changes do not call the handler.
                PropertyChangedEventManager.AddHandler(child, Child_PropertyChanged, nameof(AllDescendentsAreInDistribution));
            }
        }

    }
}
