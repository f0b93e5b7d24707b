/*
 * Maintains a collection of mirror objects, one per item of a read-only observable source, each
 * built by a factory. Source change events arrive through a weak event manager and are replayed
 * via the dispatcher service. Each replay is bracketed by optional BeginUpdate and EndUpdate calls
 * so a bound grid takes the change as one batch. Indexes reported by the source are applied
 * directly, so the mirror has to stay index-aligned with the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;


namespace NationalInstruments.PackageBuilder.Editor
{
    public class ObservableMirrorCollection<TMirror, TSource> : ObservableCollection<TMirror>
    {
        private readonly Func<TSource, TMirror> _mirrorFactory;
        private readonly IDispatcherService _dispatcherService;
        private readonly Func<IDataUpdateService> _getDataUpdateService;

        /// <summary>
        /// Resolved anew on each access; a null getter or a null result skips batching.
        /// </summary>
        private IDataUpdateService DataUpdateService =>
            _getDataUpdateService?.Invoke();

        /// <summary>
        /// Initial mirrors are built from the source's current contents before change tracking
        /// starts.
        /// </summary>
        public ObservableMirrorCollection(ReadOnlyObservableCollection<TSource> source, Func<TSource, TMirror> mirrorFactory, IDispatcherService dispatcherService, Func<IDataUpdateService> getDataUpdateService = null)
        : this(source.Select(mirrorFactory), source, mirrorFactory, dispatcherService, getDataUpdateService)
        {
        }

        private ObservableMirrorCollection(IEnumerable<TMirror> initialItems, INotifyCollectionChanged source, Func<TSource, TMirror> mirrorFactory, IDispatcherService dispatcherService, Func<IDataUpdateService> getDataUpdateService)
        : base(initialItems)
        {
            _getDataUpdateService = getDataUpdateService;
            _mirrorFactory = mirrorFactory;
            _dispatcherService = dispatcherService;
            // CollectionChangedEventManager holds the handler weakly, so the source's event does
            // not keep this collection alive.
            CollectionChangedEventManager.AddHandler(source, Source_CollectionChanged);
        }

        /// <summary>
        /// Overridable point for building a mirror; the default calls the factory given to the
        /// constructor.
        /// </summary>
        protected virtual TMirror CreateMirror(TSource model)
        {
            return _mirrorFactory(model);
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _dispatcherService.Invoke(() => MirrorCollectionChanges(e));
        }

        private void MirrorCollectionChanges(NotifyCollectionChangedEventArgs e)
        {
            var newIndex = e.NewStartingIndex;
            var oldIndex = e.OldStartingIndex;

            var newItems = e.NewItems;
            var oldItemsCount = e.OldItems?.Count ?? 0;
            var newItemsCount = newItems?.Count ?? 0;


            DataUpdateService?.BeginUpdate();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    MirrorItemsAdded(newItems, newItemsCount, newIndex);
                    break;
                case NotifyCollectionChangedAction.Move:
                    MirrorItemsMoved(oldItemsCount, oldIndex, newIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    MirrorItemsRemoved(oldItemsCount, oldIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // A replace is mirrored by removing the old items at the old index, then
                    // inserting fresh mirrors at the new index.
                    MirrorItemsRemoved(oldItemsCount, oldIndex);
                    MirrorItemsAdded(newItems, newItemsCount, newIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset event arguments from the standard collections carry no new items, in
                    // which case the mirror is only cleared.
                    MirrorItemsReset(newItems, newItemsCount);
                    break;
            }

            DataUpdateService?.EndUpdate();
        }

        private void MirrorItemsAdded(IList newItems, int newItemsCount, int newIndex)
        {
            for (var i = 0; i < newItemsCount; i++)
                Insert(newIndex + i, CreateMirror((TSource) newItems[i]));
        }

        private void MirrorItemsMoved(int oldItemsCount, int oldIndex, int newIndex)
        {
            // A single-item move maps straight onto Move; larger blocks are lifted out and
            // reinserted.
            if (oldItemsCount == 1)
            {
                Move(oldIndex, newIndex);
                return;
            }

            var movedItems = this.Skip(oldIndex).Take(oldItemsCount).ToList();
            for (var i = 0; i < oldItemsCount; i++)
                RemoveAt(oldIndex); // Remove the same index because indices shift
            // For example, oldIndex 1, three items and newIndex 5 give an insertion index of 2; a
            // newIndex at or before oldIndex is used unchanged.
            newIndex = newIndex > oldIndex ? newIndex - oldItemsCount : newIndex; // if inserting after the old position, need to adjust by count of removed items
            for (var i = 0; i < movedItems.Count; i++)
                Insert(newIndex + i, movedItems[i]);
        }

        private void MirrorItemsRemoved(int oldItemsCount, int oldIndex)
        {
            for (var i = 0; i < oldItemsCount; i++)
                RemoveAt(oldIndex); // Remove the same index because indices shift
        }

        private void MirrorItemsReset(IList newItems, int newItemsCount)
        {
            Clear();
            for (var i = 0; i < newItemsCount; i++)
                Add(CreateMirror((TSource) newItems[i]));
        }
    }
}
