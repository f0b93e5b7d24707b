/*
 * Chooses the folder node type a tree row shows for a source item, using the row's expansion
 * state; a missing item is checked first, so it outranks being virtual or discoverable.
 */
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    public static class TreeListNodeExtensions
    {
        public static NodeType GetDirectoryNodeType(this TreeListNode treeListNode,
            ISourceItemViewModel sourceItemViewModel)
        {
            if (sourceItemViewModel.IsMissing)
            {
                return NodeType.InputFileMissing;
            }

            if (sourceItemViewModel.IsVirtual)
            {
                return treeListNode.IsExpanded ? NodeType.VirtualFolderOpen : NodeType.VirtualFolderClosed;
            }
            
            if (sourceItemViewModel.Model.IsDiscoverable)
            {
                // An expanded discoverable folder with no children still shows as closed.
                return treeListNode.IsExpanded && sourceItemViewModel.HasChildren
                    ? NodeType.InputFolderOpen
                    : NodeType.InputFolderClosed;
            }
            
            // A non-discoverable folder shows closed even when expanded.
            return NodeType.InputFolderClosed;
        }
    }
}
