/*
 * Exposes the editor's application-wide commands as pairs of action methods and Can predicates on
 * a DevExpress POCO view model. Solution commands run a save prompt first and then call the
 * solution view model or solution provider. Pane commands are passed to the pane dispatcher, which
 * runs them on a pane of the given interface type or on the active pane. The remaining commands
 * open dialogs, help, the readme, the log folder and debug tools. One flag, set and cleared by
 * messenger messages, disables the solution and TestStand commands while a pane is locked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.Restricted.FeatureToggles;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// With this attribute DevExpress generates a command for each public method and uses the
    /// matching Can method, with the same parameters, as that command's can-execute check.
    /// </summary>
    [POCOViewModel]
    public class ApplicationCommandsViewModel : IApplicationCommandViewModel
    {
        private readonly ISolutionProvider _solutionProvider;
        private readonly ILogger _logger;
        private readonly IPaneCommandDispatcher _paneCommandDispatcher;
        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly ISelectionManager _selectionManager;
        private readonly IOpenFileDialogServiceWrapper _openFileService;
        private readonly IAboutDialogService _aboutDialogService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IPluginManager _pluginManager;
        private readonly IHelpViewerService _helpViewerService;
        private readonly IDirectoryManager _directoryManager;
        private readonly IDockLayoutSerializer _dockLayoutSerializer;

        public ISolutionViewModel SolutionViewModel { get; }
        /// <summary>
        /// One flag rather than a counter: one unlock message clears it even after several lock
        /// messages. Only the solution and TestStand Can methods read it; pane commands rely on the
        /// dispatcher's checks instead.
        /// </summary>
        private bool _aPaneIsLocked;

        /// <summary>
        /// The messenger is not kept in a field; it is used only to subscribe this instance to the
        /// lock and unlock messages below.
        /// </summary>
        public ApplicationCommandsViewModel(
            ISolutionViewModel solutionViewModel,
            ISolutionProvider solutionProvider, 
            ILogger logger,
            IPaneCommandDispatcher paneCommandDispatcher,
            IFileSystemAccessor fileSystemAccessor,
            ISelectionManager selectionManager,
            IOpenFileDialogServiceWrapper openFileService,
            IAboutDialogService aboutDialogService,
            IMessageBoxService messageBoxService,
            IPluginManager pluginManager,
            IHelpViewerService helpViewerService,
            IMessenger messenger,
            IDirectoryManager directoryManager,
            IDockLayoutSerializer dockLayoutSerializer)
        {
            SolutionViewModel = solutionViewModel;
            _solutionProvider = solutionProvider;
            _logger = logger;
            _paneCommandDispatcher = paneCommandDispatcher;
            _fileSystemAccessor = fileSystemAccessor;
            _selectionManager = selectionManager;
            _openFileService = openFileService;
            _aboutDialogService = aboutDialogService;
            _messageBoxService = messageBoxService;
            _pluginManager = pluginManager;
            _helpViewerService = helpViewerService;
            _directoryManager = directoryManager;
            _dockLayoutSerializer = dockLayoutSerializer;
            // These subscriptions are the only way the lock flag changes, so without them every
            // solution command would stay enabled.
            messenger.Register<CommandLockMessage>(this, OnCommandLockMessage);
            messenger.Register<CommandUnlockMessage>(this, OnCommandUnlockMessage);
        }

        public void CreateNewSolution()
        {
            // A false result from the prompt leaves the current solution untouched and skips
            // creating a new one.
            if (!SolutionViewModel.PromptToSaveBeforeClosingSolution())
            {
                return;
            }
            _solutionProvider.NewSolution(false);
        }

        public bool CanCreateNewSolution() => !_aPaneIsLocked;

        public async Task OpenSolutionAsync()
        {
            // Title and filter are set on the shared dialog wrapper before each show; the filter
            // offers solution files (*.pbs) first and all files second.
            _openFileService.Title = "Open Solution";
            _openFileService.Filter = "Package Builder Solution (*.pbs)|*.pbs|All files (*.*)|*.*";

            var initialDirectory = _directoryManager.GetDefaultSolutionDirectory();
            var result = _openFileService.ShowDialog(initialDirectory);
            // The user picks the file before any save prompt, so cancelling the file dialog never
            // asks about unsaved changes.
            if (!result)
                return;

            if (!SolutionViewModel.PromptToSaveBeforeClosingSolution())
                return;

            // The file name is read only after both the dialog and the save prompt have succeeded.
            var fileName = _openFileService.File.GetFullName();
            await SolutionViewModel.LoadSolutionAsync(fileName, false);
        }

        public bool CanOpenSolution() => !_aPaneIsLocked;

        public void CloseSolution()
        {
            if (!SolutionViewModel.PromptToSaveBeforeClosingSolution())
            {
                return;
            }
            // The old solution is closed and a new one is created at once, so the provider is left
            // with a fresh solution.
            _solutionProvider.CloseSolution();
            _solutionProvider.NewSolution(false);
        }

        public bool CanCloseSolution() => !_aPaneIsLocked;

        public async Task OpenRecentSolutionAsync(string path)
        {
            if (!SolutionViewModel.PromptToSaveBeforeClosingSolution())
            {
                return;
            }

            // A failed load drops the path from the recent list so the broken entry is not offered
            // again. Cancelling the save prompt keeps the path, because no load is tried.
            if (!await SolutionViewModel.LoadSolutionAsync(path, false))
            {
                SolutionViewModel.RecentSolutions.Remove(path);
            }
        }

        /// <summary>
        /// The path parameter is unused; it matches the command method's signature so the POCO
        /// command can pass its parameter to both.
        /// </summary>
        public bool CanOpenRecentSolutionAsync(string path) => !_aPaneIsLocked;

        public void SaveSolution()
        {
            // Saving does not prompt; save and save-as go straight to the solution view model.
            SolutionViewModel.Save();
        }

        public bool CanSaveSolution() => !_aPaneIsLocked;

        public void SaveSolutionAs()
        {
            SolutionViewModel.ShowSaveAsDialog();
        }

        public bool CanSaveSolutionAs() => !_aPaneIsLocked;
        
        /// <summary>
        /// Fails with a PluginFailedException when the TestStand plugin is not among the
        /// initialized plugins, or when it is a FailedPlugin. These exceptions are caught at the
        /// end and shown in a message box. If the plugin is usable, the solution must be saved
        /// first; then the plugin's first option definition name is used to find the solution's
        /// matching option, whose value is shown as a dialog.
        /// </summary>
        public async Task ShowTestStandOptionsAsync()
        {
            try
            {
                // The plugin is found by its ProductName being exactly "TestStand"; with several
                // matches only the first is used.
                var testStandPlugin = _pluginManager.InitializedPlugins.FirstOrDefault(p => p.ProductName == "TestStand");
                if (testStandPlugin == null)
                {
                    throw new PluginFailedException(MessageMetadata.ErrorInitializingTeststand.Message);
                }
                else
                {
                    if (testStandPlugin is FailedPlugin failedPlugin)
                    {
                        // Only a failure that carries an exception message is logged and shown
                        // with that message; otherwise the stock TestStand error text is used.
                        if (!string.IsNullOrEmpty(failedPlugin?.Exception?.Message))
                        {
                            _logger.LogUserMessageForException(MessageMetadata.ErrorInitializingTeststand, Operation.LoadPlugins, Duration.Instantaneous, failedPlugin.Exception);
                            throw new PluginFailedException(failedPlugin.Exception.Message);
                        }
                        else
                        {
                            throw new PluginFailedException(MessageMetadata.ErrorInitializingTeststand.Message);
                        }
                    }
                }

                // If the user declines or the save does not happen, the method ends without
                // showing options.
                var solutionSaved = SolutionViewModel.CheckAndPromptForSaveSolution("The Package Builder solution must be saved before configuring TestStand options. Would you like to save now?",
                    "Save Solution");

                if (solutionSaved)
                {
                    // Only the first option definition exposed by the plugin is used; its name is
                    // the key looked up among the solution's plugin configuration options.
                    var testStandPluginOptionsName = testStandPlugin.SolutionConfigurationOptions.First().Definition.Name;
                    var solution = _solutionProvider.Solution;
                    // The option value is cast to a dialog-capable options type so it can show its
                    // own dialog with the current values and the solution.
                    var option = (IDialogConfigurationOptionValues)solution.PluginConfigurationOptions.FirstOrDefault(co => co.Definition.Name == testStandPluginOptionsName)
                                                                  .Value;
                    await option.ShowDialog(option.Values, solution);
                }
            }
            catch (PluginFailedException ex)
            {
                _messageBoxService.Show(ex.Message, "TestStand Error", MessageButton.OK, MessageIcon.Error, MessageResult.OK);
            }

        }

        public bool CanShowTestStandOptionsAsync() => !_aPaneIsLocked;

        /// <summary>
        /// From here on, commands are forwarded to the first pane of the given interface type
        /// through the dispatcher, and each Can method asks the same pane type through the
        /// dispatcher.
        /// </summary>
        public async Task AddInputFileAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<ISourcePaneViewModel>(pane => pane.QueueAddInputFileAsync());
        }

        public bool CanAddInputFileAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<ISourcePaneViewModel>(pane => pane.CanAddInputFileAsync());
        }

        public void AddUnDiscoverableInputDirectory()
        {
            // Unlike the two input-file and discoverable-directory commands, this one is
            // synchronous, so it uses the non-async dispatcher call.
            _paneCommandDispatcher.ExecutePaneCommand<ISourcePaneViewModel>(pane => pane.AddUnDiscoverableInputDirectory());
        }

        public bool CanAddUnDiscoverableInputDirectory()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<ISourcePaneViewModel>(pane => pane.CanAddUnDiscoverableInputDirectory());
        }

        public async Task AddDiscoverableInputDirectoryAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<ISourcePaneViewModel>(pane => pane.QueueAddDiscoverableInputDirectoryAsync());
        }

        public bool CanAddDiscoverableInputDirectoryAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<ISourcePaneViewModel>(pane => pane.CanAddDiscoverableInputDirectoryAsync());
        }

        public void AddPackageDistribution()
        {
            // One pane method serves both distribution kinds; the interface type passed, package
            // here and source distribution below, picks which kind is added.
            _paneCommandDispatcher.ExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.AddDistribution(typeof(IPackage)));
        }

        public bool CanAddPackageDistribution()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanAddDistribution(typeof(IPackage)));
        }

        public void AddSourceDistribution()
        {
            _paneCommandDispatcher.ExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.AddDistribution(typeof(ISourceDistribution)));
        }

        public bool CanAddSourceDistribution()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanAddDistribution(typeof(ISourceDistribution)));
        }

        public void AddFeed(Type feedType)
        {
            // The feed type from the command parameter is passed to the feed pane unchanged, and
            // the Can method checks the same type.
            _paneCommandDispatcher.ExecutePaneCommand<IFeedPaneViewModel>(pane => pane.AddFeed(feedType));
        }

        public bool CanAddFeed(Type feedType)
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IFeedPaneViewModel>(pane => pane.CanAddFeed(feedType));
        }

        public async Task BuildAllDistributionsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IDistributionManagerPaneViewModel>(pane => pane.BuildAllDistributionsAsync());
        }

        public bool CanBuildAllDistributionsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanBuildAllDistributionsAsync());
        }

        public async Task BuildSelectedDistributionsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IDistributionManagerPaneViewModel>(pane => pane.BuildSelectedDistributionsAsync());
        }

        public bool CanBuildSelectedDistributionsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanBuildSelectedDistributionsAsync());
        }

        public async Task CleanAllDistributionsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IDistributionManagerPaneViewModel>(pane => pane.CleanAllDistributionsAsync());
        }

        public bool CanCleanAllDistributionsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanCleanAllDistributionsAsync());
        }

        public async Task CleanAllFeedsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IFeedPaneViewModel>(pane => pane.CleanAllFeedsAsync());
        }

        public bool CanCleanAllFeedsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IFeedPaneViewModel>(pane => pane.CanCleanAllFeedsAsync());
        }

        public async Task CleanSolutionAsync()
        {
            // Cleaning and building the whole solution are routed to the feed pane rather than the
            // solution view model.
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IFeedPaneViewModel>(pane => pane.CleanSolutionAsync());
        }

        public bool CanCleanSolutionAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IFeedPaneViewModel>(pane => pane.CanCleanSolutionAsync());
        }

        public async Task AnalyzeAllDistributionsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IDistributionManagerPaneViewModel>(pane => pane.AnalyzeAllDistributionsAsync());
        }

        public bool CanAnalyzeAllDistributionsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanAnalyzeAllDistributionsAsync());
        }

        public async Task AnalyzeSelectedDistributionsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IDistributionManagerPaneViewModel>(pane => pane.AnalyzeSelectedDistributionsAsync());
        }

        public bool CanAnalyzeSelectedDistributionsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanAnalyzeSelectedDistributionsAsync());
        }

        public async Task DeployAllFeedsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IFeedPaneViewModel>(pane => pane.DeployAllFeedsAsync());
        }

        public bool CanDeployAllFeedsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IFeedPaneViewModel>(pane => pane.CanDeployAllFeedsAsync());
        }

        public async Task BuildSolutionAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IFeedPaneViewModel>(pane => pane.BuildSolutionAsync());
        }

        public bool CanBuildSolutionAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IFeedPaneViewModel>(pane => pane.CanBuildSolutionAsync());
        }

        public async Task DeploySelectedFeedsAsync()
        {
            await _paneCommandDispatcher.ExecutePaneCommandAsync<IFeedPaneViewModel>(pane => pane.DeploySelectedFeedsAsync());
        }

        public bool CanDeploySelectedFeedsAsync()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IFeedPaneViewModel>(pane => pane.CanDeploySelectedFeedsAsync());
        }

        public void OpenBuildOutputLocation()
        {
            _paneCommandDispatcher.ExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.OpenBuildOutputLocation());
        }

        public bool CanOpenBuildOutputLocation()
        {
            return _paneCommandDispatcher.CanExecutePaneCommand<IDistributionManagerPaneViewModel>(pane => pane.CanOpenBuildOutputLocation());
        }

        public void RemoveSelected()
        {
            // Runs on whichever pane is active, provided it supports selection, rather than on a
            // pane chosen by type.
            _paneCommandDispatcher.ExecuteActivePaneCommand<ISupportSelection>(activePane => activePane.RemoveSelectedItems());
        }

        public bool CanRemoveSelected()
        {
            // With nothing selected the dispatcher is never asked, so the command is disabled
            // whatever the active pane reports.
            if (_selectionManager.SelectedObjects.Count == 0)
            {
                return false;
            }

            return _paneCommandDispatcher.CanExecuteActivePaneCommand<ISupportSelection>(activePane => activePane.CanRemoveSelectedItems());
        }

        public void SearchPane()
        {
            _paneCommandDispatcher.ExecuteActivePaneCommand<ISupportSelection>(activePane =>  activePane.Search());
        }

        public bool CanSearchPane()
        {
            // Search only needs the active pane to support selection; unlike remove it does not
            // need a current selection.
            return _paneCommandDispatcher.ActivePane is ISupportSelection;
        }

        public void ShowInAllPanes()
        {
            var activePane = _paneCommandDispatcher.ActivePane;
            // The source pane is checked first; any other active pane type makes this a no-op, and
            // the Can method below returns false for it.
            if(activePane is ISourcePaneViewModel sourcePane)
            {
                sourcePane.ShowInAllPanes();
            }
            else if(activePane is IDistributionEditorPaneViewModel distributionEditorPane)
            {
                distributionEditorPane.ShowInAllPanes();
            }
        }

        public bool CanShowInAllPanes()
        {
            // An empty selection disables the command before the active pane is examined.
            if (_selectionManager.SelectedObjects.Count == 0)
            {
                return false;
            }

            var activePane = _paneCommandDispatcher.ActivePane;
            if (activePane is ISourcePaneViewModel sourcePane)
            {
                return sourcePane.CanShowInAllPanes();
            }
            else if (activePane is IDistributionEditorPaneViewModel distributionEditorPane)
            {
                return distributionEditorPane.CanShowInAllPanes();
            }
            return false;
        }

        public void ShowAboutDialog()
        {
            _aboutDialogService.ShowDialog();
        }

        /// <summary>
        /// About, help, readme, debug tools and the log folder do not depend on the lock flag or
        /// the panes.
        /// </summary>
        public bool CanShowAboutDialog() => true;

        public void ShowHelp()
        {
            _helpViewerService.LaunchHelp();
        }

        public bool CanShowHelp() => true;

        public void ShowReadme()
        {
            // The readme path is built from the assembly's directory, then its Documentation
            // subfolder, then the readme file name.
            var documentationDirectory = _fileSystemAccessor.PathCombine(
                _fileSystemAccessor.GetAssemblyDirectory(),
                "Documentation");
            var readmePath = _fileSystemAccessor.PathCombine(
                documentationDirectory,
                "OBNENO_readme.html");

            // A missing readme produces a message that shows the full path that was looked up,
            // instead of starting a process.
            if (!_fileSystemAccessor.FileExists(readmePath))
            {
                _messageBoxService.Show($"The readme could not be found: {readmePath}");
                return;
            }

            Process.Start(readmePath);
        }

        public bool CanShowReadme() => true;

        public void ResetDefaultLayout()
        {
            // This guard repeats the Can check, so a direct call does nothing when the
            // layout-saving toggle is off.
            if (!PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
                return;

            _dockLayoutSerializer.ResetDefaultLayout();
        }
        /// <summary>
        /// With the toggle off the command is disabled in the interface.
        /// </summary>
        public bool CanResetDefaultLayout() => PackageBuilderFeatureToggles.IsSaveLayoutEnabled;

        public async Task GenerateFakeLogMessagesAsync(int count)
        {
            // Task.Run moves the log generation off the calling thread; the returned task finishes
            // when all count messages have been added.
            await Task.Run(() => DebugTools.AddFakeLogMessages(_logger, count));
        }

        public bool CanGenerateFakeLogMessagesAsync(int count) => true;

        public async Task GenerateErrorsAsync()
        {
            // Generates fake errors through the logger on a worker thread in the same way.
            await Task.Run(() => DebugTools.AddFakeErrors(_logger));
        }

        public bool CanGenerateErrorsAsync() => true;

        public void OpenInternalLogsDirectory()
        {
            // The folder is checked before explorer.exe is started with the folder path as its
            // argument; a missing folder gives a message naming the path.
            if (!_fileSystemAccessor.DirectoryExists(_logger.InternalLogFolderPath))
            {
                _messageBoxService.Show($"The internal log directory could not be found: {_logger.InternalLogFolderPath}");
                return;
            }
            Process.Start("explorer.exe", _logger.InternalLogFolderPath);
        }

        public bool CanOpenInternalLogsDirectory() => true;

        // Lock and unlock individual commands using messages.
        private void OnCommandLockMessage(CommandLockMessage message)
        {
            _aPaneIsLocked = true;
        }

        private void OnCommandUnlockMessage(CommandUnlockMessage message)
        {
            _aPaneIsLocked = false;
        }
    }
}
