/*
 * Keeps a flat list of root view models, one per input source item of the solution, in step with
 * that collection. SetSource clears the list, builds a view model for each item with the injected
 * factory, and then subscribes through WPF's weak CollectionChangedEventManager. Later Add
 * notifications append new view models, and Remove notifications drop the view model whose Model
 * equals each removed item. Only these two actions change the list.
 */
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

#nullable enable

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class SourceLogicalTreeViewModel : MirrorTreeViewmodel<ISourceItemViewModel, ISourceItem>, ISourceLogicalTreeViewModel
    {
        private readonly SourceLogicalItemViewModel.Factory _rootFactory;

        public SourceLogicalTreeViewModel(
            ISolutionProvider solutionProvider,
            SourceLogicalItemViewModel.Factory rootFactory)
        {
            _rootFactory = rootFactory;

            if (solutionProvider.Solution != null)
                SetSource(solutionProvider.Solution.InputSourceItems);
        }

        public sealed override void SetSource<T>(T source)
        {
            Clear();
            // The source must be both an IEnumerable<ISourceItem> and an INotifyCollectionChanged,
            // or one of these casts throws InvalidCastException. Items are added before the
            // handler is attached, so the handler only sees later changes.
            AddViewModelsForInputItems((IEnumerable<ISourceItem>)source);
            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)source, SolutionInputItemsOnCollectionChanged);
        }

        private void AddViewModelsForInputItems(IEnumerable<ISourceItem> sourceItems)
        {
            foreach (var sourceItem in sourceItems)
            {
                var vm = _rootFactory(sourceItem);
                Add(vm);
            }
        }

        private void SolutionInputItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The new items are copied into a list before view models are built from them.
                    AddViewModelsForInputItems(e.NewItems.Cast<ISourceItem>().ToList());
                    break;
                case NotifyCollectionChangedAction.Remove:
                {
                    foreach (ISourceItem removedSourceItem in e.OldItems)
                    {
                        // find item to be removed
                        var removeItem = this.First(vm => Equals(vm.Model, removedSourceItem));
                        Remove(removeItem);
                    }

                    break;
                }
            }
        }
    }
}
