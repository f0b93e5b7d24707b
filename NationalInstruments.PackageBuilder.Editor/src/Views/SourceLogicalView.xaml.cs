using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for SourceLogicalView.xaml.
    /// </summary>
    public partial class SourceLogicalView : SourceSubViewBase
    {
        private ISourceLogicalTreeViewModel _logicalTreeViewModel;
        /// <summary>
        /// Per instance, so each SourceLogicalView caches the view model resolved from its own
        /// DataContext.
        /// </summary>
        private ISourceLogicalViewModel _sourceLogicalViewModel;
        private bool _logicalTreeLoaded;

        /// <summary>
        /// Initializes a new instance of the SourceLogicalView class by initializing the UI component.
        /// </summary>
        public SourceLogicalView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the backing source logical view model for this view.
        /// </summary>
        private ISourceLogicalViewModel SourceLogicalViewModel
        {
            get
            {
                if (_sourceLogicalViewModel != null)
                {
                    return _sourceLogicalViewModel;
                }

                // Only a SourceLogicalViewModel instance is cached. Any other DataContext yields
                // null, and the lookup is retried on the next access.
                _sourceLogicalViewModel = DataContext as SourceLogicalViewModel;
                return _sourceLogicalViewModel;
            }
        }

        /// <summary>
        /// Updates the source logical tree model and loads it when the view is initially loaded.
        /// This enables the backing logical root tree view model to be properly created..
        /// </summary>
        private void LogicalTreeList_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the tree re-enters the visual tree. The flag keeps nodes
            // and the CollectionChanged handler from being added twice.
            if (_logicalTreeLoaded)
            {
                return;
            }

            UpdateLogicalTreeViewModel();
        }

        /// <summary>
        /// Updates the backing model that describes the logical view and loads the model into the DX Tree Control.
        /// </summary>
        private void UpdateLogicalTreeViewModel()
        {
            _logicalTreeViewModel = SourceLogicalViewModel.SourceLogicalTreeViewModel;
            LoadViewModelData();
            // Set only after loading completes, so a failed load is retried on the next Loaded.
            _logicalTreeLoaded = true;
        }

        /// <summary>
        /// Loads the appropriate view model into the DX Tree List Control.
        /// </summary>
        protected void LoadViewModelData()
        {
            // Batches node creation so the tree list refreshes once, at EndDataUpdate.
            LogicalTreeList.BeginDataUpdate();
            CreateTreeListNodes(_logicalTreeViewModel, LogicalView.Nodes, LogicalView);

            _logicalTreeViewModel.CollectionChanged += (sender, e) =>
                ViewModelRootNodesOnCollectionChanged(sender, e, LogicalView);
            LogicalTreeList.EndDataUpdate();
        }

        /// <summary>
        /// Scrolls the item into view whenever the selected item has changed.
        /// </summary>
        private void LogicalTreeList_OnSelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            // SelectedItems may be null; a null count compares false, so nothing scrolls.
            if (LogicalTreeList.SelectedItems?.Count > 0)
            {
                LogicalTreeList.View.ScrollIntoView(LogicalTreeList.SelectedItems[0]);
            }
        }

        private void LogicalView_OnCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            int result;
            // Two root nodes count as equal, so the column value never orders roots. A root
            // compared with a child falls to the branch below.
            if (e.Node1.Level == 0 && e.Node2.Level == 0)
            {
                result = 0;
            }
            else
            {
                // bool.CompareTo puts false before true, so in ascending order non-directory items
                // come before directories (file vs directory gives -1).
                result = (e.Node1.Content is ISourceDirectoryItemViewModel).CompareTo(e.Node2.Content is ISourceDirectoryItemViewModel);
                if (result == 0)
                {
                    // Value1 must implement IComparable and be non-null, or this throws.
                    result = ((IComparable)e.Value1).CompareTo(e.Value2);
                }
            }

            e.Result = result;
            // Handled makes the tree list use e.Result instead of its default comparison.
            e.Handled = true;
        }

        private void LogicalTreeList_OnSelectionChanged(object sender, TreeListSelectionChangedEventArgs e)
        {
            // Does nothing until a SourceLogicalViewModel has been resolved.
            SourceLogicalViewModel?.OnSelectionChanged();
        }

        /// <summary>
        /// Disables the command on the Binding that it's attached too.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public void DisabledCommandBindingOnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always false, so any command routed through this binding stays disabled; Handled
            // stops the query from reaching other bindings.
            e.CanExecute = false;
            e.Handled = true;
        }
    }
}
