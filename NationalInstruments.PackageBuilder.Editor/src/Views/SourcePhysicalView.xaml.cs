/*
 * Shows the physical source tree in a DevExpress tree list. On the first Loaded event it takes the
 * tree root from the view model and builds the view nodes through the base class inside one
 * data-update batch. It then subscribes to root collection changes and expands all nodes. It sorts
 * directories ahead of other items, scrolls the first selected item into view, forwards selection
 * changes to the view model, and provides a CanExecute handler that always reports false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    ///     SourcePhysicalView Interaction logic
    /// </summary>
    public partial class SourcePhysicalView : SourceSubViewBase
    {
        /// <summary>
        /// Static, so the first non-null view model found is shared by every instance of this view.
        /// </summary>
        private static ISourcePhysicalViewModel _sourcePhysicalViewModel;
        private ISourcePhysicalTreeViewModel _physicalTreeRoot;
        /// <summary>
        /// Guards against building the nodes again on later Loaded events.
        /// </summary>
        private bool _physicalTreeLoaded;

        /// <summary>
        ///     Ctor
        /// </summary>
        public SourcePhysicalView()
        {
            InitializeComponent();
        }

        #region Properties

        private ISourcePhysicalViewModel SourcePhysicalViewModel
        {
            get
            {
                if (_sourcePhysicalViewModel != null)
                {
                    return _sourcePhysicalViewModel;
                }
                // Retried on each access until DataContext is an ISourcePhysicalViewModel; null
                // until then.
                _sourcePhysicalViewModel = DataContext as ISourcePhysicalViewModel;
                return _sourcePhysicalViewModel;
            }
        }

        #endregion

        #region WPF Events

        private void PhysicalTreeList_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!_physicalTreeLoaded)
            {
                UpdatePhysicalTreeViewModel();
            }
        }

        /// <summary>
        ///     Creates view nodes for the given viewModel nodes.
        /// </summary>
        private void UpdatePhysicalTreeViewModel()
        {
            // Requires SourcePhysicalViewModel to be non-null here, or this throws.
            _physicalTreeRoot = SourcePhysicalViewModel.SourcePhysicalTreeViewModel;

            LoadPhysicalViewModelData();

            _physicalTreeLoaded = true;
            PhysicalTreeList.View.ExpandAllNodes();
        }

        private void LoadPhysicalViewModelData()
        {
            // Batches node creation so the tree list refreshes once at EndDataUpdate rather than
            // once per added node.
            PhysicalTreeList.BeginDataUpdate();

            CreateTreeListNodes(_physicalTreeRoot, PhysicalView.Nodes, PhysicalView);

            // wire event for dynamic collection changes
            _physicalTreeRoot.CollectionChanged += (sender, e) =>
                ViewModelRootNodesOnCollectionChanged(sender, e, PhysicalView);

            PhysicalTreeList.EndDataUpdate();
        }

        /// <summary>
        ///     Scroll the tree control so the selected item is in view
        /// </summary>
        private void PhysicalTreeList_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (PhysicalTreeList.SelectedItems?.Count > 0)
            {
                PhysicalTreeList.View.ScrollIntoView(PhysicalTreeList.SelectedItems[0]);
            }
        }

        /// <summary>
        ///     DirectoryItemViewModels need to be at the top when sorted.
        /// </summary>
        private void PhysicalView_OnCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            // A bool comparison ranks true above false. A directory Node1 against a file Node2
            // gives false.CompareTo(true) = -1, so the directory sorts first; two directories or
            // two non-directories give 0.
            var res = (e.Node2.Content is ISourceDirectoryItemViewModel).CompareTo(e.Node1.Content is ISourceDirectoryItemViewModel);
            if (res == 0)
            {
                // Ties fall back to the column values, which must be non-null and IComparable.
                res = ((IComparable)e.Value1).CompareTo(e.Value2);
            }

            e.Result = res;
            // Handled makes the grid use this Result instead of its default comparison.
            e.Handled = true;
        }

        /// <summary>
        ///     Sets the selected list in the TreeViewModel.
        /// </summary>
        private void PhysicalTreeList_OnSelectionChanged(object sender, TreeListSelectionChangedEventArgs e)
        {
            SourcePhysicalViewModel?.OnSelectionChanged();
        }

        #endregion
        #region Event Handlers

        /// <summary>
        ///     Disabled command binding event handler. Used to disable the cut and paste commands.
        /// </summary>
        public void DisabledCommandBindingOnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Handled stops the CanExecute query from routing on to other bindings.
            e.Handled = true;
        }

        #endregion
    }
}
