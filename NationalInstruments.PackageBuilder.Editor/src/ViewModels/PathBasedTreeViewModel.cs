/*
 * Keeps a tree of nodes addressed by separator-delimited paths. InsertItem splits the path into
 * segments and walks down from the root list, matching each folder segment by Name. Missing
 * folders are created with a default model. At the leaf it either adds a new node or swaps the
 * existing one for a replacement. Derived classes decide how nodes are built through CreateNewNode
 * and ReplaceNode. FindTreeNodeByPath uses the same segment walk without creating anything.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public abstract class PathBasedTreeViewModel<TViewModel, TModel> : MirrorTreeViewmodel<TViewModel, TModel>
        where TViewModel : class, ITreeNodeViewModel
    {
        protected abstract TViewModel CreateNewNode(string name, string path, TModel model, ITreeNodeViewModel parent);

        protected abstract TViewModel ReplaceNode(ITreeNodeViewModel oldNode, TModel newModelItem, ITreeNodeViewModel parent);

        public TViewModel InsertItem(TModel item, string path, bool replaceIfExisting = false)
        {
            if (!replaceIfExisting)
            {
                // Without replacement, an existing node at the path is returned unchanged and the
                // item is not stored.
                var foundNode = FindTreeNodeByPath(path);
                if (foundNode != null)
                {
                    return foundNode as TViewModel;
                }
            }
            // For a path with segments dir, sub and file, the walk creates or finds dir and then
            // sub, and file becomes the leaf under sub.
            var pathSegments = new PathSegmentCollection(path);
            return BuildTreePathToItem(pathSegments, item);
        }

        protected static TViewModel FindTreeNodeByName(IEnumerable<ITreeNodeViewModel> treeNodes, string name)
        {
            if (treeNodes == null)
            {
                return null;
            }
            // When several nodes share a name, the first one in the list wins.
            return FindNodesWithName(name, treeNodes).FirstOrDefault();
        }

        protected ITreeNodeViewModel FindTreeNodeByPath(string path)
        {
            var pathSegments = new PathSegmentCollection(path);
            IEnumerable<TViewModel> treeNodes = this;
            // Enumeration skips the leaf, so this loop only visits folder segments.
            foreach (var pathSegment in pathSegments)
            {
                var node = FindTreeNodeByName(treeNodes, pathSegment.Name);
                if (node == null)
                {
                    return null;
                }
                // A node without children yields null here, which makes the next lookup return
                // null.
                treeNodes = node.Children?.Cast<TViewModel>();
            }
            return FindTreeNodeByName(treeNodes, pathSegments.LeafSegment.Name);
        }

        private TViewModel BuildTreePathToItem(PathSegmentCollection pathSegments, TModel item)
        {
            ITreeNodeViewModel currentNode = null;
            IList treeNodes = this;
            foreach (var segment in pathSegments)
            {
                var node = FindOrAddTreeNode(treeNodes, currentNode, segment);
                if (node.Children == null)
                {
                    // Descent stops at a node without a child list, and the leaf then goes into
                    // the list where that node was found.
                    break;
                }
                treeNodes = node.Children;
                currentNode = node;
            }
            return ReplaceOrAddTreeNode(treeNodes, pathSegments.LeafSegment, item, currentNode);
        }

        private TViewModel ReplaceOrAddTreeNode(IList treeNodes, PathSegment pathSegment, TModel dataModelItem, ITreeNodeViewModel parent = null)
        {
            var oldNode = FindTreeNodeByName(treeNodes.Cast<ITreeNodeViewModel>(), pathSegment.Name);
            if (oldNode == null)
            {
                var newNode = CreateNewNode(pathSegment.Name, pathSegment.Path, dataModelItem, parent);
                // A null from CreateNewNode adds nothing and is returned to the caller.
                if (newNode == null)
                {
                    return null;
                }
                treeNodes.Add(newNode);
                return newNode;
            }
            var newTreeNode = ReplaceNode(oldNode, dataModelItem, parent);
            // The replacement is added before the old node is removed, so it ends up last in the
            // list rather than in the old position.
            treeNodes.Add(newTreeNode);
            treeNodes.Remove(oldNode);
            return newTreeNode;
        }

        private ITreeNodeViewModel FindOrAddTreeNode(IList treeNodes, ITreeNodeViewModel parent, PathSegment pathSegment)
        {
            var childNode = FindTreeNodeByName(treeNodes.Cast<ITreeNodeViewModel>(), pathSegment.Name);
            if (childNode != null)
            {
                return childNode;
            }
            // Folder nodes get the default model value, since only the leaf carries an item.
            childNode = CreateNewNode(pathSegment.Name, pathSegment.Path, default, parent);
            treeNodes.Add(childNode);
            return childNode;
        }

        private static IEnumerable<TViewModel> FindNodesWithName(string name, IEnumerable<ITreeNodeViewModel> treeNodes)
        {
            return treeNodes
                .Where(x => StringExtensions.OrdinalEquals(((ISelectableObject) x).Name, name, true))
                .Cast<TViewModel>();
        }
    }
}
