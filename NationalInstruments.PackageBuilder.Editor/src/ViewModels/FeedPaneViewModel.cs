using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using NationalInstruments.PackageBuilder.Engine;
using Duration = NationalInstruments.PackageBuilder.Engine.Duration;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class FeedPaneViewModel : PaneWithItemsViewModelBase<IFeedViewModel, IFeed>, IFeedPaneViewModel
    {
        /// <summary>
        /// Maps each addable feed type to its base default name. A type missing from this map makes
        /// GetNewUniqueFeedName throw KeyNotFoundException, so a new feed type offered by the UI
        /// needs an entry here.
        /// </summary>
        private static readonly Dictionary<Type, string> _feedDefaultNameByType = new Dictionary<Type, string>
        {
            {typeof(ILocalFeed), "New Local Repository"},
            {typeof(IPackageInstaller), "New Package Installer"},
            {typeof(ISystemLinkFeed), "New SystemLink Feed"}
        };
        private readonly IFeedPaneDragDropHelper _feedPaneDragDropHelper;
        private readonly ISolutionProvider _solutionProvider;
        private readonly IDirectoryManager _directoryManager;
        private readonly ISolutionViewModel _solutionViewModel;
        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IBuilder _builder;
        private readonly IDispatcherService _dispatcherService;
        private readonly ILogger _logger;
        private readonly IFeedPaneComponentFactory _componentFactory;

        public FeedPaneViewModel(IFeedPaneAggregateService aggregateService) :
            base("Installers and Repositories", Pane.FeedsPane, aggregateService.PaneCommandDispatcher, aggregateService.FeedsTreeViewModel, aggregateService.SelectionManager, aggregateService.PaneSelection,
            aggregateService.Messenger, aggregateService.CommandLockingService, aggregateService.DragDropHelper)
        {
            _feedPaneDragDropHelper = aggregateService.DragDropHelper;
            _solutionProvider = aggregateService.SolutionProvider;
            _solutionViewModel = aggregateService.SolutionViewModel;
            _fileSystemAccessor = aggregateService.FileSystemAccessor;
            _messageBoxService = aggregateService.MessageBoxService;
            _directoryManager = aggregateService.DirectoryManager;
            _builder = aggregateService.Builder;
            _dispatcherService = aggregateService.DispatcherService;
            _logger = aggregateService.Logger;
            _componentFactory = aggregateService.ComponentFactory;

            // Weak event subscription: the solution provider can outlive this pane without holding
            // it in memory. The cast requires the provider to implement INotifyPropertyChanged, or
            // the constructor throws InvalidCastException.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_solutionProvider, SolutionChanged, nameof(ISolutionProvider.Solution));
        }

        /// <summary>
        /// Gets the tree view model associated with the pane.
        /// </summary>
        /// <value>
        /// The feeds tree view models.
        /// </value>
        public virtual IFeedsTreeViewModel FeedsTreeViewModels => TreeViewModel as IFeedsTreeViewModel;

        /// <summary>
        /// A reference to a dialog service stored as a view
        /// </summary>
        /// <value>The dialog service.</value>
        protected IDialogService DialogService => GetService<IDialogService>();

        /// <summary>
        /// The occurs when a new feed is added.
        /// </summary>
        public event EventHandler NewFeedAdded;

        /// <summary>
        /// Overriden from <see cref="PaneWithItemsViewModelBase{TItemViewModelType,TModelType}"/>.
        /// Removes the current selection from the solution.
        /// </summary>
        public override void RemoveSelectedItems()
        {
            if (!PromptConfirmDeleteFeeds())
            {
                return;
            }
            // BeginUpdate and EndUpdate group the removals into a single update. They are not in a
            // try/finally, so an exception from RemoveProduct or DeleteFeed skips EndUpdate.
            DataUpdateService?.BeginUpdate();
            var feedViewModels = PaneSelection.SelectedItems.OfType<IFeedViewModel>().ToArray();
            // Products are removed before feeds. If a selected product belongs to a feed that is
            // also selected, its parent feed is still in the solution when the product is removed.
            // Each selection is copied with ToArray so that the removals cannot change the
            // sequence while it is being enumerated.
            foreach (var productViewModel in PaneSelection.SelectedItems.OfType<IProductViewModel>().ToArray())
            {
                ((IFeedViewModel)productViewModel.Parent).Model.RemoveProduct((IProduct)productViewModel.Model);
            }
            foreach (var feedViewModel in feedViewModels)
            {
                _solutionProvider.Solution.DeleteFeed(feedViewModel.Model);
            }
            DataUpdateService?.EndUpdate();
        }


        /// <summary>
        /// Overriden from <see cref="PaneWithItemsViewModelBase{TItemViewModelType,TModelType}"/>.
        /// Returns true if any item is selected.
        /// </summary>
        /// <returns>Whether SelectedItem is null.</returns>
        public override bool CanRemoveSelectedItems()
        {
            // Any non-empty selection enables removal, including products. Products are removed
            // from their parent feed in RemoveSelectedItems.
            return !IsLocked && !PaneSelection.IsEmpty;
        }

        /// <summary>
        /// Adds a feed using a given specific type.
        /// </summary>
        /// <param name="feedType">Type of the feed to add.</param>
        public void AddFeed(Type feedType)
        {
            var createdFeed = CreateFeed(feedType);
            // A null result from the factory means no feed was created, so nothing is added and
            // the event is not raised.
            if (createdFeed == null) return;

            // The feed is added to the solution before it is selected. SelectNewFeed finds the
            // view model in the tree, so it depends on the tree already reflecting the new feed;
            // if no view model is found, the selection stays as it was.
            _solutionProvider.Solution.Feeds.Add(createdFeed);
            SelectNewFeed(createdFeed);
            RaiseNewFeedAdded();
        }

        /// <summary>
        /// Checks whether a feed can be added with a specific type.
        /// </summary>
        /// <param name="feedType">Type of the feed.</param>
        /// <returns>A bool indicating if the feed type can be added.</returns>
        public bool CanAddFeed(Type feedType)
        {
            // feedType is not checked here. A type missing from the default-name map passes this
            // check and then fails in AddFeed.
            return !IsLocked;
        }

        /// <summary>
        /// Duplicate selection command
        /// </summary>
        /// Informs the user that duplicating a feed is not available.
        public void DuplicateFeed()
        {
            _messageBoxService.Show("This function is currently not implemented.", 
                "Not implemented", MessageBoxButton.OK);
        }

        /// <summary>
        /// Determines whether the selected feed can be duplicated.
        /// </summary>
        /// <returns>Returns true if a single feed is selected and not locked.</returns>
        public bool CanDuplicateFeed()
        {
            return !IsLocked && PaneSelection.IsSingleItemOfType(typeof(IFeedViewModel));
        }

        /// <summary>
        /// Add packages to the selected feed async method
        /// </summary>
        public async Task AddPackageFromExternalSourceAsync()
        {
            // The as-cast yields null when the current item is not a feed. The enabling check
            // requires exactly one selected feed, but selectedFeedViewModel.Name below is still
            // dereferenced without a null check.
            var selectedFeedViewModel = PaneSelection.CurrentItem as IFeedViewModel;

            IPackageSelectorDialogViewModel packageSelectorDialogViewModel;
            try
            {
                // Only DetailedException is caught and reported to the user. Any other exception
                // from building the sources propagates to the caller of this async method.
                packageSelectorDialogViewModel = await GetDialogViewModelAsync(selectedFeedViewModel);
            }
            catch (DetailedException e)
            {
                _messageBoxService.Show(
                    "The Additional Sources dialog could not be opened.\n\n{0}".FormatUserText(e.Message),
                    "Cannot Open Additional Sources", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // The dialog counts as accepted only when the chosen command is the default one.
            // Closing the dialog gives null, and the "== true" comparison turns that into a
            // cancel.
            if (DialogService.ShowDialog(packageSelectorDialogViewModel.DialogCommands,
                "Add Packages to '{0}'".FormatUserText(selectedFeedViewModel.Name), packageSelectorDialogViewModel)?.IsDefault == true)
            {
                AddPackagesFromSelection(packageSelectorDialogViewModel.PackageSources, selectedFeedViewModel);
            }
        }

        /// <summary>
        /// Determines whether packages can be added to the current feed from the external sources dialog.
        /// </summary>
        /// <returns>Returns true if a single feed is selected and not locked.</returns>
        public bool CanAddPackageFromExternalSourceAsync()
        {
            return !IsLocked && PaneSelection.IsSingleItemOfType(typeof(IFeedViewModel));
        }

        /// <summary>
        /// Queues an async command that builds all feeds.
        /// </summary>
        public async Task DeployAllFeedsAsync()
        {
            await QueueDeployAllFeedsAsync();
        }

        /// <summary>
        /// Determines whether all feeds can be built.
        /// </summary>
        /// <returns>Returns true if all feeds can be built.</returns>
        public bool CanDeployAllFeedsAsync()
        {
            return !IsLocked && _solutionProvider.Solution.Feeds.Count > 0;
        }

        /// <summary>
        /// Queues an async command to clean all feeds.
        /// </summary>
        public async Task CleanAllFeedsAsync()
        {
            await QueueCleanAllFeedsAsync();
        }

        /// <summary>
        /// Determines whether all feeds can be cleaned.
        /// </summary>
        /// <returns>Returns true if all feeds can be cleaned.</returns>
        public bool CanCleanAllFeedsAsync()
        {
            return !IsLocked && _solutionProvider.Solution.Feeds.Count > 0;
        }

        /// <summary>
        /// Queues an async command to clean the entire solution.
        /// </summary>
        public async Task CleanSolutionAsync()
        {
            await QueueCleanSolutionAsync();
        }

        /// <summary>
        /// Determines whether the entire solution can be cleaned.
        /// </summary>
        /// <returns>Returns true if the entire solution can be cleaned.</returns>
        public bool CanCleanSolutionAsync()
        {
            // Cleaning the solution is enabled when there are either feeds or distributions; feeds
            // alone are not required.
            return !IsLocked && (_solutionProvider.Solution.Feeds.Count > 0 || _solutionProvider.Solution.Distributions.Count > 0);
        }

        /// <summary>
        /// Queues an async command to build the entire solution.
        /// </summary>
        public async Task BuildSolutionAsync()
        {
            await QueueBuildSolutionAsync();
        }

        /// <summary>
        /// Determines whether the entire solution can be build.
        /// </summary>
        /// <returns>Returns true if the entire solution can be built.</returns>
        public bool CanBuildSolutionAsync()
        {
            return !IsLocked && (_solutionProvider.Solution.Feeds.Count > 0 || _solutionProvider.Solution.Distributions.Count > 0);
        }

        /// <summary>
        /// Queues an async command to deploy (build) the selected feed or feeds.
        /// </summary>
        public async Task DeploySelectedFeedsAsync()
        {
            await QueueDeploySelectedFeedsAsync();
        }

        /// <summary>
        /// Determines whether the selected feeds can be built.
        /// </summary>
        /// <returns>Returns true if the selected feeds are not locked, and are directory feeds.</returns>
        public bool CanDeploySelectedFeedsAsync()
        {
            // Only local repositories and package installers can be built from the selection. A
            // single selected product or another feed type disables the command.
            return !IsLocked && !PaneSelection.IsEmpty && PaneSelection.SelectedItems.All(s =>
                ((s as IFeedViewModel)?.Model is ILocalFeed) || ((s as IFeedViewModel)?.Model is IPackageInstaller));
        }

        /// <summary>
        /// Opens the location of the build output for the selected feed.
        /// </summary>
        public void OpenOutputLocation()
        {
            if (!_solutionViewModel.CheckAndPromptForSaveSolution(
                "The Package Builder solution must be saved before opening the build output directory. Would you like to save now?",
                "Save Solution"))
            {
                return;
            }

            // The direct cast relies on CanOpenOutputLocation requiring a single selected feed.
            // The save prompt comes first, and declining it leaves the output location unopened.
            var selectedFeedViewModel = (IFeedViewModel)PaneSelection.CurrentItem;
            var feedOutputDirectory = _directoryManager.GetOutputDirectoryFullPath(selectedFeedViewModel.Model);

            if (selectedFeedViewModel.Model is ILocalFeed || selectedFeedViewModel.Model is IPackageInstaller)
            {
                if (_fileSystemAccessor.DirectoryExists(feedOutputDirectory))
                {
                    // The path is wrapped in quotes so that Explorer receives a path containing
                    // spaces as one argument.
                    Process.Start("explorer.exe", $"\"{feedOutputDirectory}\"");
                }
                else
                {
                    _messageBoxService.Show("The output location cannot be found.");
                }
            }
            else if (selectedFeedViewModel.Model is ISystemLinkFeed)
            {
                // For this feed type the output location is a URI rather than a directory. A
                // well-formed absolute URI is handed to the shell, which opens it with the default
                // handler. Other feed types do nothing here.
                if (Uri.IsWellFormedUriString(feedOutputDirectory, UriKind.Absolute))
                {
                    Process.Start(feedOutputDirectory);
                }
                else
                {
                    _messageBoxService.Show("The output location cannot be found.");
                }
            }
        }

        /// <summary>
        /// Determines whether the currently selected item's output directory can be opened.
        /// </summary>
        /// <returns>Returns true if the selected item is a single item of type IFeedViewModel.</returns>
        public bool CanOpenOutputLocation()
        {
            return PaneSelection.IsSingleItemOfType(typeof(IFeedViewModel));
        }

        /// <summary>
        /// Empty method to be used for the rename context menu. Actual rename handled by DevExpress editbox.
        /// </summary>
        public void Rename()
        {
            // This method intentionlly left empty.
        }

        /// <summary>
        /// Determines if selected item can be renamed.
        /// </summary>
        /// <returns>Returns true if the selected item is a IFeedViewModel true.</returns>
        public bool CanRename()
        {
            return PaneSelection.IsSingleItemOfType(typeof(IFeedViewModel));
        }

        /// <summary>
        /// Handles input constraints for feeds, validating the feed name.
        /// </summary>
        /// <param name="e">Input constraint information.</param>
        public void SetInputConstraintError(IInputConstraintInfo e)
        {
            // Inputs whose data context is not a feed view model are ignored, and their error
            // state is left unchanged.
            if (!(e.DataContext is IFeedViewModel feedViewModel)) return;

            if (e.PropertyName == nameof(IModelBase.Name))
            {
                // Only the Name property is validated. Any other edited property has its error
                // cleared.
                e.SetError(_componentFactory.CreateFeedNameValidator(feedViewModel).ValidateName((string)e.Value));
            }
            else
            {
                e.SetError(null);
            }
        }

        /// <summary>
        /// Determines whether input constraints can be handled.
        /// </summary>
        /// <param name="e">Input constraint information.</param>
        /// <returns>Returns true alll the time.</returns>
        public bool CanSetInputConstraintError(IInputConstraintInfo e)
        {
            return true;
        }

        /// <summary>
        /// Queues an async command to clean the selected solution (removing output files).
        /// </summary>
        /// <returns>Task containing nothing.</returns>
        public async Task QueueCleanSolutionAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution(
                "The Package Builder solution must be saved before building an installer or repository. Would you like to save now?",
                "Save Solution"))
            {
                var buildFeedsCommand = new LockingCommand(
                    async token =>
                    {
                        // Cleans distribution groups as well as feeds, so the command locks both
                        // the distributions pane and this pane while it runs.
                        await _builder.CleanDistributionGroupsAndFeedsAsync(_solutionProvider.Solution.DistributionGroups,
                            _solutionProvider.Solution.Feeds, token);
                    },
                    new[] { Pane.DistributionsManagerPane, Pane.FeedsPane })
                { BusyCaption = "Cleaning installers and repositories..." };

                // The pane to show after the command is this pane when any feed exists, otherwise
                // the distributions pane. If neither has items, PaneToShow is left unset.
                SetSolutionCommandPaneToShow(buildFeedsCommand);

                await CommandLockingService.ExecuteCommandAsync(buildFeedsCommand);
            }
        }

        /// <summary>
        /// Queues an async command to build the selected solution.
        /// </summary>
        /// <returns>Task containing nothing.</returns>
        public async Task QueueBuildSolutionAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution(
                "The Package Builder solution must be saved before building the solution. Would you like to save now?",
                "Save Solution"))
            {
                var buildFeedsCommand = new LockingCommand(
                    async token =>
                    {
                        await _builder.BuildSolutionAsync(_solutionProvider.Solution.DistributionGroups,
                            _solutionProvider.Solution.Feeds, token);
                    },
                    new[] { Pane.DistributionsManagerPane, Pane.FeedsPane })
                { BusyCaption = "Building solution..." };

                SetSolutionCommandPaneToShow(buildFeedsCommand);

                await CommandLockingService.ExecuteCommandAsync(buildFeedsCommand);
            }
        }

        /// <summary>
        /// Queues an async command to deploy all of the feeds.
        /// </summary>
        /// <returns>Task containing nothing.</returns>
        public async Task QueueDeployAllFeedsAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution(
                "The Package Builder solution must be saved before building an installer or repository. Would you like to save now?",
                "Save Solution"))
            {
                var buildFeedsCommand = new LockingCommand(
                    async token =>
                    {
                        await _builder.DeployFeedsAsync(
                            _solutionProvider.Solution.Feeds, token);
                    }, Pane.FeedsPane)
                { BusyCaption = "Building installers and repositories...", PaneToShow = Pane.FeedsPane };

                await CommandLockingService.ExecuteCommandAsync(buildFeedsCommand);
            }
        }

        /// <summary>
        /// Queues an async command to deploy (build) the selected feed or feeds.
        /// </summary>
        public async Task QueueDeploySelectedFeedsAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution(
                "The Package Builder solution must be saved before building an installer or repository. Would you like to save now?",
                "Save Solution"))
            {
                // Cast throws InvalidCastException if any selected item is not a feed view model.
                // CanDeploySelectedFeedsAsync keeps the command disabled for such selections.
                var selectedFeeds = PaneSelection.SelectedItems.Cast<IFeedViewModel>().Select(fvm => fvm.Model);
                // The selection is copied into a new collection when the command is created. Later
                // selection changes do not alter which feeds get built.
                var feedsObservableCollection = new ObservableCollection<IFeed>(selectedFeeds);

                var buildFeedsCommand = new LockingCommand(
                    async token =>
                    {
                        await _builder.DeployFeedsAsync(feedsObservableCollection, token);
                    }, Pane.FeedsPane)
                { BusyCaption = "Building installers and repositories...", PaneToShow = Pane.FeedsPane };

                await CommandLockingService.ExecuteCommandAsync(buildFeedsCommand);
            }
        }

        /// <summary>
        /// Queues an async command to clean all of the feeds.
        /// </summary>
        /// <return>Task containing nothing.</return>
        public async Task QueueCleanAllFeedsAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution(
                "The Package Builder solution must be saved before building an installer or repository. Would you like to save now?",
                "Save Solution"))
            {
                var cleanFeedsCommand = new LockingCommand(async token =>
                {
                    await _builder.CleanFeedsAsync(_solutionProvider.Solution.Feeds, token);
                }, Pane.FeedsPane)
                { BusyCaption = "Cleaning installers and repositories...", PaneToShow = Pane.FeedsPane };

                await CommandLockingService.ExecuteCommandAsync(cleanFeedsCommand);
            }
        }

        /// <summary>
        /// Adds packages to a feed.
        /// </summary>
        /// <param name="feed">The feed to add packages to.</param>
        /// <param name="packages">The packages to add.</param>
        public void AddPackages(IFeed feed, IEnumerable<IPackage> packages)
        {
            DataUpdateService?.BeginUpdate();
            foreach (IPackage package in packages)
            {
                // Each product is created for the concrete feed type, so the same package becomes
                // a different product type depending on the feed. Unlike the dialog path, this
                // method does not skip packages the feed already contains.
                feed.AddProduct(_componentFactory.CreateProduct(feed.GetType(), package));
            }
            DataUpdateService?.EndUpdate();
        }

        #region Drag Drop Method

        public void StartDrag(IStartDragInfo dragInfo)
        {
            _feedPaneDragDropHelper.StartDrag(dragInfo);
        }

        public void DragOver(IDragOverInfo<IFeedViewModel, ISelectableObject> dragInfo)
        {
            _feedPaneDragDropHelper.DragOver(dragInfo);
        }

        public void Drop(IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo)
        {
            _feedPaneDragDropHelper.Drop(dropInfo);
            // Activates this pane after a drop, so that it takes focus and its commands apply.
            IsActive = true;
        }

        public void CompleteDrag()
        {
            _feedPaneDragDropHelper.CompleteDrag();
        }

        #endregion

        #region Helper Methods     

        /// <summary>
        /// Set the pane to focus depending on which panes were involved in the command that sets the command's pane.
        /// </summary>
        /// <param name="command">LockingCommand.</param>
        private void SetSolutionCommandPaneToShow(LockingCommand command)
        {
            // Feeds take priority when both feeds and distributions exist.
            if (_solutionProvider.Solution.Feeds.Any())
            {
                command.PaneToShow = Pane.FeedsPane;
            }
            else if (_solutionProvider.Solution.Distributions.Any())
            {
                command.PaneToShow = Pane.DistributionsManagerPane;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the dialog view model async using Add from External Source
        /// </summary>
        /// <param name="selectedFeedViewModel">The selected feed view model.</param>
        /// <returns>dialog view model</returns>
        private async Task<IPackageSelectorDialogViewModel> GetDialogViewModelAsync(IFeedViewModel selectedFeedViewModel)
        {
            var packageSources = await _componentFactory.CreatePackageSourceAsync(selectedFeedViewModel);

            // Sources that expose a package filter are preset to show only products.
            foreach (var packageSource in packageSources.Where(ps => ps.ShowPackageFilter))
            {
                packageSource.PackageFilter = PackageFilter.ProductsOnly;
            }

            IEnumerable<ISelectorSourceViewModel> sources = packageSources.OfType<ISelectorSourceViewModel>();

            // The on-disk source is offered only for package installers; other feed types get only
            // the package sources.
            if (selectedFeedViewModel is IPackageInstallerViewModel)
            {
                var products = selectedFeedViewModel.Model.Products;
                var onDiskInstallerProducts = products.OfType<IOnDiskInstallerProduct>();

                var onDiskSource = _componentFactory.CreateOnDiskSourceViewModel(products);

                var productsWithIssues = new List<(string ProductName, string Path, string Details)>();
                // A product that fails to load is recorded and skipped rather than aborting the
                // dialog. The on-disk source is still added with whatever products loaded
                // successfully.
                foreach (var product in onDiskInstallerProducts)
                {
                    try
                    {
                        await onDiskSource.CreateOnDiskProductSuiteAsync(product);
                    }
                    catch (DetailedException e)
                    {
                        productsWithIssues.Add((product.Name, product.Path, e.Message));
                        _logger.LogExceptionInternally($"Error loading product '{product.Name}' from path '{product.Path}'", e);
                    }
                }

                sources = sources.Concat(new[] { onDiskSource });

                // All load failures are logged together as one table after the loop, in addition
                // to the per-product internal exception logs.
                if (productsWithIssues.Any())
                {
                    var logDetails = LogDetails.CreateTable(new[] { "Product Name", "Path", "Details" }, productsWithIssues.Select(x => new[] { x.ProductName, x.Path, x.Details }), false);
                    _logger.LogMessage(MessageMetadata.InvalidProductInstaller, Operation.Loading, Duration.Instantaneous, null, null, logDetails);
                }
            }

            return _componentFactory.CreatePackageSelectorDialog(sources);
        }

        /// <summary>
        /// Creates a feed of the specific type.
        /// </summary>
        /// <param name="feedType">The feed type.</param>
        /// <returns>Returns the newly created feed, or null if none was created.</returns>
        private IFeed CreateFeed(Type feedType)
        {
            var newFeedName = GetNewUniqueFeedName(feedType);
            
            return _componentFactory.CreateFeed(feedType, newFeedName);
        }

        /// <summary>
        /// Gets a new unique feed name given a specific feed type.
        /// </summary>
        /// <param name="feedType">Type of the feed.</param>
        /// <returns>The new feed name.</returns>
        private string GetNewUniqueFeedName(Type feedType)
        {
            var defaultNewFeedName = _feedDefaultNameByType[feedType];
            var newFeedName = defaultNewFeedName;
            var count = 0;
            // Names are compared ordinally and case-insensitively, so "new local repository"
            // blocks "New Local Repository". If "New Local Repository" and "New Local
            // Repository-1" both exist, the loop tries "-1" and then "-2", which it returns. The
            // suffix count restarts at zero on every call, so gaps left by deleted feeds get
            // filled again.
            while (_solutionProvider.Solution.Feeds.Any(f => f.Name.OrdinalEquals(newFeedName, true)))
            {
                // The pre-increment makes the first suffix "-1", never "-0".
                newFeedName = $"{defaultNewFeedName}-{++count}";
            }

            return newFeedName;
        }

        /// <summary>
        /// Adds packages from the selected sources to the feed.
        /// </summary>
        /// <param name="sources">The selected external sources.</param>
        /// <param name="feedViewModel">The feed's view model to add packages to.</param>
        private void AddPackagesFromSelection(IList<ISelectorSourceViewModel> sources, IFeedViewModel feedViewModel)
        {
            // Package products are added before on-disk products. Each group filters out products
            // the feed already contains, checked at the moment that group is added.
            AddPackageProducts(sources.OfType<IPackageSourceViewModel>().ToArray(), feedViewModel);
            AddOnDiskProducts(sources.OfType<IOnDiskSourceViewModel>().ToArray(), feedViewModel);
        }

        /// <summary>
        /// Adds the media products to the FeedViewModel via the extension method AddInstallerProduct. 
        /// The package dialog has additional functionality to add multiple versions of a package. 
        /// The other products just need to check if a specific version of the package exists and update accordingly. 
        /// </summary>
        /// <param name="mediaSources">The installer sources.</param>
        /// <param name="feedViewModel">The models' feed's view model.</param>
        private static void AddOnDiskProducts(IList<IOnDiskSourceViewModel> mediaSources, IFeedViewModel feedViewModel)
        {
            var products = mediaSources.SelectMany(m => m.SelectedProducts);

            // The ContainsProduct check runs lazily for each product as it is enumerated. If the
            // same product is selected in two sources, the first add makes the second check fail,
            // so the product is added once.
            foreach (var product in products.Where(p => !feedViewModel.ContainsProduct(p)))
            {
                feedViewModel.AddInstallerProduct(product);
            }
        }

        /// <summary>
        /// Adds packages from the selected package sources to the feed. Considers new package's relationships too, 
        /// and will add the package relationships from the feed aggregate package sources and the models' distributions.
        /// Will add 'shared packages' to the models' feed, otherwise packages will be added as PackageInstallerProducts
        /// to the models' feed.
        /// </summary>
        /// <param name="packageSources">The package sources.</param>
        /// <param name="feedViewModel">The models' feed's view model.</param>
        private void AddPackageProducts(IList<IPackageSourceViewModel> packageSources, IFeedViewModel feedViewModel)
        {
            // Packages the feed already contains are dropped, so adding the same selection twice
            // does not duplicate products. ToArray fixes the list so that adding products later
            // cannot change which packages are processed.
            var packages = packageSources
                .SelectMany(source => source.SelectedPackages)
                .Select(selectablePackage => selectablePackage.Package)
                .Where(p => !feedViewModel.ContainsProduct(p))
                .ToArray();
            // Distributions that are themselves packages are resolved first when relationships are
            // matched, ahead of packages from the selected sources.
            var distributionPackages = _solutionProvider.Solution.Distributions.OfType<IPackage>().ToArray();
            foreach (var package in packages)
            {
                // Every relationship is resolved before any package is added to the feed. Each one
                // is bound to a package whose name matches ordinally and case-insensitively,
                // searched first in the distributions and then among all packages of the sources,
                // selected or not. When nothing matches, relation.Package is set to null.
                foreach (var relation in package.PackageRelationships)
                {
                    var relationPackage =
                        distributionPackages.FirstOrDefault(p => p.PackageName.OrdinalEquals(relation.PackageName, true)) ??
                        packageSources.SelectMany(s => s.Packages).Select(sp => sp.Package).FirstOrDefault(p =>
                            p.PackageName.OrdinalEquals(relation.PackageName, true));

                    relation.Package = relationPackage;
                    relation.SetPackageVersionIfSyncedToPackage();
                }
            }

            foreach (var package in packages)
            {
                feedViewModel.AddPackageProduct(package);
            }
        }

        /// <summary>
        /// Prompts the user to confirm deleting the selected feeds.
        /// </summary>
        /// <returns>A bool indicating whether the user confirmed deletion.</returns>
        private bool PromptConfirmDeleteFeeds()
        {
            string message = null;
            string caption = null;
            if (PaneSelection.IsSingleItemOfType(typeof(IPackageInstallerViewModel)))
            {
                message =
                    "Deleting a package installer cannot be undone. Are you sure you want to delete this package installer and its content?";
                caption = "Confirm Deleting Package Installer";
            }
            else if (PaneSelection.IsSingleItemOfType(typeof(ILocalFeedViewModel)))
            {
                message =
                    "Deleting a local repository cannot be undone. Are you sure you want to delete this local repository and its content?";
                caption = "Confirm Deleting Local Repository";
            }
            else if (!PaneSelection.IsSingleItem)
            {
                // With several items selected, the wording depends on whether all of them are
                // installers, all are local repositories, or they are mixed.
                if (PaneSelection.AllOfType(typeof(IPackageInstallerViewModel)))
                {
                    message =
                        "Deleting a package installer cannot be undone. Are you sure you want to delete these package installers and their content?";
                    caption = "Confirm Deleting Package Installers";
                }
                else if (PaneSelection.AllOfType(typeof(ILocalFeedViewModel)))
                {
                    message =
                        "Deleting a local repository cannot be undone. Are you sure you want to delete these local repositories and their content?";
                    caption = "Confirm Deleting Local Repositories";
                }
                else
                {
                    message =
                        "Deleting a local repository or package installer cannot be undone. Are you sure you want to delete these items and their content?";
                    caption = "Confirm Deleting Local Repositories and Package Installers";
                }
            }
            else
            {
                // This branch is reached when a single item is selected that is neither a package
                // installer nor a local repository, such as a single product or another feed type.
                // Such a deletion is treated as undoable and is not confirmed.
                return true; // Do not prompt since deleting a feed is undoable.
            }

            // The default result is No, so dismissing the box without choosing cancels the
            // deletion.
            return _messageBoxService.ShowMessage(message, caption, MessageButton.YesNo, MessageIcon.Warning, MessageResult.No) ==
                   MessageResult.Yes;
        }

        /// <summary>
        /// Raises the <see cref="FeedPaneViewModel.NewFeedAdded"/> event.
        /// </summary>
        protected void RaiseNewFeedAdded()
        {
            NewFeedAdded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Selects the specific feed based on the feed name.
        /// </summary>
        /// <param name="feed">Model that will be analyzed.</param>
        private void SelectNewFeed(IFeed feed)
        {
            var feedViewModel = FeedsTreeViewModels.FirstOrDefault(viewModel => viewModel.Model == feed);

            ISelectableObject itemToSelect = feedViewModel;
            if (itemToSelect != null)
            {
                PaneSelection.UpdateSelection(itemToSelect);
            }
        }

        private void SolutionChanged(object sender, PropertyChangedEventArgs e)
        {
            // The tree source is reset through the dispatcher, because the Solution property can
            // change on a thread other than the UI thread. The solution is read when the queued
            // action runs, not when the event fires.
            _dispatcherService.BeginInvoke(() => { FeedsTreeViewModels.SetSource(_solutionProvider.Solution.Feeds); });
        }

        #endregion
    }
}
