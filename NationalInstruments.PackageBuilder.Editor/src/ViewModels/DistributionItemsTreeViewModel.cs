/*
 * Builds and keeps a tree of view models that mirrors a distribution's items, with one top node
 * per target root directory. SetSource clears the tree, adds the root nodes, inserts each model
 * item at its destination relative path, and subscribes to the model collection so that removing
 * an item there removes its node. Drops from a source tree walk the source hierarchy depth first,
 * compute each destination path, let the target node accept or reject it, and then reuse or create
 * a distribution item before inserting its node. UpdateTargets adds, moves and removes root nodes
 * when the package architecture changes. The model collection and the per-drop set of already
 * dropped items are shared state across these methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Specializes the path-based tree for distribution items: the base class places nodes by path
    /// and calls back into CreateNewNode and ReplaceNode to build them.
    /// </summary>
    public sealed class DistributionItemsTreeViewModel :
        PathBasedTreeViewModel<IDistributionItemViewModel,
        IDistributionItem>, IDistributionItemsTreeViewModel, IChildNodesSelector
    {
        /// <summary>
        /// Delegate signature for creating an instance bound to a given distribution view model.
        /// </summary>
        public delegate IDistributionItemsTreeViewModel Factory(IDistributionViewModel distributionViewModel);

        /// <summary>
        /// Creates a file item from a source item and its full destination path.
        /// </summary>
        private readonly Func<ISourceItem, string, IDistributionFileItem>
                                        _distributionFileItemFactory;
        /// <summary>
        /// Creates a directory item from a display name and a full destination path, as in the
        /// calls with newDirectoryName and fullPath.
        /// </summary>
        private readonly Func<string, string, IDistributionDirectoryItem>
                                        _distributionDirectoryItemFactory;
        /// <summary>
        /// Creates a shortcut item from the shortcut file name and its full destination path.
        /// </summary>
        private readonly Func<string, string, IDistributionShortcutItem>
                                        _distributionShortcutItemFactory;
        /// <summary>
        /// Creates the model for a target root; AddTarget passes a null distribution, while
        /// CreateTargetRootDirectories passes the current one.
        /// </summary>
        private readonly Func<ITargetRootDirectory, IDistribution, IDistributionRootDirectoryItem>
                                        _distributionRootDirectoryItemFactory;
        /// <summary>
        /// The three node factories below take the model and the parent node; the root directory
        /// factory takes no parent because root nodes sit at the top of Items.
        /// </summary>
        private readonly Func<IDistributionFileItem, ITreeNodeViewModel, IDistributionFileItemViewModel>
                                        _distributionFileItemViewModelFactory;
        private readonly Func<IDistributionDirectoryItem, ITreeNodeViewModel, IDistributionDirectoryItemViewModel>
                                        _distributionDirectoryItemViewModelFactory;
        private readonly Func<IDistributionShortcutItem, ITreeNodeViewModel, IDistributionShortcutItemViewModel>
                                        _distributionShortcutItemViewModelFactory;
        private readonly Func<IDistributionRootDirectoryItem, IDistributionRootDirectoryItemViewModel>
                                        _distributionRootDirectoryItemViewModelFactory;
        /// <summary>
        /// Supplies the list of root directories for the top nodes and is also handed to the
        /// destination path calculation for drops.
        /// </summary>
        private readonly ITargetRootDirectoryMapper
                                        _targetRootDirectoryMapper;
        private readonly IDropBehaviorOverrides _dropBehaviorOverrides;
        /// <summary>
        /// The collection passed to SetSource, kept when it is an ObservableCollection of items;
        /// directory and file node creation look up existing items by destination path in it.
        /// </summary>
        private ObservableCollection<IDistributionItem>
                                        _modelDistributionItems;
        /// <summary>
        /// Once its Architecture is set, it reports which roots to add, which to move children
        /// between, and which to remove.
        /// </summary>
        private readonly IArchitectureSwapper
                                        _architectureSwapper;
        private readonly ISolutionProvider _solutionProvider;
        private readonly IPluginManager _pluginManager;
        /// <summary>
        /// Reset at the start of each drop and filled with models from child insertions, so
        /// CanDropItem can account for items already placed during the same drop.
        /// </summary>
        private ISet<IDistributionItem>  _alreadyDroppedSourceItems;

        public DistributionItemsTreeViewModel(IDistributionViewModel distributionViewModel,
                Func<ISourceItem, string, IDistributionFileItem>        distributionFileItemFactory,
                Func<string, string, IDistributionDirectoryItem>        distributionDirectoryItemFactory,
                Func<string, string, IDistributionShortcutItem>         distributionShortcutItemFactory,
                Func<ITargetRootDirectory, IDistribution, IDistributionRootDirectoryItem>
                                                                        distributionRootDirectoryItemFactory,
                Func<IDistributionFileItem, ITreeNodeViewModel, IDistributionFileItemViewModel>
                                                                        distributionFileItemViewModelFactory,
                Func<IDistributionDirectoryItem, ITreeNodeViewModel, IDistributionDirectoryItemViewModel>
                                                                        distributionDirectoryItemViewModelFactory,
                Func<IDistributionShortcutItem, ITreeNodeViewModel, IDistributionShortcutItemViewModel>
                                                                        distributionShortcutItemViewModelFactory,
                Func<IDistributionRootDirectoryItem, IDistributionRootDirectoryItemViewModel>
                                                                        distributionRootDirectoryItemViewModelFactory,
                ITargetRootDirectoryMapper targetRootDirectoryMapper,
                IArchitectureSwapper                                    architectureSwapper,
                IDropBehaviorOverrides dropBehaviorOverrides,
                ISolutionProvider                                       solutionProvider,
                IPluginManager                                          pluginManager)
        {
            // DistributionViewModel must be set before SetSource runs, because root directory
            // creation reads DistributionViewModel.Model.
            DistributionViewModel = distributionViewModel;
            _distributionFileItemFactory = distributionFileItemFactory;
            _distributionDirectoryItemFactory = distributionDirectoryItemFactory;
            _distributionShortcutItemFactory = distributionShortcutItemFactory;
            _distributionRootDirectoryItemFactory = distributionRootDirectoryItemFactory;
            _distributionFileItemViewModelFactory = distributionFileItemViewModelFactory;
            _distributionRootDirectoryItemViewModelFactory = distributionRootDirectoryItemViewModelFactory;
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            _distributionDirectoryItemViewModelFactory = distributionDirectoryItemViewModelFactory;
            _distributionShortcutItemViewModelFactory = distributionShortcutItemViewModelFactory;
            _architectureSwapper = architectureSwapper;
            _dropBehaviorOverrides = dropBehaviorOverrides;
            _solutionProvider = solutionProvider;
            _pluginManager = pluginManager;
            // With no distribution view model, the tree stays empty until SetSource is called by
            // someone else.
            if (distributionViewModel != null)
            {
                SetSource(distributionViewModel.Model.DistributionItems);
            }
        }

        public IDistributionViewModel DistributionViewModel { get; }

        public override void SetSource<T>(T source)
        {
            // Clearing first lets SetSource be called again without duplicating root nodes or item
            // nodes.
            Clear();
            // Root nodes are added before any model item is inserted, so items are placed by path
            // into a tree that already holds its roots.
            CreateTargetRootDirectories();

            _modelDistributionItems = source as ObservableCollection<IDistributionItem>;
            AddDistributionItems(_modelDistributionItems);

            // The weak event manager keeps the subscription from holding this view model alive;
            // only Remove actions are acted on in the handler.
            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)source, DistributionItems_CollectionChanged);
        }

        /// <summary>
        ///     Inserts a new directory as a child of <paramref name="parentNode" />.
        /// </summary>
        /// <param name="parentNode">The parentnode.</param>
        /// <param name="newDirectoryName">The directory name.</param>
        /// <returns>The new distribution directory item.</returns>
        public IDistributionDirectoryItemViewModel InsertNewDirectory(IDistributionItemViewModel parentNode, string newDirectoryName)
        {
            // The new directory's path is the parent's destination path plus the name, e.g. parent
            // "A\B" and name "New Folder" give "A\B\New Folder".
            var fullPath = NiLongPath.Combine(parentNode.DestinationPath, newDirectoryName);
            var dataModelItem = _distributionDirectoryItemFactory(newDirectoryName, fullPath);
            // The model item joins the distribution before its node is inserted, and the node is
            // then placed at the item's relative path.
            dataModelItem.MoveToDistribution(DistributionViewModel.Model);
            return (IDistributionDirectoryItemViewModel)InsertItem(dataModelItem, dataModelItem.DestinationRelativePath);
        }

        /// <summary>
        /// Inserts a new shortcut.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The new shortcut.</returns>
        public IDistributionShortcutItemViewModel InsertNewShortcut(IDistributionItemViewModel target)
        {
            IDistribution distribution = DistributionViewModel.Model;

            string destinationFullPath;
            // The out path is the unique name combined with the target's parent directory, so the
            // shortcut sits beside its target.
            var shortcutName = GetUniqueShortcutName(target, distribution, out destinationFullPath);

            var dataModelItem = _distributionShortcutItemFactory(
                shortcutName,
                destinationFullPath);

            // The shortcut points at the target's model, not at its view model.
            dataModelItem.Target = target.Model;
            dataModelItem.MoveToDistribution(distribution);

            return (IDistributionShortcutItemViewModel)InsertItem(dataModelItem, dataModelItem.DestinationRelativePath);
        }

        /// <summary>
        ///     Gets the distribution item view models in this tree.
        /// </summary>
        /// <returns>Hierachy-flattened IEnumerable of distribution items in tree.</returns>
        public IEnumerable<IDistributionItemViewModel> GetDistributionItemViewModels()
        {
            // Walks every level of Items into one sequence; any node that is not a distribution
            // item view model comes out as null because of the "as" cast.
            return Views.PaneUtilities.GetFlattenedListOfTreeNodes(Items).Select(item => item as IDistributionItemViewModel);
        }

        /// <summary>
        /// Inserts the distribution item for source item. This may result in additional chilren
        /// being added.
        /// </summary>
        /// <param name="destinationParentItem">The destination parent item.</param>
        /// <param name="parentToInsert">The source to insert.</param>
        /// <param name="proxyParentPath">The logical path to replace the actual source item path.</param>
        ///  <param name="failures">The collection of failure messages to be logged.</param>
        /// <returns>The inserted distribution item view models.</returns>
        public IDistributionItemViewModel[] InsertDistributionItemForSourceItem(IDistributionItemViewModel destinationParentItem, ISourceItemViewModel parentToInsert, string proxyParentPath, ISet<string> failures)
        {
            // Base path is the drop target's destination plus the proxy path, which stands in for
            // the source item's own parent path.
            var destinationBasePath = NiLongPath.Combine(destinationParentItem.DestinationPath, proxyParentPath);
            // A fresh set per drop keeps items placed by earlier drops from affecting this drop's
            // CanDropItem checks.
            _alreadyDroppedSourceItems = new HashSet<IDistributionItem>();
            // The dropped item is passed both as the item to insert and as the top-most node,
            // since the recursion measures relative paths from it.
            var insertedItem = InsertSourceItemHierarchy(parentToInsert, parentToInsert, destinationBasePath, destinationParentItem, failures);
            return insertedItem;
        }

        /// <inheritdoc />
        System.Collections.IEnumerable IChildNodesSelector.SelectChildren(object item) =>
            (item as IChildNodesSelector)?.SelectChildren(item);

        /// <summary>
        /// Refreshes the distribution tree based on the current package architecture.
        /// </summary>
        /// <param name="package">Package instance currently being authored.</param>
        public void UpdateTargets(IPackage package)
        {
            // Setting the swapper's architecture is what fills TargetsToAdd, RequiredMoves and
            // TargetsToRemove read below.
            var targetArch = ArchitectureSwapper.StringToArchitecture(package.Architecture);
            _architectureSwapper.Architecture = targetArch;

            // New roots are added first because ReparentChildren looks both the source and the
            // destination root up with First, which throws when either is missing.
            foreach (var rootDirToAdd in _architectureSwapper.TargetsToAdd)
            {
                AddTarget(rootDirToAdd);
            }

            foreach (var requiredMove in _architectureSwapper.RequiredMoves)
            {
                ReparentChildren(requiredMove.Source, requiredMove.Destination);
            }

            // Roots are removed only after their children have been moved out, so those children
            // are not dropped with them.
            foreach (var rootDirToRemove in _architectureSwapper.TargetsToRemove)
            {
                RemoveTarget(rootDirToRemove);
            }

            // Plugins are told about the moves after the tree has been updated.
            _pluginManager.RaiseArchitectureChanged(_solutionProvider.Solution, package, _architectureSwapper.RequiredMoves);
        }

        /// <summary>
        /// Returns all of the root directories contained in the tree that are incompatible with the
        /// specified architecture.
        /// </summary>
        /// <param name="architecture">The architecture to use to find incompatible items.</param>
        /// <returns>An enumerable of incompatible IDistributionItemViewModels.</returns>
        public IEnumerable<IDistributionItemViewModel> GetIncompatibleItems(PackageArchitecture architecture)
        {
            // Only root directory items are considered; a root counts as incompatible when its
            // target root is not visible on the given architecture.
            return this.Where(item => item.Model is IDistributionRootDirectoryItem rootDir && !rootDir.TargetRootDirectory.IsVisibleOn(architecture));
        }

        protected override IDistributionItemViewModel CreateNewNode(string name, string path,
                                                                    IDistributionItem model,
                                                                    ITreeNodeViewModel parent)
        {
            IDistributionItemViewModel node;
            // Shortcuts are checked first; a null model skips this test and goes on to the
            // directory test.
            if (model is IDistributionShortcutItem converted)
            {
                node = CreateShortcutNode(converted, parent);
            }
            else if (ShouldCreateTargetDirectory(model))
            {
                node = CreateDirectoryNode(name, path, model as IDistributionDirectoryItem, parent);
            }
            else
            {
                node = CreateFileNode(model, parent);
            }

            return node;
        }

        protected override IDistributionItemViewModel ReplaceNode(ITreeNodeViewModel oldNode,
                                                                  IDistributionItem newModelItem,
                                                                  ITreeNodeViewModel parent)
        {
            // Replacement arises from having items on the disk that additionally exist in the model
            // Don't want to have the items exist in the model twice, so items from the disk are
            //  effectively lost.
            // Furthermore, distribution items are currently treated as transient, so don't want
            //  to use their constructors directly
            return (IDistributionItemViewModel)oldNode;
        }

        private static string GetUniqueShortcutName(IDistributionItemViewModel target, IDistribution distribution,
            out string destinationFullPath)
        {
            // For a target "App.exe" the first name tried is "App.exe - Shortcut.lnk"; if taken,
            // the loop tries "App.exe - Shortcut (1).lnk", then "(2)", and so on.
            var shortcutName = $"{target.Name} - Shortcut.lnk";
            // The doubled braces leave a literal {0} placeholder for FormatUserText to fill with
            // the counter.
            var outputNamePattern = $"{target.Name} - Shortcut ({{0}}).lnk";
            var magicNumber = 0;

            var parentPath = NiLongPath.GetDirectoryName(target.DestinationPath);
            destinationFullPath = NiLongPath.Combine(parentPath, shortcutName);
            // Uniqueness is checked against the distribution's model items, not against the tree
            // nodes.
            while (FindMatchingPreExistingItem(destinationFullPath, distribution.DistributionItems) != null)
            {
                magicNumber++;
                shortcutName = outputNamePattern.FormatUserText(magicNumber);
                destinationFullPath = NiLongPath.Combine(parentPath, shortcutName);
            }

            return shortcutName;
        }

        private void ReparentChildren(ITargetRootDirectory oldNodeName, ITargetRootDirectory newNodeName)
        {
            // Both roots are found by comparing destination paths with their logical names; First
            // throws if either root node is absent.
            var oldNode = Items.First(x => x.DestinationPath.PathEquals(oldNodeName.LogicalName));
            var newNode = Items.First(x => x.DestinationPath.PathEquals(newNodeName.LogicalName));

            ReparentChildrenIfReplacedNodeIsDirectory(oldNode, newNode);
        }

        /// <summary>
        /// Children move only when the new root is a directory view model; otherwise they stay
        /// under the old node.
        /// </summary>
        private static void ReparentChildrenIfReplacedNodeIsDirectory(ITreeNodeViewModel oldNode, ITreeNodeViewModel newNode)
        {
            if (newNode is IDistributionDirectoryItemViewModel newDir)
            {
                // ToArray snapshots the children, because removing from Children while enumerating
                // it would break the loop.
                foreach (var oldChild in oldNode.Children.Cast<IDistributionItemViewModel>().ToArray())
                {
                    // The child is detached from its current parent before AddToNode attaches it
                    // to the new directory.
                    oldChild.Parent.Children.Remove(oldChild);
                    oldChild.AddToNode(newDir);
                }
            }
        }

        private void RemoveNodeByDataModelItem(IDistributionItem dataModelItem)
        {
            var node = FindTreeNodeByPath(dataModelItem.DestinationRelativePath);
            if (node != null)
            {
                // A node that is not found, or that has no parent, is left in place.
                node.Parent?.Children.Remove(node);
            }
        }

        /// <summary>
        /// replaceIfExisting is passed as true only while loading the model's existing items in
        /// AddDistributionItems.
        /// </summary>
        private IDistributionItemViewModel InsertDistributionItem(IDistributionItem distributionItem, bool replaceIfExisting = false)
        {
            // Used by physical item import and program files insert
            return InsertItem(distributionItem, distributionItem.DestinationRelativePath, replaceIfExisting);
        }

        /// <summary>
        /// Depth first: the item itself is handled before its children, and each level returns its
        /// own node plus every node its descendants added.
        /// </summary>
        private IDistributionItemViewModel[] InsertSourceItemHierarchy(
            ISourceItemViewModel sourceItemToInsert, 
            ISourceItemViewModel parentMostNode, 
            string destinationBasePath, 
            IDistributionItemViewModel targetItem,
            ISet<string> failures)
        {
            IDistribution distribution = DistributionViewModel.Model;
            
            var insertions = new List<IDistributionItemViewModel>();

            // Determine the full destination
            string destinationPath = DistributionEditorPaneUtilities.GetPathForNewDistributionItem(
                                                            sourceItemToInsert,
                                                            parentMostNode,
                                                            destinationBasePath,
                                                            _targetRootDirectoryMapper,
                                                            _dropBehaviorOverrides,
                                                            // Don't allow visual flattening when the target directory is not visible within the selected architecture.
                                                            _targetRootDirectoryMapper.RootDirectories
                                                                                      .Where(x => distribution is IPackage package &&
                                                                                             !x.IsVisibleOn(package.Architecture))
                                                                                      .ToArray());
            // The target node decides whether the item may land at this path; a refusal with a
            // message is recorded, and one without a message is ignored.
            if (targetItem.CanDropItem(_pluginManager, sourceItemToInsert, destinationPath,
                (IEnumerable<IDistributionItem>)_alreadyDroppedSourceItems, out var message))
            {
                var distributionItem = FindOrCreateDistributionItem(sourceItemToInsert.Model, destinationPath);
                var distributionItemViewModel = InsertDistributionItem(distributionItem);
                // A null view model means no node was created, so nothing is recorded for this
                // item.
                if (distributionItemViewModel != null)
                {
                    distributionItemViewModel.ParentViewModel = ParentViewModel;
                    insertions.Add(distributionItemViewModel);
                }
            }
            else if (message != null)
            {
                failures.Add(message);
            }

            // Recurs over the source node's children
            if (sourceItemToInsert.HasChildren)
            {
                foreach (var child in sourceItemToInsert.Children)
                {
                    var childInsert = InsertSourceItemHierarchy((ISourceItemViewModel)child, parentMostNode, destinationBasePath, targetItem, failures);
                    insertions.AddRange(childInsert);

                    var newDistributionItem = childInsert.Where(x => x.Model != null).Select(x => x.Model);
                    // Models from each finished child are added before the next sibling runs, so
                    // later siblings' CanDropItem calls see them.
                    _alreadyDroppedSourceItems.AddRange(newDistributionItem);
                }
            }

            return insertions.ToArray();
        }

        private IDistributionItem FindOrCreateDistributionItem(ISourceItem sourceItem, string destinationPath)
        {
            IDistribution distribution = DistributionViewModel.Model;

            // Matching is by destination relative path, so dropping the same source to an already
            // used path returns the existing item.
            var distributionItem = FindMatchingPreExistingItem(destinationPath, distribution.DistributionItems);
            if (distributionItem != null)
            {
                // If a dist item with the same destination path exists, re-use it.
                // This is important to avoid duplicating entries in the distribution list.
                return distributionItem;
            }

            // Create a new DistributionItem
            IDistributionItem item;
            // A directory that is not discoverable is created as a file item, like any plain file.
            if (sourceItem.IsDirectory && sourceItem.IsDiscoverable)
            {
                // A discoverable directory will pull in all of its contents.
                item = _distributionDirectoryItemFactory(Path.GetFileName(destinationPath), destinationPath);
            }
            else
            {
                // A single non-discoverable file won't bring along any child items.
                item = _distributionFileItemFactory(sourceItem, destinationPath);
            }

            // Both new kinds of item are moved into the current distribution before being
            // returned.
            item.MoveToDistribution(distribution);
            return item;
        }

        private void AddDistributionItems(IEnumerable<IDistributionItem> distributionItems)
        {
            // Iterates a copy of the items so that changes to the source collection during node
            // creation cannot break the enumeration.
            foreach (IDistributionItem dataModelItem in distributionItems.ToArray())
            {
                InsertDistributionItem(dataModelItem, true);
            }
        }

        private void CreateTargetRootDirectories()
        {
            // Each root directory is cast to the concrete TargetRootDirectory, so any other
            // implementation in the mapper throws InvalidCastException.
            foreach (TargetRootDirectory targetRootDirectory in _targetRootDirectoryMapper.RootDirectories)
            {
                var distributionRootDirectoryItem = _distributionRootDirectoryItemFactory(targetRootDirectory, DistributionViewModel.Model);
                var distributionRootDirectoryViewModel = _distributionRootDirectoryItemViewModelFactory(distributionRootDirectoryItem);
                Items.Add(distributionRootDirectoryViewModel);
            }
        }

        private void DistributionItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Replace, Move and Reset actions are ignored; nodes are only built through the
            // insert methods.
            if (e.Action != NotifyCollectionChangedAction.Remove)
                return;

            // Each removed model item's node is located by the item's destination relative path.
            foreach (var dataModelItem in e.OldItems.Cast<IDistributionItem>())
            {
                RemoveNodeByDataModelItem(dataModelItem);
            }
        }

        private static bool ShouldCreateTargetDirectory(IDistributionItem dataModelItem)
        {
            // The null check comes first, so short-circuiting keeps IsFromInsert from reading
            // SourceItem on a null model.
            return IsFromPhysicalView(dataModelItem) || IsFromInsert(dataModelItem) || dataModelItem.IsDiscoverableDirectory();
        }

        private static bool IsFromPhysicalView(IDistributionItem dataModelItem)
        {
            // When user imports physical items, there are no associated source items here.
            return dataModelItem == null;
        }

        private static bool IsFromInsert(IDistributionItem dataModelItem)
        {
            // When user inserts program files, source item doesn't exist in source tree.
            return dataModelItem.SourceItem == null;
        }

        private IDistributionItemViewModel CreateDirectoryNode(string name, string path, IDistributionDirectoryItem distributionDirectoryItem, ITreeNodeViewModel parent)
        {
            // A null directory item arrives for a null model, or for a model that is not a
            // directory item.
            if (distributionDirectoryItem == null)
            {
                // When user imports physical items, the directory items need to be created.
                distributionDirectoryItem = FindMatchingPreExistingItem(path, _modelDistributionItems) as IDistributionDirectoryItem;
                if (distributionDirectoryItem == null)
                {
                    distributionDirectoryItem = _distributionDirectoryItemFactory(name, path);
                    distributionDirectoryItem.MoveToDistribution(DistributionViewModel.Model);
                }
            }

            return _distributionDirectoryItemViewModelFactory(distributionDirectoryItem, parent);
        }

        private IDistributionItemViewModel CreateFileNode(IDistributionItem model, ITreeNodeViewModel parent)
        {
            // A non-file model gives no node at all, and nothing is added to the distribution.
            if (!(model is IDistributionFileItem distributionFileItem))
            {
                return null;
            }
            AddToModelDistributionItems(distributionFileItem);
            return _distributionFileItemViewModelFactory(distributionFileItem, parent);
        }

        private IDistributionItemViewModel CreateShortcutNode(IDistributionShortcutItem model, ITreeNodeViewModel parent)
        {
            AddToModelDistributionItems(model);
            return _distributionShortcutItemViewModelFactory(model, parent);
        }

        private void AddToModelDistributionItems(IDistributionItem item)
        {
            // Note we don't use plain 'Contains', because we're creating a new instance of IDistributionFileItem here. At this point, 
            //  FindMatchingPreExistingItem has already filtered out items whose destination paths are already bound with items in the data model.
            if (_modelDistributionItems.All(x => !x.DestinationRelativePath.PathEquals(item.DestinationRelativePath)))
            {
                item.MoveToDistribution(DistributionViewModel.Model);
            }
        }

        private void AddTarget(ITargetRootDirectory targetRoot)
        {
            // The root model is built with a null distribution, and its view model is created even
            // when the root turns out to be present already.
            var model = _distributionRootDirectoryItemFactory(targetRoot, null);
            var viewModel = _distributionRootDirectoryItemViewModelFactory(model);

            // A root is added only when no top node already has its logical name as its
            // destination path.
            if (Items.All(x => x.DestinationPath != targetRoot.LogicalName))
            {
                base.Add(viewModel);
            }
        }

        private void RemoveTarget(ITargetRootDirectory targetName)
        {
            // The root must be in Items; First throws when no top node's path matches the logical
            // name.
            IDistributionItemViewModel targetItem = Items.First(x => x.DestinationPath.PathEquals(targetName.LogicalName));
            base.Remove(targetItem);
        }

        private static IDistributionItem FindMatchingPreExistingItem(string destinationPath, IEnumerable<IDistributionItem> distributionItems)
        {
            // A null collection, as when SetSource got a non-observable source, yields no match
            // instead of an exception.
            if (distributionItems == null)
            {
                return null;
            }
            // Returns the first item whose relative path equals the given path under PathEquals,
            // or null if there is none.
            return distributionItems.FirstOrDefault(
                item => item.DestinationRelativePath.PathEquals(destinationPath));
        }
    }

    public static class DistributionItemsTreeViewModelExtensions
    {
        /// <summary>
        /// Passes the base name "New Folder" and the numbered pattern "New Folder ({0})" to
        /// GetNewUniqueChildName, then inserts a directory under the parent with the name it
        /// returns.
        /// </summary>
        public static IDistributionDirectoryItemViewModel InsertNewDirectory(this IDistributionItemsTreeViewModel distributionItemViewModel, IDistributionItemViewModel parentNode)
        {
            var folderName = TreeUtilities.GetNewUniqueChildName(parentNode, "New Folder", "New Folder ({0})");
            return distributionItemViewModel.InsertNewDirectory(parentNode, folderName);
        }
    }
}
