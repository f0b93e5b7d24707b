using System;
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Numbers each node once in pre-order and post-order so ancestry checks take constant time
    /// instead of walking parents.
    /// </summary>
    public class TreeRelationshipChecker
    {
        /// <summary>
        /// Association of a tree node to its recorded order information.
        /// </summary>
        public Dictionary<ITreeNodeViewModel, TreeNodeOrder> TreeNodeOrders { get; }

        public TreeRelationshipChecker(IEnumerable<ITreeNodeViewModel> tree)
        {
            TreeNodeOrders = new Dictionary<ITreeNodeViewModel, TreeNodeOrder>();
            PreprocessTree(tree);
        }

        public bool IsDescendant(ITreeNodeViewModel suspectedAncestor, ITreeNodeViewModel suspectedDescendant)
        {
            TreeNodeOrder ancestor;
            // A node missing from the preprocessed tree is never related to anything.
            if (!TreeNodeOrders.TryGetValue(suspectedAncestor, out ancestor)) return false;

            TreeNodeOrder descendant;
            if (!TreeNodeOrders.TryGetValue(suspectedDescendant, out descendant)) return false;

            // Example: root R with children A and B gets R(1,3), A(2,1), B(3,2). R precedes A and
            // finishes after it, so A descends from R, while A and B are unrelated. Because the
            // comparison is strict, a node is never its own descendant.
            return ancestor.PreOrder < descendant.PreOrder
                   && ancestor.PostOrder > descendant.PostOrder;
        }

        /// <summary>
        /// Preprocess for a representative index of each node with respect to the tree for later comparisons.
        /// </summary>
        public void PreprocessTree(IEnumerable<ITreeNodeViewModel> tree)
        {
            var startingIndex = 0;
            var nextPostOrder = 1;
            foreach (var node in tree)
            {
                // Pre-order numbering continues across roots, so the numbers stay unique for the
                // whole forest.
                startingIndex++;
                PreprocessTree(node, ref startingIndex, ref nextPostOrder);
            }
        }

        private void PreprocessTree(ITreeNodeViewModel node, ref int nextPreOrder, ref int nextPostOrder)
        {
            var thisNodesStartingIndex = nextPreOrder;
            // Element descendants are accounted for
            if (node.HasChildren)
            {
                foreach (var childNode in node.Children)
                {
                    nextPreOrder++;
                    PreprocessTree(childNode, ref nextPreOrder, ref nextPostOrder);
                }
            }

            // This node is complete, the next node to complete will have a postOrder
            // that follows this completed node.
            var order = new TreeNodeOrder(thisNodesStartingIndex, nextPostOrder);
            // Each node must appear once. A repeated node, including one from a second call, makes
            // Dictionary.Add throw.
            TreeNodeOrders.Add(node, order);
            nextPostOrder++;
        }
    }

    /// <summary>
    /// Similar to knowing the beginning and end tags of an element.
    /// The element tree is represented as an array via depth-first search.
    /// If PreOrder is less and PostOrder is greater, the element in question is an ancestor
    /// </summary>
    public class TreeNodeOrder
    {
        /// <summary>
        /// Index in the array representation of the element tree before any of this node's descendants are specified.
        /// </summary>
        public int PreOrder { get; }
        /// <summary>
        /// Index in the array representation of the element tree after all of this node's descendants are specified.
        /// </summary>
        public int PostOrder { get; }

        public TreeNodeOrder(int preOrder, int postOrder)
        {
            PreOrder = preOrder;
            PostOrder = postOrder;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", PreOrder, PostOrder);
        }
    }
}
