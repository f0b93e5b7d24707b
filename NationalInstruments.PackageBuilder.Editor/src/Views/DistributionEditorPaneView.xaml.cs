/*
 * Code-behind for the distribution editor pane, which shows distribution items in a DevExpress
 * tree list and forwards user actions to the view model taken from DataContext. The view model is
 * captured when DataContext changes and is then used by the clipboard handlers and command
 * bindings, so they need it set before they run. Renaming the Name column can start from three
 * places: the view model's new-item event, the rename menu item and F2. All three go through one
 * shared helper. A custom sort, editor gating and paired data-update calls keep the tree stable
 * while it is being edited.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpf.Bars;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public partial class DistributionEditorPaneView : UserControl
    {
        private IDistributionEditorPaneViewModel _distributionEditorPaneViewModel;
        public DistributionEditorPaneView()
        {
            InitializeComponent();
        }

        private void ExpandAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DistributionItemsTreeList.View.ExpandAllNodes();
        }

        private void CollapseAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DistributionItemsTreeList.View.CollapseAllNodes();
        }

        private void ShowPropertiesBarItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            PaneUtilities.ShowPropertiesPane();
        }

        #region Sorting Behavior

        /// <summary>
        /// Orders nodes first by kind, then by cell value. bool.CompareTo ranks false before true,
        /// so a non-directory node (false) against a directory node (true) gives -1 and sorts first
        /// in ascending order. Only two nodes of the same kind fall through to comparing their
        /// values.
        /// </summary>
        private void DistributionItemsTree_OnCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            int compareResult = (e.Node1.Content is IDistributionDirectoryItemViewModel).CompareTo(e.Node2.Content is IDistributionDirectoryItemViewModel);
            if (compareResult == 0)
            {
                compareResult = ((IComparable)e.Value1).CompareTo((IComparable)e.Value2);
            }
            e.Result = compareResult;
            e.Handled = true;
        }

        #endregion
        #region Context Target

        /// <summary>
        /// Captures the view model and subscribes to its new-item event. A null or non-matching
        /// DataContext is ignored, and setting the same instance again does not subscribe twice.
        /// </summary>
        private void DistributionEditorPaneView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as IDistributionEditorPaneViewModel;
            var localValue = newValue;
            if ((newValue != null) && (localValue != _distributionEditorPaneViewModel))
            {
                _distributionEditorPaneViewModel = localValue;
                _distributionEditorPaneViewModel.NewRenamableItemAdded += ViewModelOnNewRenamableItemAdded;
            }
        }
        #endregion

        #region Cut, Copy, Paste Behavior
        /// <summary>
        /// While a cell editor is open, the method returns without setting Handled, so the editor's
        /// own text copy still works. Otherwise Handled is set even when nothing can be copied,
        /// which stops the grid from doing its default cell copy.
        /// </summary>
        private void DistributionItemsTreeList_OnCopyingToClipboard(object sender, TreeListCopyingToClipboardEventArgs e)
        {
            if (DistributionItemsTree.IsEditing)
            {
                return;
            }
            if (_distributionEditorPaneViewModel.CanCopy())
            {
                _distributionEditorPaneViewModel.Copy();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Uses the same rule as copying: the open editor keeps its own paste, and otherwise the
        /// grid's default paste is always suppressed.
        /// </summary>
        private void DistributionItemsTreeList_OnPastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
            if (DistributionItemsTree.IsEditing)
            {
                return;
            }
            if (_distributionEditorPaneViewModel.CanPaste())
            {
                _distributionEditorPaneViewModel.Paste();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks the view model directly, so this relies on DataContext having already set the
        /// field. Until then the field is null.
        /// </summary>
        private void CutCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _distributionEditorPaneViewModel.CanCut();
            e.Handled = true;
        }

        private void CutCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _distributionEditorPaneViewModel.Cut();
        }

        /// <summary>
        /// The routed Copy command is always reported as unavailable. Copying in the tree goes
        /// through the grid's clipboard event handled above.
        /// </summary>
        private void CopyCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        private void PasteCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _distributionEditorPaneViewModel.CanPaste();
            e.Handled = true;
        }
        #endregion

        #region Editing Behavior
        /// <summary>
        /// Closes any open cell editor once keyboard focus leaves the pane, so an edit does not
        /// stay open after the user moves elsewhere.
        /// </summary>
        private void DistributionEditorPaneView_OnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsKeyboardFocusWithin)
            {
                DistributionItemsTree.CloseEditor();
            }   
        }

        /// <summary>
        /// Starts editing the Name column when the view model reports a new renamable item, using
        /// the same helper as the rename menu and F2.
        /// </summary>
        private void ViewModelOnNewRenamableItemAdded(object sender, EventArgs eventArgs)
        {
            PaneUtilities.EditUneditableField(Dispatcher, DistributionItemsTreeList, DistributionItemsTree,
                "Name");
        }

        private void Rename_OnItemClick(object sender, ItemClickEventArgs e)
        {
            PaneUtilities.EditUneditableField(Dispatcher, DistributionItemsTreeList, DistributionItemsTree,
                "Name");
        }

        private void DistributionItemsTreeList_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 starts a rename only when the current column is Name. F2 in any other column is
            // not handled here.
            if (e.Key == Key.F2 && DistributionItemsTreeList.CurrentColumn.FieldName ==
                "Name")
            {
                PaneUtilities.EditUneditableField(Dispatcher, DistributionItemsTreeList, DistributionItemsTree,
                    "Name");
            }
        }

        /// <summary>
        /// Cancels editing when the focused node is a root directory item or a file item, so those
        /// rows cannot be renamed inline.
        /// </summary>
        private void DistributionItemsTree_OnShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            var focusedNode = DistributionItemsTree.FocusedNode;
            if ((focusedNode.Content is IDistributionRootDirectoryItemViewModel) |
                (focusedNode.Content is IDistributionFileItemViewModel))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Suspends grid data updates while an editor is shown, so a re-sort or refresh does not
        /// move the row being edited. This must stay paired with EndDataUpdate when the editor is
        /// hidden.
        /// </summary>
        private void DistributionItemsTree_ShownEditor(object sender, TreeListEditorEventArgs e)
        {
            DistributionItemsTreeList.BeginDataUpdate();
        }

        private void DistributionItemsTree_HiddenEditor(object sender, TreeListEditorEventArgs e)
        {
            DistributionItemsTreeList.EndDataUpdate();
        }

        #endregion
    }

    // This class will evaluate whether the provided target is an empty RootDirectoryItemViewModel.
    // It is used for styling an item in the DistributionEditor.
    internal class TargetRootDirAndEmptyConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be a bool for the result to be true: any other type becomes null, which
        /// is not equal to false. Together, the result is true only when values[0] is false and
        /// values[1] is a root directory item.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var isEmpty = values[0] as bool?;
            return (isEmpty == false)&& (values[1] is IDistributionRootDirectoryItemViewModel);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
