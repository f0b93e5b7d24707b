/*
 * Declares a tree view model that mirrors a model collection. Derived classes bind it through
 * SetSource to a source that also reports changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public abstract class MirrorTreeViewmodel<TViewModel, TModel> : 
        TreeViewModel<TViewModel>,
        IMirrorTreeViewModel<TViewModel, TModel> 
        where TViewModel : ITreeNodeViewModel
    {
        public abstract void SetSource<T>(T source) where T : IEnumerable<TModel>, INotifyCollectionChanged;
    }
}
