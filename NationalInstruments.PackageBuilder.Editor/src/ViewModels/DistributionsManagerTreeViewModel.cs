/*
 * Keeps a list of distribution view models that mirrors the solution's distribution collection.
 * SetSource clears the list and creates one view model per distribution through a factory chosen
 * by the distribution's type. It then subscribes through the weak CollectionChangedEventManager so
 * that later adds and removes in the source update the list. The class also checks names for
 * uniqueness against the other distributions and forwards child selection to the item itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Collection of IDistributionViewModels.
    /// </summary>
    public sealed class DistributionsManagerTreeViewModel : MirrorTreeViewmodel<IDistributionViewModel, IDistribution>, IDistributionsManagerTreeViewModel, IChildNodesSelector
    {
        /// <summary>
        /// These factories create the view models for packages and source distributions, and each
        /// receives the model together with this tree.
        /// </summary>
        private readonly Func<IPackage, IDistributionsManagerTreeViewModel, IPackageViewModel> _packageViewModelFactory;
        private readonly Func<ISourceDistribution, IDistributionsManagerTreeViewModel, ISourceDistributionViewModel> _sourceDistributionViewModelFactory;

        public DistributionsManagerTreeViewModel(
            ISolutionProvider solutionProvider,
            Func<IPackage, IDistributionsManagerTreeViewModel, IPackageViewModel> packageViewModelFactory,
            Func<ISourceDistribution, IDistributionsManagerTreeViewModel, ISourceDistributionViewModel> sourceDistributionViewModelFactory)

        {
            _packageViewModelFactory = packageViewModelFactory;
            _sourceDistributionViewModelFactory = sourceDistributionViewModelFactory;

            // Initialize the viewmodel with the solution's distributions
            if (solutionProvider.Solution != null)
            {
                SetSource(solutionProvider.Solution.Distributions);
            }
        }

        /// <inheritdoc />
        public override void SetSource<T>(T source)
        {
            // Since the source is changing, all viewmodels are going away.
            Clear();

            // The source must be an IEnumerable<IDistribution> here and an
            // INotifyCollectionChanged on the next line, or the casts throw InvalidCastException.
            CreateViewModelsForDistributions((IEnumerable<IDistribution>)source);

            // Track any changes that may happen in the solution's distribution structure.
            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)source, SolutionDistribution_OnCollectionChanged);
        }

        public string ValidateUniqueName(IDistributionViewModel distributionViewModel, string newName)
        {
            // The view model being renamed is excluded so its own name does not count as a clash:
            // with "A" and "B", renaming A to "A" is checked only against "B".
            var existingNames = this.Except(new List<IDistributionViewModel> { distributionViewModel })
                .Select(x => x.Name);

            return Validators.ValidateUniqueName(newName, existingNames);
        }

        /// <inheritdoc />
        public IEnumerable SelectChildren(object item)
        {
            // Items that do not implement IChildNodesSelector give null, meaning they have no
            // children.
            return (item as IChildNodesSelector)?.SelectChildren(item);
        }

        private void SolutionDistribution_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled, so Replace, Move and Reset leave the view models
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Method extension that allows us to convert from generic ICollection to a list
                CreateViewModelsForDistributions(e.NewItems.Cast<IDistribution>().ToList());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removed model is matched by reference, and First throws
                // InvalidOperationException if no view model matches.
                foreach (IDistribution removedFeed in e.OldItems)
                {
                    // Find a view model that matches the removed model
                    base.Remove(this.First(vm => vm.Model == removedFeed));
                }
            }
        }

        private void CreateViewModelsForDistributions(IEnumerable<IDistribution> distributions)
        {
            // The iterator is lazy, so the factory calls and any unknown-type exception happen
            // while AddRange enumerates it.
            this.AddRange(CreateNewViewModelForDistribution(distributions));
        }

        private IEnumerable<IDistributionViewModel> CreateNewViewModelForDistribution(IEnumerable<IDistribution> distributions)
        {
            foreach (var d in distributions)
            {
                IDistributionViewModel viewModel;
                // IPackage is tested first, so a model implementing both interfaces gets a package
                // view model.
                if (d is IPackage)
                {
                    viewModel = _packageViewModelFactory((IPackage)d, this);
                }
                else if (d is ISourceDistribution)
                {
                    viewModel = _sourceDistributionViewModelFactory((ISourceDistribution)d, this);
                }
                else
                {
                    throw new ArgumentException("CreateNewViewModelForDistribution called with unknown distribution type.", nameof(distributions));
                }

                // Each new view model shares this tree's ParentViewModel.
                viewModel.ParentViewModel = ParentViewModel;

                yield return viewModel;
            }
        }
    }
}
