/*
 * Static helpers used by pane views: asking for the properties pane through the default messenger,
 * flattening a tree of node view models into a list, and forcing an editor open on a column that
 * does not normally allow editing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    internal class PaneUtilities
    {
        public static void ShowPropertiesPane()
        {
            // Reaches subscribers of Messenger.Default, such as a PaneManager registered on it,
            // which then navigate to the properties region.
            Messenger.Default.Send(new ShowPaneMessage(Pane.PropertiesPane));
        }

        /// <summary>
        /// Pre-order depth-first: the node itself comes first, then each subtree in child order;
        /// for A with children B (child C) and D, the result is A, B, C, D.
        /// </summary>
        public static IList<ITreeNodeViewModel> GetFlattenedListOfTreeNodes(ITreeNodeViewModel node)
        {
            var listOfNodes = new List<ITreeNodeViewModel> {node};
            if (node.HasChildren)
            {
                // Children is cast to IEnumerable<ITreeNodeViewModel>, so it must hold that
                // element type or the cast throws InvalidCastException.
                listOfNodes.AddRange(GetFlattenedListOfTreeNodes((IEnumerable<ITreeNodeViewModel>)node.Children));
            }
            return listOfNodes;
        }

        /// <summary>
        /// Applies the same ordering as the single-node overload to each root in turn; an empty
        /// sequence yields an empty list.
        /// </summary>
        public static IList<ITreeNodeViewModel> GetFlattenedListOfTreeNodes(IEnumerable<ITreeNodeViewModel> nodes)
        {
            var listOfNodes = new List<ITreeNodeViewModel>();
            foreach (var node in nodes)
            {
                listOfNodes.Add(node);
                if (node.HasChildren)
                {
                    listOfNodes.AddRange(GetFlattenedListOfTreeNodes((IEnumerable<ITreeNodeViewModel>)node.Children));
                }
            }
            return listOfNodes;
        }

        public static void EditUneditableField(Dispatcher dispatcher, TreeListControl treeListControl, TreeListView treeListView, string columnField)
        {
            // Queued at Input priority, so it runs after the current work instead of inside the
            // caller.
            dispatcher.BeginInvoke(new Action(() =>
            {
                var column = treeListControl.Columns[columnField];
                treeListControl.CurrentColumn = column;
                // Editing is allowed only long enough for ShowEditor to open the editor, then
                // switched back off, so the column ends non-editable even if it allowed editing
                // before.
                column.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                treeListView.ShowEditor(true);
                column.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }), DispatcherPriority.Input);
        }
    }
}
