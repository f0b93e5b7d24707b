/*
 * Opens, saves and tracks the editor's current solution through an injected provider, and keeps a
 * most-recently-used list of solution paths in the MRU setting. The constructor subscribes to the
 * provider's Solution property. It then either requests a new solution or initializes for the
 * existing one, and finally loads the recent list from settings. Solution and Name change
 * notifications are queued on the dispatcher, where the file name is recomputed. Save, Save As and
 * the close prompt all write through InnerSave, which shows any provider error in a message box,
 * and each change to the recent list is copied back to the MRU setting.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Path = System.IO.Path;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Solution View model.
    /// </summary>
	[POCOViewModel()]
    public class SolutionViewModel : ViewModelBase, ISolutionViewModel
    {
        private readonly ISolutionProvider _solutionProvider;
        private readonly IDispatcherService _dispatcherService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ISaveFileDialogServiceWrapper _saveFileDialogService;
        private readonly IDirectoryManager _directoryManager;

        /// <summary>
        /// True when the solution has no input source items, distributions or feeds; it
        /// dereferences Solution, so callers check for null first, as
        /// PromptToSaveBeforeClosingSolution does.
        /// </summary>
        private bool SolutionIsEmpty
        {
            get { return Solution.InputSourceItems.Count == 0 && Solution.Distributions.Count == 0 && Solution.Feeds.Count == 0; }
        }

        /// <summary>
        /// Created with a capacity argument of seven; how it handles more entries is up to the list
        /// type.
        /// </summary>
        public ObservableLeastRecentlyUsedList<string> RecentSolutions { get; } = new ObservableLeastRecentlyUsedList<string>(7);

        public SolutionViewModel(
            ISolutionProvider solutionProvider, 
            IDispatcherService dispatcherService, 
            IMessageBoxService messageBoxService, 
            ISaveFileDialogServiceWrapper saveFileDialogService, 
            IDirectoryManager directoryManager)
        {
            _solutionProvider = solutionProvider;
            _dispatcherService = dispatcherService;
            _messageBoxService = messageBoxService;
            _saveFileDialogService = saveFileDialogService;
            _directoryManager = directoryManager;

            // Filtered to the provider's Solution property, so each replacement of the solution
            // reaches SolutionChanged and reinitializes this view model.
            PropertyChangedEventManager.AddHandler(
                solutionProvider,
                SolutionChanged,
                nameof(solutionProvider.Solution));

            // The handler is registered before NewSolution is called, so a Solution change raised
            // by the provider during that call reaches SolutionChanged.
            if (Solution == null)
            {
                solutionProvider.NewSolution(false);
            }
            else
            {
                InitializeForSolution();
            }

            // In the else branch InitializeForSolution has already added the current save location
            // before the stored MRU entries are replayed, and the settings handler is attached
            // only afterwards.
            InitializeRecentSolutionsList();
        }

        public ISolution Solution => _solutionProvider?.Solution;

        /// <summary>
        /// The filename of the .pbs solution, which may be null.
        /// </summary>
        public virtual string SolutionFileName { get; protected set; }

        /// <summary>
        /// Returns true when closing may proceed. A missing or empty solution skips the prompt.
        /// Otherwise Yes proceeds only if Save succeeds, No proceeds, and Cancel stops.
        /// </summary>
        public bool PromptToSaveBeforeClosingSolution()
        {
            if (Solution == null || SolutionIsEmpty)
            {
                return true;
            }

            // For example, a SolutionFileName of "Drivers.pbs" gives the headline "Closing
            // Drivers.pbs".
            var headline = string.IsNullOrEmpty(SolutionFileName)
                ? "Closing Solution"
                : "Closing {0}".FormatUserText(SolutionFileName);
            var result = _messageBoxService.Show(
                "The solution will be closed and any unsaved changes will be lost.\n\nWould you like to save changes before closing the solution?",
                headline,
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Warning);

            return HandleSavePromptResult(result);
        }

        /// <summary>
        /// Returns true when the solution already has a save location, or when the user answers Yes
        /// and Save As succeeds. Solution is dereferenced without a null check.
        /// </summary>
        public bool CheckAndPromptForSaveSolution(string savePromptMessage, string savePromptTitle)
        {
            if (string.IsNullOrEmpty(Solution.SaveLocation))
            {
                if (_messageBoxService.Show(savePromptMessage, savePromptTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    return ShowSaveAsDialog();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A failed load shows the error and replaces the solution with a new one. Warnings are
        /// shown but still count as success, and only successful loads enter the recent list.
        /// </summary>
        public async Task<bool> LoadSolutionAsync(string solutionPath, bool skipClose = false)
        {
            var result = await _solutionProvider.TryLoadSolutionAsync(solutionPath, skipClose);
            if (!result.ToBoolean())
            {
                SolutionLoadFailure(result.FailureMessage);
                return false;
            }

            if (!string.IsNullOrEmpty(result.WarningMessage)) SolutionLoadWarnings(result.WarningMessage);
            RecentSolutions.Add(solutionPath);
            return true;
        }

        /// <summary>
        /// Returns the dialog result, except that a confirmed dialog followed by a failed save
        /// returns false. The old save location is removed from the recent list before saving, so
        /// it stays removed when the save fails.
        /// </summary>
        public bool ShowSaveAsDialog()
        {
            _saveFileDialogService.Title = "Save Solution";
            _saveFileDialogService.Filter = "Package Builder Solution (*.pbs)|*.pbs|All files (*.*)|*.*";
            _saveFileDialogService.DefaultExt = ".pbs";
            _saveFileDialogService.DefaultFileName = Solution.Name;
            var defaultDirectory = _directoryManager.GetDefaultSolutionDirectory();

            var result = _saveFileDialogService.ShowDialog(null, defaultDirectory, null);
            if (result)
            {
                if (Solution.SaveLocation != null)
                {
                    RecentSolutions.Remove(Solution.SaveLocation);
                }

                var solutionSaveLocation = _saveFileDialogService.File.GetFullName();
                if (!InnerSave(solutionSaveLocation))
                {
                    return false;
                }

                RecentSolutions.Add(solutionSaveLocation);
            }

            return result;
        }

        public bool Save()
        {
            if (string.IsNullOrEmpty(Solution.SaveLocation))
            {
                return ShowSaveAsDialog();
            }

            return InnerSave(Solution.SaveLocation);
        }

        private void SolutionLoadWarnings(string solutionWarnMessage)
        {
            _messageBoxService.Show(
                solutionWarnMessage,
                "Solution Load Warnings",
                MessageButton.OK,
                MessageIcon.Warning,
                MessageResult.OK);
        }

        private void SolutionLoadFailure(string solutionLoadMessage)
        {
            _messageBoxService.Show(
                solutionLoadMessage,
                "Solution Load Error",
                MessageButton.OK,
                MessageIcon.Error,
                MessageResult.OK);
            _solutionProvider.NewSolution(false);
        }

        /// <summary>
        /// None and OK are handled like No, letting the close continue; Yes defers to Save, and any
        /// other value throws.
        /// </summary>
        private bool HandleSavePromptResult(MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.None:
                    return true;
                case MessageBoxResult.OK:
                    return true;
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.Yes:
                    return Save();
                case MessageBoxResult.No:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        /// <summary>
        /// TrySaveSolution returns its error text through the out parameter, and that text is shown
        /// to the user before false is returned.
        /// </summary>
        private bool InnerSave(string solutionSaveLocation)
        {
            string errorMessage;
            if (!_solutionProvider.TrySaveSolution(solutionSaveLocation, out errorMessage))
            {
                _messageBoxService.Show(errorMessage, "Save Solution", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The work is queued through the dispatcher, so the reinitialization and the Solution
        /// notification run on the dispatcher's thread rather than the caller's.
        /// </summary>
        private void SolutionChanged(object sender, PropertyChangedEventArgs e)
        {
            _dispatcherService.BeginInvoke(() =>
            {
                InitializeForSolution();
                RaisePropertiesChanged(nameof(Solution));
            });
        }

        private void InitializeForSolution()
        {
            UpdateSolutionFileName();

            if (_solutionProvider.Solution != null)
            {
                // Add the solution to the MRU initially
                if (Solution.SaveLocation != null)
                {
                    RecentSolutions.Add(Solution.SaveLocation);
                }

                // Name changes on this solution queue a recomputation of SolutionFileName, keeping
                // the fallback name "<Name>.pbs" current for unsaved solutions.
                PropertyChangedEventManager.AddHandler(
                    Solution,
                    SolutionFileNameChanged,
                    nameof(Solution.Name));
            }
        }

        private void SolutionFileNameChanged(object sender, PropertyChangedEventArgs e)
        {
            _dispatcherService.BeginInvoke(UpdateSolutionFileName);
        }

        private void UpdateSolutionFileName()
        {
            if (Solution == null)
            {
                SolutionFileName = null;
                return;
            }

            string solutionFileNameFromSaveLocation;
            try
            {
                // An ArgumentException from the save location is handled like having no location,
                // so the name-based fallback below is used.
                solutionFileNameFromSaveLocation = NiLongPath.GetFileName(Solution.SaveLocation);
            }
            catch (ArgumentException)
            {
                solutionFileNameFromSaveLocation = null;
            }

            // Falls back to the solution name when no file name comes from the save location; for
            // example, Name "Drivers" gives "Drivers.pbs".
            SolutionFileName = solutionFileNameFromSaveLocation ?? $"{Solution.Name}.pbs";
        }

        /// <summary>
        /// Initializes the recently used solutions list.
        /// </summary>
        private void InitializeRecentSolutionsList()
        {
            // Fill the RecentSolutions list from recent settings
            if (Editor.Properties.Settings.Default.MRU != null)
            {
                // The stored entries are replayed from last to first, so the first stored entry is
                // the last one added.
                foreach (var recentSolution in Editor.Properties.Settings.Default.MRU.Cast<string>().Reverse())
                {
                    RecentSolutions.Add(recentSolution);
                }
            }

            // When the RecentSolutions list changes, save the items to the settings
            RecentSolutions.CollectionChanged += RecentSolutionsOnCollectionChanged;
        }

        /// <summary>
        /// Called when the recent solutions list is modified.
        /// </summary>
        private void RecentSolutionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs
            e)
        {
            // The whole list is copied into a new collection on every change and assigned to the
            // setting; nothing here calls the settings' Save.
            var solutions = new StringCollection();
            solutions.AddRange(RecentSolutions.ToArray());
            Editor.Properties.Settings.Default.MRU = solutions;
        }
    }
}
