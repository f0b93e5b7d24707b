/*
 * Mirrors the solution's feeds as a list of feed view models for the feeds tree. SetSource clears
 * the list and wraps each feed through a factory chosen by the feed's runtime type. It then
 * follows additions and removals on the source collection. The class also checks feed names for
 * uniqueness across its view models and lets the tree ask each node for its own children.
 */
using Autofac.Features.Indexed;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class FeedsTreeViewModel : MirrorTreeViewmodel<IFeedViewModel, IFeed>, IFeedsTreeViewModel, IChildNodesSelector
    {
        private readonly IShellViewModel _shellViewModel;
        private readonly IIndex<Type, Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>> _feedViewModelFactory;

        public FeedsTreeViewModel(ISolutionProvider solutionProvider,
            IShellViewModel shellViewModel,
            IIndex<Type, Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>> feedViewModelFactory)
        {
            _shellViewModel = shellViewModel;
            _feedViewModelFactory = feedViewModelFactory;
            // When no solution is loaded, the tree stays empty until SetSource is called.
            if (solutionProvider.Solution != null)
            {
                SetSource(solutionProvider.Solution.Feeds);
            }
        }

        public sealed override void SetSource<T>(T source)
        {
            // A source that is not an ObservableCollection<IFeed> arrives at the overload below as
            // null.
            SetSource(source as ObservableCollection<IFeed>);
        }

        public void SetSource(ObservableCollection<IFeed> source)
        {
            Clear();
            AddFeeds(source);
            // CollectionChangedEventManager holds the handler through a weak reference, so the
            // source collection does not keep this tree alive.
            CollectionChangedEventManager.AddHandler(source, SolutionFeeds_OnCollectionChanged);
        }

        public bool ValidateUniqueName(IFeedViewModel feedViewModel, string newName)
        {
            // The feed being renamed is excluded, so keeping its own current name passes. The new
            // name must not match any other feed's name under OrdinalEquals with its flag set to
            // true.
            return this.Except(new[] { feedViewModel }).All(f => !f.Name.OrdinalEquals(newName, true));
        }

        private void SolutionFeeds_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddFeeds(e.NewItems.Cast<IFeed>());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IFeed removedFeed in e.OldItems)
                {
                    // First requires a view model whose Model is the removed feed instance and
                    // throws if none exists.
                    this.Remove(this.First(vm => vm.Model == removedFeed));
                }
            }
        }

        private void AddFeeds(IEnumerable<IFeed> feeds)
        {
            foreach (var feed in feeds)
            {
                Add(CreateNewViewModelForFeed(feed));
            }
        }

        private IFeedViewModel CreateNewViewModelForFeed(IFeed feed)
        {
            // The key is the feed's concrete type, so each feed class needs its own registered
            // view model constructor.
            IFeedViewModel feedViewModel = _feedViewModelFactory[feed.GetType()](feed, _shellViewModel, this);
            // This is set only after the factory returns, so work done in the feed view model's
            // constructor sees ParentViewModel as it was before this assignment.
            feedViewModel.ParentViewModel = ParentViewModel;
            return feedViewModel;
        }

        public IEnumerable SelectChildren(object item)
        {
            // Items that do not implement IChildNodesSelector yield null.
            return (item as IChildNodesSelector)?.SelectChildren(item);
        }
    }
}
