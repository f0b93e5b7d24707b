using System.Collections.Generic;
using System.Collections.Specialized;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Tree of view models that mirrors a source collection of models.
    /// </summary>
    /// <typeparam name="TViewModel">Type of the tree node view models.</typeparam>
    /// <typeparam name="TModel">Type of the mirrored models.</typeparam>
    public interface IMirrorTreeViewModel<TViewModel, in TModel> : ITreeViewModel<TViewModel> where TViewModel : ITreeNodeViewModel
    {
        /// <summary>
        /// Sets the collection of models that the tree mirrors.
        /// </summary>
        /// <typeparam name="T">Type of the source collection.</typeparam>
        /// <param name="source">The source collection.</param>
        void SetSource<T>(T source) where T : INotifyCollectionChanged, IEnumerable<TModel>;
    }
}
