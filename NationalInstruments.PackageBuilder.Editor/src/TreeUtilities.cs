using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Helpers for naming tree nodes and for filtering nested selections.
    /// </summary>
    public static class TreeUtilities
    {
        /// <summary>
        /// Compares the given nodes against each other using the tree that contains them and filters out any nodes that are children of other nodes from the collection.
        /// </summary>
        /// <param name="tree">The tree the nodes are a part of.</param>
        /// <param name="nodes">Nodes that will be filtered for hierarchical relationships.</param>
        /// <returns>The list of nodes filtered for hierarchical relationships.</returns>
        public static IList<ITreeNodeViewModel> FilterDescendants(IEnumerable<ITreeNodeViewModel> tree, IEnumerable<ITreeNodeViewModel> nodes)
        {
            var checker = new TreeRelationshipChecker(tree);
            // Materialized once because the list is scanned again for every node.
            var treeNodeViewModels = nodes as ITreeNodeViewModel[] ?? nodes.ToArray();
            // Keeps a node only if no other listed node is its ancestor. Example: selecting folder
            // F and F's child a returns just F. Nodes absent from tree are always kept.
            var filtered = treeNodeViewModels.Where(node => !treeNodeViewModels.Any(x => checker.IsDescendant(x, node))).ToList();
            return filtered;
        }
        
        /// <summary>
        /// Gets a name for a node that won't collide with any existing child node names of the parent.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="newItemName">Name for the new child node.</param>
        /// <param name="newItemNameFormattedForUniqueNumber">Formatting for appending a unique integer.</param>
        /// <returns>A unique name for the new child node.</returns>
        public static string GetNewUniqueChildName(ITreeNodeViewModel parentNode, string newItemName, string newItemNameFormattedForUniqueNumber) 
        {
            return GetNewUniqueChildName(parentNode.Children, newItemName, newItemNameFormattedForUniqueNumber);
        }

        /// <summary>
        /// Gets a name for a node that won't collide with any existing node names in the given collection of nodes.
        /// </summary>
        /// <param name="treeNodes">The tree nodes to check for existing names.</param>
        /// <param name="newItemName">Name of the new node.</param>
        /// <param name="newItemNameFormattedForUniqueNumber">Formatting for appending a unique integer.</param>
        /// <returns>A unique name for the new node.</returns>
        public static string GetNewUniqueChildName(IList<ITreeNodeViewModel> treeNodes, string newItemName, string newItemNameFormattedForUniqueNumber)
        {
            var newChildName = newItemName;
            var newIndex = 0;

            // Tries newItemName as given first, then the format with 1, 2 and so on until no node
            // matches. Every node must implement ISelectableObject for the cast.
            while (treeNodes.Any(x => ((ISelectableObject)x).Name.OrdinalEquals(newChildName, true)))
            {
                newIndex++;
                newChildName = newItemNameFormattedForUniqueNumber.FormatUserText(newIndex);
            }

            return newChildName;
        }

        /// <summary>
        /// Unambiguously gets the root of the tree that the given node is in.
        /// </summary>
        /// <param name="node">Any node in a tree.</param>
        /// <returns>The root of the tree.</returns>
        public static ITreeNodeViewModel GetRootNode(ITreeNodeViewModel node)
        {
            if (node.Parent == null)
            {
                return node;
            }
            // Recurses once per level, so the recursion depth equals the node's distance from the
            // root.
            return GetRootNode(node.Parent);
        }
    }
}
