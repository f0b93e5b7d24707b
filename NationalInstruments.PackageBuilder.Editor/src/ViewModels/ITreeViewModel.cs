/*
 * Defines tree view models. Each node is selectable and knows its parent, its observable children
 * and whether it has any. A tree is an observable list of nodes that can set a parent view model
 * recursively.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface ITreeNodeViewModel :
        ISelectableObject,
        ISupportParentViewModel
    {
        ITreeNodeViewModel Parent { get; }
        System.Collections.ObjectModel.ObservableCollection<ITreeNodeViewModel> Children { get; }
        bool HasChildren { get; }
    }

    public interface ITreeViewModel<TViewModel> : 
        IList<TViewModel>, 
        INotifyCollectionChanged, 
        ISupportParentViewModel
        where TViewModel : ITreeNodeViewModel
    {
        void SetParentViewModelRecursive(object parentViewModel);
    }
}
