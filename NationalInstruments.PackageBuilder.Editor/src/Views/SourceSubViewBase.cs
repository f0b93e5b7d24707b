/*
 * Mirrors a tree of ITreeNodeViewModel objects into DevExpress TreeListNode collections and keeps
 * them in step. CreateTreeListNodes wraps each view model node, recurses into its children, and
 * subscribes to its IsMissing changes and to its child collection. Derived views route their root
 * collection changes to ViewModelRootNodesOnCollectionChanged. Collection changes are applied
 * later on the view's dispatcher, and after each child change the parent's expand button and
 * expanded state are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Native;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    ///     Base class for Logical and Physical SubViews in the SourcePane.
    /// </summary>
    public abstract class SourceSubViewBase : UserControl
    {
        /// <summary>
        ///     Create recursive view nodes for the negotiated nodes of a viewModel
        /// </summary>
        protected void CreateTreeListNodes(IEnumerable<ITreeNodeViewModel> viewModelNodes,
            TreeListNodeCollection viewNodes, TreeListView treeListView)
        {
            foreach (var viewModelNode in viewModelNodes)
            {
                // Content holds the view model, which the remove handlers later match by reference
                // to find this node.
                var node = new TreeListNode { Content = viewModelNode };
                // The closure captures this node and tree view, so an IsMissing change refreshes
                // exactly this node's image, queued on the dispatcher.
                viewModelNode.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsMissing")
                    {
                        // For some reason the image doesn't update until you click on it again,
                        //   because the TreeListView never knows it updated.
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            treeListView.RefreshNodeImage(node);
                        }));
                    }
                };

                // The node joins the collection before its children are built, so each level is
                // attached to its parent as the recursion descends.
                viewNodes.Add(node);

                if (viewModelNode.HasChildren)
                {
                    // Recursion depth follows the depth of the view model tree.
                    CreateTreeListNodes(viewModelNode.Children, node.Nodes, treeListView);
                }
                // Set after the children exist, so the expand button reflects HasChildren.
                UpdateNodeExpandButton(node, viewModelNode);

                // Watch the childern of the viewModel node to add or remove nodes dynamically.
                if (viewModelNode.Children != null)
                {
                    // Each node, including nodes added later, gets its own handler bound to its
                    // view node.
                    viewModelNode.Children.CollectionChanged += (s, e) =>
                        ViewModelNodeChildrenOnCollectionChanged(s, e, node, treeListView);
                }
            }
        }

        /// <summary>
        ///     Node expanding tree list event handler.
        /// </summary>
        protected void OnNodeExpanding(object sender, TreeListNodeAllowEventArgs e)
        {
            var node = e.Node;
            if (!(node.Content is SourceItemViewModel))
            {
                var node1 = (ITreeNodeViewModel)node.Content;
            }
        }

        /// <summary>
        ///     Dynamic change of the ViewModel tree, so add or remove nodes dynamically.
        /// </summary>
        protected void ViewModelRootNodesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e,
            TreeListView viewRoot)
        {
            // BeginInvoke queues the change, so updates raised on any thread are applied on the
            // view's thread after the raising call returns.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // New nodes are appended after the existing top-level nodes.
                        CreateTreeListNodes(e.NewItems.Cast<ITreeNodeViewModel>(), viewRoot.Nodes, viewRoot);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var viewModelItemToRemove in e.OldItems.Cast<ITreeNodeViewModel>())
                        {
                            // Content is compared by reference; a view model with no matching node
                            // gives -1 and is skipped.
                            var index =
                                viewRoot.Nodes.FindIndex(node => node.Content == viewModelItemToRemove);
                            if (index >= 0)
                            {
                                viewRoot.Nodes.RemoveAt(index);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset removes every top-level node without recreating any; other actions
                        // leave the nodes unchanged.
                        viewRoot.Nodes.Clear();
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        ///     Dynamic change of the ViewModel tree, so add or remove nodes dynamically.
        /// </summary>
        private void ViewModelNodeChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e,
            TreeListNode viewNode,
            TreeListView treeListView)
        {
            // Same queued handling as the root handler, but applied to one node's children.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        CreateTreeListNodes(e.NewItems.Cast<ITreeNodeViewModel>(), viewNode.Nodes, treeListView);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var viewModelItemToRemove in e.OldItems.Cast<ITreeNodeViewModel>())
                        {
                            var index =
                                viewNode.Nodes.FindIndex(node => node.Content == viewModelItemToRemove);
                            if (index >= 0)
                            {
                                viewNode.Nodes.RemoveAt(index);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        viewNode.Nodes.Clear();
                        break;
                }
                var viewModel = (ITreeNodeViewModel)viewNode.Content;
                // Recomputed after every change; for example, removing the last child hides the
                // expand button.
                UpdateNodeExpandButton(viewNode, viewModel);
            }));
        }

        /// <summary>
        ///     Handle the ExpandButton and the Expanded properties.
        /// </summary>
        private static void UpdateNodeExpandButton(TreeListNode viewNode, ITreeNodeViewModel viewModel)
        {
            viewNode.IsExpandButtonVisible = viewModel.HasChildren ? DefaultBoolean.True : DefaultBoolean.False;
            // Directory nodes are set expanded and all others collapsed on every call, so a
            // collapsed directory is expanded again when its children change.
            viewNode.SetNodeExpanded(viewModel is ISourceDirectoryItemViewModel);
        }

        /// <summary>
        ///     Show properties view item click event handler.
        /// </summary>
        protected void ShowPropertiesBarItemOnItemClick(object sender, ItemClickEventArgs e)
        {
            // The click only delegates to PaneUtilities.ShowPropertiesPane.
            PaneUtilities.ShowPropertiesPane();
        }
    }
}
