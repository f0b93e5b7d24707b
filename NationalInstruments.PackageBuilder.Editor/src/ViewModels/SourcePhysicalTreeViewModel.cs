/*
 * Builds the physical tree from the solution's source item set. Nodes are keyed by absolute path
 * and created through an injected factory. Only items that are real files on disk get nodes: not
 * virtual, not missing and not directories. An item whose path already has a node is skipped. The
 * tree follows later Add and Remove changes to the set, running them synchronously on the UI
 * dispatcher. After each removal, nodes left with no children and no model are pruned bottom-up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public sealed class SourcePhysicalTreeViewModel : PathBasedTreeViewModel<ISourceItemViewModel, ISourceItem>, ISourcePhysicalTreeViewModel
    {
        /// <summary>
        /// Delegate for creation of child objects through a dependency injection factory
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>ISourcePhysicalItemViewModel.</returns>
        public delegate ISourcePhysicalItemViewModel ChildFactory(string path, ISourceItem model, ISourcePhysicalItemViewModel parent);

        private readonly ChildFactory _childFactory;
        /// <summary>
        /// Captured when the tree is constructed, so Application.Current must exist by then.
        /// Collection changes raised on any thread are marshalled to this dispatcher.
        /// </summary>
        private readonly Dispatcher _uiThreadDispatcher = Application.Current.Dispatcher;

        public SourcePhysicalTreeViewModel(ISolutionProvider solutionProvider, ChildFactory childFactory)
        {
            _childFactory = childFactory;
            if (solutionProvider.Solution != null)
            {
                SetSource(solutionProvider.Solution.SourceItemsSet);
            } 
        }

        /// <summary>
        /// The source must be both an enumerable of ISourceItem and an INotifyCollectionChanged, or
        /// the casts throw. The handler is attached through CollectionChangedEventManager, which
        /// holds it as a weak event subscription.
        /// </summary>
        public override void SetSource<T>(T source)
        {
            Clear();
            AddSourceItems((IEnumerable<ISourceItem>)source);
            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)source, SolutionSourceItemsOnCollectionChanged);
        }

        protected override ISourceItemViewModel CreateNewNode(string name, string path, ISourceItem model, ITreeNodeViewModel parent)
        {
            return _childFactory(path, model, parent as ISourcePhysicalItemViewModel);
        }

        /// <summary>
        /// Gives the old node view model the new model, builds a fresh node with the same name and
        /// path through the factory, and carries the old node's children over to it.
        /// </summary>
        protected override ISourceItemViewModel ReplaceNode(ITreeNodeViewModel oldNode, ISourceItem newModelItem, ITreeNodeViewModel parent)
        {
            var sourceItemViewModel = (ISourceItemViewModel) oldNode;
            sourceItemViewModel.SetModel(newModelItem);
            var newNode = CreateNewNode(sourceItemViewModel.Name, sourceItemViewModel.AbsolutePath, newModelItem, parent);
            EnumerableHelper.AddRange(newNode.Children, oldNode.Children);
            return newNode;
        }

        private void AddSourceItems(IEnumerable<ISourceItem> sourceItems)
        {
            // Each item and its DependentItems are passed through GetUniqueTreeNodes, so
            // dependencies get file nodes of their own.
            foreach(var item in sourceItems.GetUniqueTreeNodes(x => x.DependentItems))
            {
                if (!ItemAlreadyInTree(item) && ShouldInsertItem(item))
                {
                    InsertItem(item, item.AbsolutePath, true);
                }
            }
        }

        private bool ItemAlreadyInTree(ISourceItem item)
        {
            return FindTreeNodeByPath(item.AbsolutePath) != null;
        }

        private static bool ShouldInsertItem(ISourceItem item)
        {
            return !item.IsVirtual && !item.IsMissing && !item.IsDirectory;
        }

        private void RemoveSourceItems(IEnumerable<ISourceItem> sourceItems)
        {
            foreach (var item in sourceItems)
            {
                RemoveNodeByDataModelItem(item);
            }
            RemoveEmptyNodes();
        }

        private void RemoveEmptyNodes()
        {
            RemoveEmptyNodes(this);
        }

        /// <summary>
        /// Children are pruned before their parent is tested. For example, with folder nodes A/B
        /// where B is childless and has no model, B is removed first, and then A is removed if it
        /// is also left childless and model-less. Working over a ToArray snapshot lets nodes be
        /// removed while iterating.
        /// </summary>
        private void RemoveEmptyNodes(ICollection<ISourceItemViewModel> nodes)
        {
            var nodesToRemove = nodes.ToArray();

            foreach (var node in nodesToRemove)
            {
                RemoveEmptyNodes(node.Children);
                if (node.Children.Count == 0 && node.Model == null)
                {
                    nodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Removes empty file/folder nodes.
        /// </summary>
        /// <param name="children">The children.</param>
        private void RemoveEmptyNodes(ObservableCollection<ITreeNodeViewModel> children)
        {
            var nodesToRemove = children.ToArray();
            foreach (var node in nodesToRemove)
            {
                RemoveEmptyNodes(node.Children);
                if (node.Children.Count == 0)
                {
                    if ((node as ISourceItemViewModel)?.Model == null)
                    {
                        children.Remove(node);
                    }
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled. Replace, Move and Reset leave the tree unchanged.
        /// Invoke blocks the thread that raised the change until the tree is updated. New items are
        /// copied to a list before they are handed over.
        /// </summary>
        private void SolutionSourceItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _uiThreadDispatcher.Invoke(() => AddSourceItems(e.NewItems.Cast<ISourceItem>().ToList()));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _uiThreadDispatcher.Invoke(() => RemoveSourceItems(e.OldItems.Cast<ISourceItem>()));
                    break;
            }
        }
        
        /// <summary>
        /// The node is looked up by the item's absolute path. It is removed from its parent's
        /// children, or from the top level when it has no parent. When no node has that path,
        /// nothing happens.
        /// </summary>
        private void RemoveNodeByDataModelItem(ISourceItem dataModelItem)
        {
            var oldTreeNode = FindTreeNodeByPath(dataModelItem.AbsolutePath);
            if (oldTreeNode != null)
            {
                if (oldTreeNode.Parent != null)
                {
                    oldTreeNode.Parent.Children?.Remove(oldTreeNode);
                }
                else
                {
                    Remove(oldTreeNode as ISourceItemViewModel);
                }
            }
        }
    }
}
