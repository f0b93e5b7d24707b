/*
 * Reacts to tree list node changes. A newly added node is expanded. When a removal leaves a parent
 * with no children, that parent is collapsed. Other change types are ignored.
 */
using System.ComponentModel;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Native;
using DevExpress.Xpf.Grid.TreeList;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Expand nodes added to the tree or collapse the parent if its last child is removed.
    /// </summary>
    public class TreeExpandWhenNodeAddedBehavior : Behavior<TreeListView>
    {
        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.NodeChanged += TreeListViewOnNodeChanged;
        }

        private void TreeListViewOnNodeChanged(object sender, TreeListNodeChangedEventArgs args)
        {
            switch (args.ChangeType)
            {
                case DevExpress.Data.TreeList.NodeChangeType.Add:
                    args.Node.SetNodeExpanded(true);
                    break;
                case DevExpress.Data.TreeList.NodeChangeType.Remove:
                    // The null check comes first because a top-level node has no parent. A parent
                    // that still has children stays expanded.
                    if (args.Node.ParentNode != null && !args.Node.ParentNode.HasChildren)
                    {
                        args.Node.ParentNode.SetNodeExpanded(false);
                    }
                    break;
            }
        }
        
    }
}
