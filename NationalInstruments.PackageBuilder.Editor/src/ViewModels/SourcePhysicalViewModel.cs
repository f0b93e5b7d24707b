/*
 * Runs the "File System View" sub-view of the source pane and registers itself as the pane's
 * PhysicalViewModel when constructed. It offers copying the absolute path of a single selected
 * item. Removing items is not offered here: the remove command does nothing and is never enabled.
 * When the provider's Solution changes, the tree is rebuilt from the new solution's source item
 * set.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class SourcePhysicalViewModel : SourceSubViewModelBase, ISourcePhysicalViewModel
    {
        public SourcePhysicalViewModel(IPaneCommandDispatcher paneCommandDispatcher,
                                       ISourcePaneViewModel sourcePaneViewModel,
                                       ISourcePhysicalTreeViewModel treeViewModel,
                                       IFileSystemAccessor fileSystemAccessor,
                                       IMessenger messenger,
                                       ICommandLockingService commandLockingService,
                                       IDragDropHelper dragDropHelper,
                                       ISolutionProvider solutionProvider,
                                       ISelectionManager selectionManager,
                                       IPaneSelection paneSelection,
                                       ILogger logger)
            : base("File System View", Pane.SourcePanePhysicalView, paneCommandDispatcher, sourcePaneViewModel, treeViewModel, fileSystemAccessor, messenger, commandLockingService, dragDropHelper, solutionProvider, selectionManager, paneSelection, logger)
        {
            sourcePaneViewModel.PhysicalViewModel = this;
        }

        public ISourcePhysicalTreeViewModel SourcePhysicalTreeViewModel => TreeViewModel as ISourcePhysicalTreeViewModel;

        #region Copy Source Path

        /// <summary>
        /// The cast assumes the current item is an ISourceItemViewModel. CanCopySourcePath only
        /// enables the command when exactly one item is selected.
        /// </summary>
        public void CopySourcePath()
        {
            Clipboard.SetText(((ISourceItemViewModel)PaneSelection.CurrentItem).AbsolutePath);
        }

        public bool CanCopySourcePath()
        {
            return PaneSelection.IsSingleItem;
        }

        #endregion //Copy Source Path

        #region Remove

        public override void RemoveSelectedItems()
        {
        }

        public override bool CanRemoveSelectedItems()
        {
            return false;
        }

        #endregion //Remove

        /// <summary>
        /// SetSource clears the tree and repopulates it, so every solution switch rebuilds the tree
        /// from scratch.
        /// </summary>
        protected override void SolutionProviderOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SolutionProvider.Solution))
            {
                TreeViewModel.SetSource(SolutionProvider.Solution.SourceItemsSet);
            }
        }
    }
}
