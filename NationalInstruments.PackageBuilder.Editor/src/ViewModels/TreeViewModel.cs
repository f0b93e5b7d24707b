using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Observable root collection of tree nodes that carries the pane owning the tree.
    /// </summary>
    public abstract class TreeViewModel<TViewModel> : ObservableCollection<TViewModel>, ITreeViewModel<TViewModel>
        where TViewModel : ITreeNodeViewModel
    {
        public object ParentViewModel { get; set; }
        /// <summary>
        /// This method explicitly sets the parent view model for a tree and all of its children recursively
        /// </summary>
        /// <param name="parentViewModel">parent view model</param>
        public void SetParentViewModelRecursive(object parentViewModel)
        {
            ParentViewModel = parentViewModel;
            // Covers nested nodes at any depth, not only the top level.
            var recurList = (this as IEnumerable<ITreeNodeViewModel>).GetUniqueTreeNodes(x => x.Children);
            foreach (var item in recurList)
            {
                item.ParentViewModel = parentViewModel;
            }
        }
    }
}
