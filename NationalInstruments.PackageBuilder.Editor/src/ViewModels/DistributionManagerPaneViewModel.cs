/*
 * Backs the package manager pane: it creates, deletes, analyzes, builds and cleans the solution's
 * distributions, and it edits package dependency relationships. Commands bind to method pairs in
 * which the Can- method guards the action, and most guards return false while IsLocked is set.
 * Long-running analyze, build and clean work is wrapped in LockingCommand objects and passed to
 * CommandLockingService. Changes to the solution reset the tree's source on the dispatcher.
 * Changes to the tree's collection open, close or clear distribution editors, so the tree and the
 * editors stay in step. Relationships come into a package either from the external-source dialog
 * or by drag and drop, and drag and drop copies each relationship model before adding it.
 */
using Autofac.Features.Indexed;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.ModuleInjection;
using DevExpress.Xpf.Grid.Native;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// POCOViewModel lets the DevExpress POCO source generate bindable commands from the public
    /// method pairs, and it supplies services such as IDialogService through GetService.
    /// </summary>
    [POCOViewModel]
    public class DistributionManagerPaneViewModel : PaneWithItemsViewModelBase<IDistributionViewModel, IDistribution>, IDistributionManagerPaneViewModel
    {
        #region Fields

        /// <summary>
        /// Used only to check that the build output directory exists before it is opened in
        /// Explorer.
        /// </summary>
        private readonly IFileSystemAccessor _fileSystemAccessor;
        /// <summary>
        /// Read when a new package is created, so that the package's default architecture matches
        /// the bitness of the running process.
        /// </summary>
        private readonly IEnvironmentAccessor _environmentAccessor;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ISolutionProvider _solutionProvider;
        /// <summary>
        /// Marshals the tree refresh in SolutionChanged onto the UI dispatcher, because the
        /// solution can change off the UI thread.
        /// </summary>
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Navigates the Editors region to a distribution's editor view.
        /// </summary>
        private readonly IModuleManager _moduleManager;
        /// <summary>
        /// Receives the tree's add, remove and reset notifications, and opens or tears down the
        /// matching editor panes.
        /// </summary>
        private readonly IDistributionEditorPaneManager _distributionEditorPaneManager;
        private readonly IPackageSourceViewModelsFactory _packageSourceViewModelsFactory;
        private readonly IDirectoryManager _directoryManager;
        private readonly ISolutionViewModel _solutionViewModel;
        private readonly IBuilder _builder;
        /// <summary>
        /// Keyed by distribution type. Each entry builds a distribution from a name and the owning
        /// solution, and AddDistribution looks it up with the type the command passes in.
        /// </summary>
        private readonly IIndex<Type, Func<string, ISolution, IDistribution>> _distributionFactory;
        /// <summary>
        /// Used by CreateCopy to build a fresh relationship model from the name, constraint and
        /// version of an existing one.
        /// </summary>
        private readonly PackageRelationship.Factory _packageRelationshipFactory;
        /// <summary>
        /// Wraps a relationship model in a view model bound to the target package. Drop uses it for
        /// every copied relationship.
        /// </summary>
        private readonly Func<IPackageRelationship, IPackageViewModel, IPackageRelationshipViewModel> _relationViewModelFactory;
        private readonly Func<IEnumerable<ISelectorSourceViewModel>, IPackageSelectorDialogViewModel> _packageSelectorDialogFactory;
        /// <summary>
        /// A name validator is built per view model, so each validation call works against that
        /// view model when it checks the name.
        /// </summary>
        private readonly Func<IDistributionViewModel, IDistributionNameValidator> _nameValidatorFactory;
        /// <summary>
        /// One comparer instance is shared by both package sources in the dependency dialog, so the
        /// two sources compare entries by name and architecture in the same way.
        /// </summary>
        private readonly PackageNameAndArchitectureComparer _packageNameComparer = new PackageNameAndArchitectureComparer();

        /// <summary>
        /// Grid columns shared by both sources in the dependency dialog. Only Selected and Relation
        /// are editable, so the user can tick packages and choose the relationship kind, while the
        /// other columns are read-only.
        /// </summary>
        private readonly IEnumerable<Column> _selectablePackageColumns = new[]
        {
            new Column{AllowEditing = DevExpress.Utils.DefaultBoolean.True,FieldName="Selected", FixedWidth=true, Header=string.Empty, Visible = true, Width = 40},
            new Column{AllowEditing = DevExpress.Utils.DefaultBoolean.False, FieldName="DisplayName", FixedWidth=false, Header="Name", HorizontalAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Left, Visible = true},
            new Column{AllowEditing = DevExpress.Utils.DefaultBoolean.False, FieldName="DisplayVersion", FixedWidth=true, Header="Version", Visible = true, Width = 60},
            new Column{AllowEditing = DevExpress.Utils.DefaultBoolean.True, FieldName="Relation", FixedWidth=true, Header="Relationship", Visible = true, Width = 100},
            new Column{AllowEditing = DevExpress.Utils.DefaultBoolean.False,FieldName="MaintainerName", FixedWidth=true, Header="Maintainer", Visible = true, Width = 125},
            new Column{AllowEditing = DevExpress.Utils.DefaultBoolean.False,FieldName="Section", FixedWidth=true, Header="Category", Visible = true, Width = 125}};

        /// <summary>
        /// Matches a three-part version string. Its first part starts with 1 to 9 and has at most
        /// ten digits, and its other two parts are either 0 or have no leading zero. For example,
        /// 1.0.3 and 10.20.0 match, while 0.1.2, 1.01.0 and 1.2 do not.
        /// </summary>
        internal static readonly Regex PackageRelationshipVersionRegex = new Regex(@"^[1-9]\d{0,9}[.](0|[1-9]\d{0,9})[.](0|[1-9]\d{0,9})$");
        /// <summary>
        /// Raised after AddDistribution has added and selected the new distribution, so handlers
        /// see it already in the solution.
        /// </summary>
        public event EventHandler NewDistributionAdded;

        #endregion Fields

        #region con and destructor

        /// <summary>
        /// Passes "Packages" as the pane title and hands the tree view model to the base class,
        /// which exposes it as TreeViewModel.
        /// </summary>
        public DistributionManagerPaneViewModel(IPaneCommandDispatcher paneCommandDispatcher,
            IDistributionsManagerTreeViewModel distributionsManagerTreeViewModel,
            IFileSystemAccessor fileSystemAccessor,
            IEnvironmentAccessor environmentAccessor,
            IMessageBoxService messageBoxService,
            ISolutionProvider solutionProvider,
            ISelectionManager selectionManager,
            IPaneSelection paneSelection,
            ICommandLockingService commandLockingService,
            IDispatcherService dispatcherService,
            IDragDropHelper dragDropHelper,
            IModuleManager moduleManager,
            IDistributionEditorPaneManager distributionEditorPaneManager,
            IMessenger messenger,
            IBuilder builder,
            IPackageSourceViewModelsFactory packageSourceViewModelsFactory,
            IDirectoryManager directoryManager,
            ISolutionViewModel solutionViewModel,
            IIndex<Type, Func<string, ISolution, IDistribution>> distributionFactory,
            PackageRelationship.Factory packageRelationshipFactory,
            Func<IPackageRelationship, IPackageViewModel, IPackageRelationshipViewModel> relationViewModelFactory,
            Func<IEnumerable<ISelectorSourceViewModel>, IPackageSelectorDialogViewModel> packageSelectorDialogFactory,
            Func<IDistributionViewModel, IDistributionNameValidator> nameValidatorFactory) :
            base("Packages", Pane.DistributionsManagerPane, paneCommandDispatcher, distributionsManagerTreeViewModel,
                selectionManager, paneSelection, messenger, commandLockingService, dragDropHelper)
        {
            _fileSystemAccessor = fileSystemAccessor;
            _environmentAccessor = environmentAccessor;
            _messageBoxService = messageBoxService;
            _solutionProvider = solutionProvider;
            _dispatcherService = dispatcherService;
            _moduleManager = moduleManager;
            _distributionEditorPaneManager = distributionEditorPaneManager;
            _builder = builder;
            _packageSourceViewModelsFactory = packageSourceViewModelsFactory;
            _directoryManager = directoryManager;
            _solutionViewModel = solutionViewModel;
            _distributionFactory = distributionFactory;
            _packageRelationshipFactory = packageRelationshipFactory;
            _relationViewModelFactory = relationViewModelFactory;
            _packageSelectorDialogFactory = packageSelectorDialogFactory;
            _nameValidatorFactory = nameValidatorFactory;

            // The weak-event managers keep the solution provider and the tree from holding this
            // view model alive through the subscriptions. SolutionChanged fires only for the
            // Solution property.
            PropertyChangedEventManager.AddHandler(_solutionProvider, SolutionChanged, nameof(ISolutionProvider.Solution));
            // Every add, remove or reset in the tree is mirrored in the distribution editor panes
            // by DistributionViewModels_CollectionChanged.
            CollectionChangedEventManager.AddHandler(distributionsManagerTreeViewModel, DistributionViewModels_CollectionChanged);
        }

        #endregion con and destructor

        #region properties

        /// <summary>
        /// Returns the same tree view model the constructor handed to the base class, typed as the
        /// interface that offers SetSource.
        /// </summary>
        public IDistributionsManagerTreeViewModel DistributionManagerTreeViewModels => TreeViewModel as IDistributionsManagerTreeViewModel;

        /// <summary>
        /// Resolved on each access through the POCO service container and not stored, so the view
        /// can supply the dialog service after construction.
        /// </summary>
        private IDialogService DialogService => GetService<IDialogService>();

        #endregion properties

        #region commands

        /// <summary>
        /// Opens the Additional Sources dialog for the single selected package and, if the user
        /// confirms, adds the ticked packages to it as relationships.
        /// </summary>
        public async Task AddDependencyFromExternalSourceAsync()
        {
            // The guard allows this command only when exactly one IPackageViewModel is selected,
            // so the later calls on the selected package view model can rely on it being set.
            var selectedPackageViewModel = PaneSelection.CurrentItem as IPackageViewModel;

            IPackageSelectorDialogViewModel dialogViewModel;
            try
            {
                // Building the package-manager source is asynchronous and can fail with a
                // DetailedException, which is reported to the user before the method returns.
                dialogViewModel = await GetDialogViewModelAsync(selectedPackageViewModel);
            }
            catch (DetailedException ex)
            {
                _messageBoxService.Show("The Additional Sources dialog could not be opened.\n\n{0}".FormatUserText(ex.Message),
                    "Cannot Open Additional Sources", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);

                return;
            }

            // ShowDialog returns the command the user pressed, or null. The null-conditional makes
            // result null in that case, and only an explicit default command (true) goes on to add
            // dependencies.
            var result = DialogService.ShowDialog(dialogViewModel.DialogCommands, "Add Dependencies to Package '{0}'".FormatUserText(selectedPackageViewModel.Name), dialogViewModel)?.IsDefault;

            if (result == true)
            {
                // Only IPackageSourceViewModel sources take part, since the dialog's sources are
                // read through that interface to collect selected packages.
                AddDependenciesFromSelection(dialogViewModel.PackageSources.OfType<IPackageSourceViewModel>(), selectedPackageViewModel);
            }
        }

        public bool CanAddDependencyFromExternalSourceAsync() => !IsLocked && PaneSelection.IsSingleItemOfType(typeof(IPackageViewModel));

        /// <summary>
        /// Creates a distribution of the given type with a unique default name, such as "New
        /// Package-1", adds it to the solution, selects it and raises NewDistributionAdded.
        /// </summary>
        public void AddDistribution(Type type)
        {
            // The same type is the key into _distributionFactory and into the default-name table.
            // Any type missing from that table throws KeyNotFoundException before anything is
            // created.
            var newDistribution = _distributionFactory[type](GetNewUniqueDistributionName(type), _solutionProvider.Solution);

            if (newDistribution is IPackage newPackage)
            {
                // Defaults are set before the package is added to the solution. Because of that,
                // GetNewUniqueProductName and the property copy look only at the packages that
                // already exist.
                SetNewPackageDefaultValues(newPackage);
            }

            _solutionProvider.Solution.AddDistribution(newDistribution);
            // Selection must follow AddDistribution, because SelectNewDistribution looks for the
            // new model's view model in the tree.
            SelectNewDistribution(newDistribution);
            RaiseNewDistributionAdded();
        }

        public bool CanAddDistribution(Type type) => !IsLocked;

        public async Task AnalyzeAllDistributionsAsync()
        {
            await QueueInternalAnalyzeAllDistributionsAsync();
        }

        /// <summary>
        /// Solution?.Distributions.Count gives a null int? when there is no solution, and null &gt;
        /// 0 is false, so the command is disabled then.
        /// </summary>
        public bool CanAnalyzeAllDistributionsAsync() => !IsLocked && _solutionProvider.Solution?.Distributions.Count > 0;

        public async Task AnalyzeSelectedDistributionsAsync()
        {
            await QueueInternalAnalyzeSelectedDistributionsAsync();
        }

        public bool CanAnalyzeSelectedDistributionsAsync() => !IsLocked && PaneSelection.AnyOfType(typeof(DistributionViewModel));

        public async Task CleanAllDistributionsAsync()
        {
            await QueueCleanAllDistributionsAsync();
        }

        /// <summary>
        /// Cleaning also requires a save location, because output locations are resolved from the
        /// saved solution.
        /// </summary>
        public bool CanCleanAllDistributionsAsync() => !IsLocked && _solutionProvider.HasSaveLocation && _solutionProvider.Solution?.Distributions.Count > 0;

        public async Task BuildAllDistributionsAsync()
        {
            await QueueBuildAllDistributionsAsync();
        }

        public bool CanBuildAllDistributionsAsync() => !IsLocked && _solutionProvider.Solution?.Distributions.Count > 0;

        public async Task BuildSelectedDistributionsAsync()
        {
            await QueueBuildSelectedDistributionsAsync();
        }

        public bool CanBuildSelectedDistributionsAsync() => !IsLocked && PaneSelection.AnyOfType(typeof(IDistributionViewModel));

        /// <summary>
        /// Shows an informational message and changes nothing.
        /// </summary>
        public void DuplicateDistribution()
        {
            _messageBoxService.Show("This function is currently not implemented.", "Not implemented", MessageBoxButton.OK);
        }

        public bool CanDuplicateDistribution() => !IsLocked && PaneSelection.IsSingleItemOfType(typeof(DistributionViewModel));

        /// <summary>
        /// Opens Explorer on the selected distribution's build output directory. The solution must
        /// be saved first, because the output path is derived from the save location.
        /// </summary>
        public void OpenBuildOutputLocation()
        {
            if (!_solutionViewModel.CheckAndPromptForSaveSolution("The Package Builder solution must be saved before opening the build output directory. Would you like to save now?", "Save Solution"))
            {
                return;
            }

            // The guard allows this only when exactly one DistributionViewModel is selected, so
            // this cast succeeds.
            var distributionViewModel = (IDistributionViewModel)PaneSelection.CurrentItem;
            var outputDirectory = _directoryManager.GetOutputDirectoryFullPath(distributionViewModel.Model);

            if (!_fileSystemAccessor.DirectoryExists(outputDirectory))
            {
                _messageBoxService.Show("The directory does not exist. Building the package creates the directory.");
                return;
            }

            // The path is quoted so that Explorer receives directories that contain spaces as one
            // argument.
            Process.Start("explorer.exe", $"\"{outputDirectory}\"");
        }

        public bool CanOpenBuildOutputLocation() => PaneSelection.IsSingleItemOfType(typeof(DistributionViewModel));

        /// <summary>
        /// Activates the editor for a distribution by navigating the Editors region to a key made
        /// from the view model's hash code in invariant culture. The same view model therefore
        /// always maps to the same key.
        /// </summary>
        public void ShowDistributionEditor(IDistributionViewModel distributionViewModel)
        {
            var regionValue = distributionViewModel.GetHashCode().ToString(CultureInfo.InvariantCulture);

            _moduleManager.Navigate(Regions.Editors, regionValue);
        }

        // ReSharper disable once UnusedParameter.Global
        public bool CanShowDistributionEditor(IDistributionViewModel distributionViewModel) => distributionViewModel != null;

        #endregion commands

        #region methods

        /// <summary>
        /// Deletes every selected distribution and relationship after one confirmation, which is
        /// asked only when at least one distribution is selected. Selections that hold only
        /// relationships are removed without a prompt.
        /// </summary>
        public override void RemoveSelectedItems()
        {
            // The selection is copied to an array because deleting models changes the tree and the
            // live selection while the loop runs.
            var selectedItems = PaneSelection.SelectedItems.ToArray();

            if (selectedItems.Any(item => item is IDistributionViewModel))
            {
                // The count chooses singular or plural wording. For example, two selected packages
                // give "these packages", and one gives "this package".
                var severalDistributions = selectedItems.OfType<IDistributionViewModel>().Count() > 1;

                var messageText = severalDistributions
                    ? $"Deleting a package cannot be undone. Are you sure you want to delete these packages and their content?"
                    : $"Deleting a package cannot be undone. Are you sure you want to delete this package and its content?";

                var messageCaption = severalDistributions
                    ? $"Confirm Deleting Packages"
                    : $"Confirm Deleting Package";

                // Anything other than an explicit Yes cancels the whole removal, and No is the
                // default button.
                if (_messageBoxService.ShowMessage(messageText, messageCaption,
                        MessageButton.YesNo, MessageIcon.Warning, MessageResult.No) != MessageResult.Yes)
                {
                    return;
                }
            }

            // The updates are batched so the grid redraws once. EndUpdate sits in finally so that
            // a throw during deletion cannot leave the grid suspended.
            DataUpdateService?.BeginUpdate();
            try
            {
                foreach (var selectedItem in selectedItems)
                {
                    if (selectedItem is IDistributionViewModel distributionViewModel)
                    {
                        distributionViewModel.Model.Delete();
                        if (distributionViewModel is IPackageViewModel packageViewModel)
                        {
                            // A deleted package must also disappear as a dependency of the other
                            // packages in the tree, or they would keep relationships to a package
                            // that no longer exists.
                            RemovePackageRelationshipForPackage(packageViewModel);
                        }
                    }
                    else if (selectedItem is IPackageRelationshipViewModel packageRelationshipViewModel)
                    {
                        (packageRelationshipViewModel.Parent as IPackageViewModel).Package
                            .RemovePackageRelationship(packageRelationshipViewModel.Model);
                    }
                }
            }
            finally
            {
                DataUpdateService?.EndUpdate();
            }

            // Cleared after removal so the selection holds no view models of deleted items.
            PaneSelection.ClearSelection();
        }

        public override bool CanRemoveSelectedItems() => !IsLocked && !PaneSelection.IsEmpty;

        public void Rename() { }

        /// <summary>
        /// Renaming is offered only for a single distribution.
        /// </summary>
        public bool CanRename() => PaneSelection.IsSingleItem && PaneSelection.AllOfType(typeof(IDistributionViewModel));

        /// <summary>
        /// Validates inline grid edits. The checks run in order: a distribution name goes to the
        /// per-view-model name validator, a package version to the deployable-version rule, and a
        /// relationship version to the package-manager rule. The first type-and-property pair that
        /// matches sets its error and returns.
        /// </summary>
        public void SetInputConstraintError(IInputConstraintInfo e)
        {
            if (e.DataContext is IDistributionViewModel dvm)
            {
                switch (e.PropertyName)
                {
                    case nameof(IDistributionViewModel.Name):
                        // A null or empty result from the validator marks the value as valid, just
                        // as the fall-through SetError(null) does.
                        string error = _nameValidatorFactory(dvm).ValidateName((string)e.Value);
                        e.SetError(error);
                        return;
                }
            }

            if (e.DataContext is IPackageViewModel pvm)
            {
                switch (e.PropertyName)
                {
                    case nameof(IPackageViewModel.Version):
                        string error = Validators.ValidateDeployableVersion((string)e.Value);
                        e.SetError(error);
                        return;
                }
            }

            if (e.DataContext is IPackageRelationshipViewModel priv)
            {
                switch (e.PropertyName)
                {
                    case nameof(IPackageRelationshipViewModel.Version):
                        string error = Validators.ValidatePackageManagerVersion((string)e.Value);
                        e.SetError(error);
                        return;
                }
            }

            // Reached for any other property or data context, so an error left from an earlier
            // edit is cleared.
            e.SetError(null);
        }

        public bool CanSetInputConstraintError(IInputConstraintInfo e) => true;

        #region DnD

        /// <summary>
        /// A drag may start only when something is selected. BeginDrag is told only in that case,
        /// so every BeginDrag is matched by a drag that can reach CompleteDrag.
        /// </summary>
        public void StartDrag(IStartDragInfo dragInfo)
        {
            var canDrag = !PaneSelection.IsEmpty;

            dragInfo.SetAllowDrag(canDrag);

            if (canDrag)
            {
                DragDropHelper.BeginDrag();
            }
        }
        /// <summary>
        /// Copying is allowed only for drags that started in this pane and that carry at least one
        /// relationship pointing to a package other than the target's own. For example, dragging
        /// relationships that all point to package A onto package A stays NotAllowed.
        /// </summary>
        public void DragOver(IDragOverInfo<IPackageViewModel, IPackageRelationshipViewModel> dragInfo)
        {
            // NotAllowed is set first, so every early return leaves the drop refused.
            dragInfo.SetDragDropType(DragDropType.NotAllowed);

            if (dragInfo.Target == null || dragInfo.DraggedItems == null)
            {
                return;
            }

            var canDropSelection = dragInfo.DraggedItems.Any(rec => !ReferenceEquals(rec.Package, dragInfo.Target?.Package));
            if (!(dragInfo.DragInitiatedOutsidePane) & canDropSelection)
            {
                dragInfo.SetDragDropType(DragDropType.Copy);
            }
        }

        /// <summary>
        /// Adds copies of the dropped relationships to the target package. It skips relationships
        /// that would point the package at itself or at a package it already depends on, and it
        /// merges duplicates that have the same model and relation.
        /// </summary>
        public void Drop(IDropItemsInfo<IPackageViewModel, IPackageRelationshipViewModel> dropInfo)
        {
            if (dropInfo.Target == null || dropInfo.DroppedItems == null)
            {
                return;
            }

            var itemsToMove = dropInfo.DroppedItems
                .Where(rec =>
                {
                    var package = rec.Package;
                    // Comparison is by reference, so two separate package objects with the same
                    // name are both treated as different packages.
                    return (!ReferenceEquals(package, dropInfo.Target.Package) &&
                            dropInfo.Target.PackageRelationships.All(p => !ReferenceEquals(p.Package, package)));
                })
                .Distinct(new AnonymousEqualityComparer<IPackageRelationshipViewModel>((x, y) => x.Model == y.Model && x.Relation == y.Relation,
                    x => unchecked((((-2128831035 * 16777619) ^ x.Relation.GetHashCode()) * 16777619) ^ (x.Model?.GetHashCode()) ?? 0)))
                .Select(vm =>
                {
                    // Each dropped relationship is copied, so the target gets its own model and
                    // the source package's relationship is neither moved nor shared.
                    var model = CreateCopy(vm.Model);
                    return _relationViewModelFactory(model, dropInfo.Target);
                })
                .ToArray();

            DragDropHelper.BeginDrop();
            foreach (var item in itemsToMove)
            {
                dropInfo.Target.Package.AddPackageRelationship(item.Model);
            }
            DragDropHelper.EndDrop(itemsToMove.Cast<ISelectableObject>().ToArray());
            // Activates this pane after the drop so that the new relationships passed to EndDrop
            // are selected in the active pane.
            IsActive = true;
        }

        public void CompleteDrag()
        {
            DragDropHelper.EndDrag();
        }

        #endregion DnD
        #endregion methods

        #region helper methods

        /// <summary>
        /// The analysis runs inside a LockingCommand tied to this pane. CommandLockingService
        /// executes it with a cancellation token, shows the busy caption and brings this pane
        /// forward.
        /// </summary>
        public async Task QueueInternalAnalyzeAllDistributionsAsync()
        {
            var analyzingCommand = new LockingCommand(async token =>
            {
                await _solutionProvider.Solution.AnalyzeAllDistributionGroupsAsync(token);
            }, Pane.DistributionsManagerPane)
            {
                BusyCaption = "Analyzing packages...",
                PaneToShow = Pane.DistributionsManagerPane
            };

            await CommandLockingService.ExecuteCommandAsync(analyzingCommand);
        }

        public async Task QueueInternalAnalyzeSelectedDistributionsAsync()
        {
            // A set is used so that each group is analyzed once, even when several selected
            // distributions belong to the same group.
            var distributionGroupsToAnalyze = new HashSet<IDistributionGroup>();
            foreach (var selectedItem in PaneSelection.SelectedItems.OfType<IDistributionViewModel>())
            {
                // Only distribution view models are taken; other selected items are skipped.
                var distributionGroup = _solutionProvider.Solution?.GetDistributionGroup(selectedItem.Model);
                // Distributions that the solution maps to no group, or the case where there is no
                // solution, add nothing and are not analyzed.
                if (distributionGroup != null)
                {
                    distributionGroupsToAnalyze.Add(distributionGroup);
                }
            }

            var analyzingCommand = new LockingCommand(async token =>
            {
                // Groups are analyzed one after another with the same token, so cancelling stops
                // the remaining groups.
                foreach (var distributionGroup in distributionGroupsToAnalyze)
                {
                    await _solutionProvider.Solution.AnalyzeAsync(distributionGroup, token);
                }
            }, Pane.DistributionsManagerPane)
            {
                BusyCaption = "Analyzing packages...",
                PaneToShow = Pane.DistributionsManagerPane
            };

            await CommandLockingService.ExecuteCommandAsync(analyzingCommand);
        }

        /// <summary>
        /// Building needs a saved solution, so the user is asked to save first. If the prompt
        /// returns false, nothing is queued.
        /// </summary>
        public async Task QueueBuildAllDistributionsAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution("The Package Builder solution must be saved before building a package. Would you like to save now?", "Save Solution"))
            {
                var buildingCommand = new LockingCommand(
                    async (token) =>
                    {
                        await _solutionProvider.Solution.BuildAllDistributionGroupsAsync(token);
                    },
                    Pane.DistributionsManagerPane)
                {
                    BusyCaption = "Building packages...",
                    PaneToShow = Pane.DistributionsManagerPane
                };
                await CommandLockingService.ExecuteCommandAsync(buildingCommand);
            }
        }

        public async Task QueueBuildSelectedDistributionsAsync()
        {
            if (_solutionViewModel.CheckAndPromptForSaveSolution("The Package Builder solution must be saved before building a package. Would you like to save now?", "Save Solution"))
            {
                // This query is deferred. The selection is read, the groups are looked up,
                // duplicates are removed and null groups are dropped by OfType only when the loop
                // inside the command enumerates it.
                var distributionGroups =
                    PaneSelection.SelectedItems.OfType<IDistributionViewModel>()
                        .Select(dvm => _solutionProvider.Solution.GetDistributionGroup(dvm.Model))
                        .Distinct().OfType<IDistributionGroup>();

                var buildingCommand = new LockingCommand(
                    async (token) =>
                    {
                        foreach (var dg in distributionGroups)
                        {
                            await _builder.BuildAsync(dg, token);
                        }
                    },
                    Pane.DistributionsManagerPane)
                {
                    BusyCaption = "Building packages...",
                    PaneToShow = Pane.DistributionsManagerPane
                };
                await CommandLockingService.ExecuteCommandAsync(buildingCommand);
            }
        }

        public async Task QueueCleanAllDistributionsAsync()
        {
            var cleanCommand = new LockingCommand(
                async (token) =>
                {
                    // All of the solution's distribution groups are passed to the builder in one
                    // call, instead of one call per group.
                    await _builder.CleanDistributionGroupsAsync(_solutionProvider.Solution.DistributionGroups, token);
                },
                Pane.DistributionsManagerPane)
            {
                BusyCaption = "Cleaning installers and repositories...",
                PaneToShow = Pane.DistributionsManagerPane
            };

            await CommandLockingService.ExecuteCommandAsync(cleanCommand);
        }

        /// <summary>
        /// Points the tree at the current solution's distributions. The call is posted to the
        /// dispatcher so the bound collection is swapped on the UI thread.
        /// </summary>
        private void SolutionChanged(object sender, PropertyChangedEventArgs e)
        {
            _dispatcherService.BeginInvoke(() =>
            {
                DistributionManagerTreeViewModels.SetSource(_solutionProvider.Solution.Distributions);
            });
        }

        /// <summary>
        /// Keeps one editor pane per distribution view model in the tree. Each added item gets its
        /// editor created or shown, each removed item loses its editor, and a reset removes every
        /// editor. Move and Replace change nothing.
        /// </summary>
        private void DistributionViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        _distributionEditorPaneManager.CreateOrShowDistributionEditor(newItem as IDistributionViewModel);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        _distributionEditorPaneManager.RemoveDistributionEditor(oldItem as IDistributionViewModel);
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    _distributionEditorPaneManager.ClearDistributionEditors();
                    break;
            }
        }

        /// <summary>
        /// Gives a new package its defaults. Architecture always follows the process bitness. When
        /// other packages exist, the new package also gets a unique product name, and it copies
        /// Homepage, MaintainerName and MaintainerEmail from them when all of them agree.
        /// </summary>
        private void SetNewPackageDefaultValues(IPackage newPackage)
        {
            var otherPackages = _solutionProvider.Solution.Distributions.OfType<IPackage>().ToArray();

            newPackage.Architecture = (_environmentAccessor.Is64BitProcess
                ? PackageArchitecture.X64
                : PackageArchitecture.X86).ToString();

            // With no existing packages there is no shared value to copy, and the product name
            // keeps the value the factory set.
            if (!otherPackages.Any())
            {
                return;
            }

            newPackage.ProductName = GetNewUniqueProductName();
            SetPropertyDefaultIfAllPackagesHaveTheSameValue(otherPackages, newPackage, nameof(IPackage.Homepage));
            // For example, if two packages both have the same MaintainerName, the new package
            // takes it. If their values differ, the new package keeps its own value.
            SetPropertyDefaultIfAllPackagesHaveTheSameValue(otherPackages, newPackage, nameof(IPackage.MaintainerName));
            SetPropertyDefaultIfAllPackagesHaveTheSameValue(otherPackages, newPackage, nameof(IPackage.MaintainerEmail));
        }

        /// <summary>
        /// Builds the two sources of the dependency dialog: solution packages, with a predicate
        /// that matches the selected package's own model, and package-manager entries, which are
        /// given the solution's packages. Both share the same comparer and columns.
        /// </summary>
        private async Task<IPackageSelectorDialogViewModel> GetDialogViewModelAsync(IPackageViewModel selectedPackageViewModel)
        {
            var solutionEntriesSource = _packageSourceViewModelsFactory.CreateSolutionPackageSourceViewModel(Enumerable.Empty<IPackage>(),
                Enumerable.Empty<IPackage>(), p => p.Equals(selectedPackageViewModel.Model), _packageNameComparer, _selectablePackageColumns);

            // This is the step that can throw the DetailedException caught in
            // AddDependencyFromExternalSourceAsync.
            var packageManagerEntriesSource =
                await _packageSourceViewModelsFactory.CreatePackageManagerPackageSourceViewModelAsync(_solutionProvider.Solution.Distributions.OfType<IPackage>(),
                    Enumerable.Empty<IPackage>(), _packageNameComparer, _selectablePackageColumns);

            return _packageSelectorDialogFactory(new[] { solutionEntriesSource, packageManagerEntriesSource });
        }

        /// <summary>
        /// Removes every relationship in the other packages of the tree that points to the given
        /// package's model. The deleted package itself is excluded by Except.
        /// </summary>
        private void RemovePackageRelationshipForPackage(IPackageViewModel packageViewModel)
        {
            foreach (var dvm in DistributionManagerTreeViewModels.OfType<IPackageViewModel>().Except(new[] { packageViewModel }))
            {
                // The matches are copied to an array first, because removing relationships while
                // enumerating dvm.PackageRelationships would change the collection being iterated.
                foreach (var relationToRemove in dvm.PackageRelationships.Where(relationships => relationships.Package == packageViewModel.Package).ToArray())
                {
                    dvm.Package.RemovePackageRelationship(relationToRemove.Model);
                }
            }
        }

        private void SelectNewDistribution(IDistribution distribution)
        {
            // The tree view model for the model is found by reference. Nothing is selected if the
            // tree has not yet produced one for the new distribution.
            var newViewModel = DistributionManagerTreeViewModels.FirstOrDefault(viewModel => ReferenceEquals(viewModel.Model, distribution));

            if (newViewModel != null)
            {
                PaneSelection.UpdateSelection(newViewModel);
            }
        }

        private string GetNewUniqueDistributionName(Type distributionType)
        {
            // A name counts as taken when any distribution in the solution, of any type, has it
            // under OrdinalEquals.
            bool Predicate(string str) => _solutionProvider.Solution.Distributions.Any(x => x.Name.OrdinalEquals(str, true));
            return UniqueString(_distributionDefaultNameByType[distributionType], Predicate);
        }

        private string GetNewUniqueProductName()
        {
            // Only packages' product names are checked, because source distributions have no
            // product name here.
            bool Predicate(string str) => _solutionProvider.Solution.Distributions.OfType<IPackage>().Any(x => x.ProductName.OrdinalEquals(str, true));
            return UniqueString("MyProduct", Predicate);
        }

        /// <summary>
        /// Returns the default string if it is free. Otherwise it appends -1, -2 and so on until
        /// loopCondition reports the name as free. For example, if "New Package" and "New
        /// Package-1" are taken, the result is "New Package-2".
        /// </summary>
        private static string UniqueString(string defaultString, Func<string, bool> loopCondition)
        {
            var uniqueString = defaultString;
            for (var counter = 1; loopCondition(uniqueString); counter += 1)
            {
                // Each candidate is built from the original default, not from the previous
                // candidate, so the suffixes do not stack into names like "X-1-2".
                uniqueString = $"{defaultString}-{counter}";
            }

            return uniqueString;
        }

        private void AddDependenciesFromSelection(IEnumerable<IPackageSourceViewModel> dependencySources, IPackageViewModel packageViewModel)
        {
            AddRelationships(dependencySources, packageViewModel);
        }

        /// <summary>
        /// Links the selected packages to each other and then adds them to the package. The first
        /// pass fills each unresolved relationship (Package null) of a selected package with a
        /// selected package of the same name. The second pass adds every selected entry with its
        /// chosen relation.
        /// </summary>
        private static void AddRelationships(IEnumerable<IPackageSourceViewModel> dependencySources, IPackageViewModel packageViewModel)
        {
            // Entries from all sources are flattened into one array, so the name lookups below see
            // selections from both the solution and the package manager.
            var selectableEntries = dependencySources.SelectMany(source => source.SelectedPackages).ToArray();

            foreach (var package in selectableEntries.Select(d => d.Package))
            {
                foreach (var relation in package.PackageRelationships)
                {
                    if (relation.Package == null)
                    {
                        // The first match by name wins. If no selected package has that name,
                        // Package is set to null again.
                        var selectableEntryDependency = selectableEntries.Select(sp => sp.Package)
                            .FirstOrDefault(p => p.PackageName.OrdinalEquals(relation.PackageName, true));

                        relation.Package = selectableEntryDependency;
                    }
                }
            }

            foreach (var selectableEntry in selectableEntries)
            {
                packageViewModel.AddRelationship(selectableEntry.Package, selectableEntry.Relation);
            }
        }

        /// <summary>
        /// Copies one property's value onto the new package when every existing package holds an
        /// equal value. The caller guarantees the list is not empty, because packages[0] is read.
        /// </summary>
        private static void SetPropertyDefaultIfAllPackagesHaveTheSameValue(IReadOnlyList<IPackage> packages, IPackage newPackage, string propertyName)
        {
            // Type.GetProperty on an interface does not search its base interfaces, so properties
            // declared on IDistribution have to be looked up on IDistribution separately.
            var property = typeof(IPackage).GetProperty(propertyName) ??
                           typeof(IDistribution).GetProperty(propertyName);

            // An unknown property name is ignored and not reported.
            if (property == null)
            {
                return;
            }

            var firstPackage = packages[0];

            var firstItemPropertyValue = property.GetValue(firstPackage);

            // object.Equals is used, so two null values count as equal, and a shared null is
            // copied as null.
            if (packages.All(x => Equals(property.GetValue(x), firstItemPropertyValue)))
            {
                property.SetValue(newPackage, firstItemPropertyValue);
            }
        }

        private void RaiseNewDistributionAdded()
        {
            NewDistributionAdded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Builds a new relationship model with the same package name, constraint, version,
        /// resolved package and relation as the given one. Edits to the copy then do not affect the
        /// original.
        /// </summary>
        private IPackageRelationship CreateCopy(IPackageRelationship relationship)
        {
            var model = _packageRelationshipFactory(relationship.PackageName, relationship.Constraint, relationship.Version);
            model.Package = relationship.Package;
            model.Relation = relationship.Relation;

            return model;
        }

        /// <summary>
        /// Default base names for new distributions, used by GetNewUniqueDistributionName. Only
        /// these two types can be created through AddDistribution.
        /// </summary>
        private static readonly Dictionary<Type, string> _distributionDefaultNameByType = new Dictionary<Type, string>
        {
            {typeof(IPackage), "New Package" },
            {typeof(ISourceDistribution), "New Source Distribution" },
        };
        #endregion helper methods
    }
}
