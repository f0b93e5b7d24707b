/*
 * A directory node in the distribution tree. It wraps an IDistributionDirectoryItem model and
 * keeps its child view models in an observable collection. Path changes flow downward: when this
 * directory is renamed or moved, it updates its own destination path first and then passes the new
 * path to each child. Copying builds a new model and view model through the injected factories,
 * then copies every child into the new node recursively. Changes to the child collection raise
 * HasChildren notifications, and the tree grid reads children through IChildNodesSelector.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents a directory in the distribution tree.
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class DistributionDirectoryItemViewModel : DistributionItemViewModel, IDistributionDirectoryItemViewModel, IChildNodesSelector
    {
        /// <summary>
        /// The three factories are kept so Copy can build a node of the same kind, and the name
        /// validator factory is handed on to that copy.
        /// </summary>
        private readonly Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> _nameValidatorFactory;
        private readonly Func<IDistributionDirectoryItem, IDistributionDirectoryItem> _distributionDirectoryFactory;
        private readonly Func<IDistributionDirectoryItem, Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator>, ITreeNodeViewModel, IDistributionDirectoryItemViewModel> _distributionDirectoryItemViewModelFactory;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="model">underlying directory on disk</param>
        /// <param name="nameValidatorFactory">method of validating item names</param>
        /// <param name="distributionDirectoryFactory">method of creating a distribution directory</param>
        /// <param name="distributionDirectoryItemViewModelFactory">method of instantiating a distribution directory VM</param>
        /// <param name="dispatcherService">dispatcher service</param>
        /// <param name="parent">parent of this node.  Set to null if this node is the root of the distribution tree</param>
        /// <param name="isTargetRootDir">true if this is the root directory to be used in distribution</param>
        public DistributionDirectoryItemViewModel(IDistributionDirectoryItem model, Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> nameValidatorFactory, Func<IDistributionDirectoryItem, IDistributionDirectoryItem> distributionDirectoryFactory, Func<IDistributionDirectoryItem, Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator>, ITreeNodeViewModel, IDistributionDirectoryItemViewModel> distributionDirectoryItemViewModelFactory, IDispatcherService dispatcherService, ITreeNodeViewModel parent = null, bool isTargetRootDir = false)
            : base(model, parent, nameValidatorFactory, dispatcherService)
        {
            _nameValidatorFactory = nameValidatorFactory;
            _distributionDirectoryFactory = distributionDirectoryFactory;
            _distributionDirectoryItemViewModelFactory = distributionDirectoryItemViewModelFactory;

            Model = model;
            IsTargetRootDir = isTargetRootDir;

            // The destination path is shown in the properties pane but cannot be edited there;
            // First throws if no property has this path.
            PropertiesPaneProperties.First(prop => prop.Path == "DestinationPath").IsReadOnly = true;

            // HasChildren is computed from the count and has no setter, so this subscription is
            // the only thing that raises its notification.
            Children.CollectionChanged += ChildrenOnCollectionChanged;
        }

        /// <summary>
        /// Escpaed path on disk for this directory
        /// </summary>
        [PropertyPaneLocalization("DestinationPath")]
        public override string DestinationPath
        {
            get { return Model.DestinationRelativePath; }
            set
            {
                // Assigning an equal value raises no notification.
                if (Model.DestinationRelativePath != value)
                {
                    Model.DestinationRelativePath = value;
                    RaisePropertyChanged();
                }
            }
        }

        public override sealed bool HasChildren
        {
            get { return Children.Count > 0; }
        }

        public override sealed ObservableCollection<ITreeNodeViewModel> Children { get; } = new ObservableCollection<ITreeNodeViewModel>();

        public IDistributionDirectoryItem Model { get; }
        public bool IsTargetRootDir { get; protected set; }

        /// <summary>
        /// The target root directory is never copyable. Otherwise every child must be copyable, and
        /// an empty directory counts as copyable because All returns true for no elements. Cast
        /// throws if a child is not an IDistributionItemViewModel.
        /// </summary>
        public override bool IsCopyable => !IsTargetRootDir && ((IEnumerable)this.Children).Cast<IDistributionItemViewModel>().All(child => child.IsCopyable);
        public override bool IsRenamable => !IsTargetRootDir;

        public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.Directory);

        /// <inheritdoc />
        public override IDistributionItemViewModel Copy(IDistributionDirectoryItemViewModel newParent)
        {
            // The copy gets its own model from the factory rather than sharing this directory's
            // model.
            var copyModel = _distributionDirectoryFactory(Model);

            var newVM = _distributionDirectoryItemViewModelFactory(copyModel, _nameValidatorFactory, newParent);

            foreach (IDistributionItemViewModel child in this.Children)
            {
                // Each child is copied with newVM as its parent, so the whole subtree is rebuilt
                // under the copy in the original order.
                newVM.Children.Add(child.Copy(newVM));
            }

            return newVM;
        }

        /// <inheritdoc />
        public override void UpdatePath(string newParentPath)
        {
            base.UpdatePath(newParentPath);

            // The base call must run first, because the children are given this directory's
            // updated DestinationPath.
            UpdateChildrenPaths();
        }

        /// <inheritdoc />
        public string ValidateUniqueName(IDistributionItemViewModel distributionItemViewModel, string newName)
        {
            // The item being renamed is left out of the comparison, so it cannot clash with its
            // own current name. For example, with children A and B, renaming A to "A" is checked
            // only against {B}.
            return Validators.ValidateUniqueName(newName, (Children.Except(new[] { distributionItemViewModel })).Select(x => ((ISelectableObject)x).Name));
        }

        protected override void UpdateDestinationPathForNewName(string value)
        {
            base.UpdateDestinationPathForNewName(value);

            // A rename changes this directory's path, so the descendants' paths are rebuilt from
            // the new value.
            UpdateChildrenPaths();
        }

        private void UpdateChildrenPaths()
        {
            foreach (IDistributionItemViewModel child in Children)
            {
                // Each child receives this directory's current DestinationPath as its parent path.
                // Directory children then recurse into their own children.
                child.UpdatePath(DestinationPath);

                (child as DistributionDirectoryItemViewModel)?.UpdateChildrenPaths();
            }
        }

        /// <summary>
        /// The grid gets this node's Children no matter which item it passes in.
        /// </summary>
        IEnumerable IChildNodesSelector.SelectChildren(object item)
        {
            return Children;
        }

        private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertiesChanged(nameof(HasChildren));
        }
    }
}
