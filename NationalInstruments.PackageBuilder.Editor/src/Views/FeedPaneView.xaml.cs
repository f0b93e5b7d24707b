/*
 * Code-behind for the feeds tree pane: toolbar items expand, collapse or open the properties pane,
 * and three routes (a new feed from the view model, the Rename item, F2 on the Name column) start
 * editing the Name cell through PaneUtilities. Editing is refused for non-feed nodes and closed
 * when focus leaves the pane.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public partial class FeedPaneView : UserControl
    {
        /// <summary>
        /// Kept so that a repeated DataContext change to the same instance does not subscribe to
        /// NewFeedAdded twice.
        /// </summary>
        private IFeedPaneViewModel _feedPaneViewModel;

        public FeedPaneView()
        {
            InitializeComponent();
        }

        private void ShowPropertiesBarItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            PaneUtilities.ShowPropertiesPane();
        }

        private void FeedsPaneView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the concrete FeedPaneViewModel is accepted; any other DataContext, including
            // null, leaves the stored view model unchanged.
            if (e.NewValue is FeedPaneViewModel feedPaneViewModel && feedPaneViewModel != _feedPaneViewModel)
            {
                _feedPaneViewModel = feedPaneViewModel;
                _feedPaneViewModel.NewFeedAdded += ViewModelOnNewFeedAdded;
            }
        }

        public void DisabledCommandBindingOnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reports the bound command as unavailable and marks the query handled so it stops
            // routing.
            e.CanExecute = false;
            e.Handled = true;
        }

        private void ExpandAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            FeedsTreeList.View.ExpandAllNodes();
        }

        private void CollapseAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            FeedsTreeList.View.CollapseAllNodes();
        }

        private void ViewModelOnNewFeedAdded(object sender, EventArgs eventArgs)
        {
            PaneUtilities.EditUneditableField(Dispatcher, FeedsTreeList, FeedsTree, "Name");
        }


        private void Rename_OnItemClick(object sender, ItemClickEventArgs e)
        {
            PaneUtilities.EditUneditableField(Dispatcher, FeedsTreeList, FeedsTree, "Name");
        }

        private void FeedsTreeList_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 starts editing only in the Name column; elsewhere the key is left to the tree
            // list.
            if (e.Key == Key.F2 &&
                FeedsTreeList.CurrentColumn.FieldName == "Name")
            {
                PaneUtilities.EditUneditableField(Dispatcher, FeedsTreeList, FeedsTree, "Name");
            }
        }

        private void FeedTree_OnShowingEditor(object sender, DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs e)
        {
            // Cancelling here stops the editor from opening for any node whose content is not a
            // feed view model.
            if (!(((TreeListView)sender).FocusedNode.Content is IFeedViewModel))
            {
                e.Cancel = true;
            }
        }


        private void FeedPaneView_OnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                FeedsTree.CloseEditor();
            }
        }
    }
}
