/*
 * Code-behind for the distributions pane, a DevExpress tree list whose rows are either
 * distributions or package relationships. It keeps the latest view model from DataContext and
 * listens for its NewDistributionAdded event. New distributions, the Rename item and F2 all put
 * the Name column into edit mode through PaneUtilities.EditUneditableField. ShowingEditor decides
 * per row type which columns may be edited, and the open editor is closed when keyboard focus
 * leaves the pane.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for DistributionsManagerPaneView.xaml
    /// </summary>
    public partial class DistributionsManagerPaneView
    {
        /// <summary>
        /// Set only from DataContext changes; used to avoid attaching the NewDistributionAdded
        /// handler twice.
        /// </summary>
        private IDistributionManagerPaneViewModel _distributionsManagerPaneViewModel;

        public DistributionsManagerPaneView()
        {
            InitializeComponent();
        }

        private void ShowPropertiesBarItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            PaneUtilities.ShowPropertiesPane();
        }

        private void DistributionEditorPaneView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as IDistributionManagerPaneViewModel;
            // A null DataContext leaves the field unchanged, so switching from view model A to
            // null and back to A does not add a second handler.
            if (viewModel != null && viewModel != _distributionsManagerPaneViewModel)
            {
                _distributionsManagerPaneViewModel = viewModel;
                _distributionsManagerPaneViewModel.NewDistributionAdded += DistributionsManagerPaneViewModelOnNewDistributionAdded;
            }
        }

        private void DistributionsManagerPaneViewModelOnNewDistributionAdded(object sender, EventArgs e)
        {
            // Runs when the view model raises NewDistributionAdded, so the new row's Name is
            // opened for editing straight away.
            PaneUtilities.EditUneditableField(Dispatcher, DistributionsTreeList, DistributionsTree, "Name");
        }

        private void ExpandAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DistributionsTreeList.View.ExpandAllNodes();
        }

        private void CollapseAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DistributionsTreeList.View.CollapseAllNodes();
        }

        /// <summary>
        /// Setting Handled stops the routed CanExecute query at this binding, so the bound command
        /// stays disabled and is not re-enabled by a handler further up the tree.
        /// </summary>
        private void DisabledCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        private void Rename_OnItemClick(object sender, ItemClickEventArgs e)
        {
            PaneUtilities.EditUneditableField(Dispatcher, DistributionsTreeList, DistributionsTree, "Name");
        }

        private void DistributionsTreeList_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var node = DistributionsTree.FocusedNode;
            // F2 starts a rename only when the focused row is a distribution rather than a
            // relationship and the current column is Name; every other key passes through
            // untouched.
            if (node != null
                && !(node.Content is IPackageRelationshipViewModel)
                && e.Key == Key.F2
                && DistributionsTreeList.CurrentColumn.FieldName == "Name")
            {
                PaneUtilities.EditUneditableField(Dispatcher, DistributionsTreeList, DistributionsTree, "Name");
            }
        }

        private void DistributionsTree_OnShowingEditor(object sender, DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs e)
        {
            // Relationship rows and distribution rows have different editable columns, so the row
            // type is checked first.
            var rel = DistributionsTree.FocusedNode.Content as IPackageRelationshipViewModel;
            if (rel != null)
            {
                // For a relationship, only Version is locked, and only while it is synced to the
                // package, because its value then follows the package.
                e.Cancel = (DistributionsTreeList.CurrentColumn.FieldName == "Version" && rel.IsVersionSyncedToPackage);
            }
            else
            {
                // Distribution rows have no relationship data, so Relation and Constraint never
                // open an editor, while Name and the other columns can.
                e.Cancel = (DistributionsTreeList.CurrentColumn.FieldName == "Relation" || DistributionsTreeList.CurrentColumn.FieldName == "Constraint");
            }
        }

        private void DistributionsManagerPaneView_OnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cancel editing when focus changes
            if (!IsKeyboardFocusWithin)
            {
                // Runs only when focus moves outside the whole pane, not between cells within it,
                // so a half-typed value is not left open in an inactive pane.
                DistributionsTree.CloseEditor();
            }
        }
    }
}
