using DevExpress.Mvvm;
using System;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Command view model for the application.
    /// </summary>
    public interface IApplicationCommandViewModel
    {
        /// <summary>
        /// Creates a new blank solution.
        /// </summary>
        void CreateNewSolution();

        /// <summary>
        /// Determines whether a new Solution can be created
        /// </summary>
        /// <returns>true if create new Solutions can be created</returns>
        bool CanCreateNewSolution();

        /// <summary>
        /// Asynchronously opens an existing solution.
        /// </summary>
        /// <returns> Object to await on.</returns>
        Task OpenSolutionAsync();

        /// <summary>
        /// Determines if a solution can be opened.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanOpenSolution();

        /// <summary>
        /// Closes the current solution.
        /// </summary>
        void CloseSolution();

        /// <summary>
        /// Determines if a solution can be closed.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanCloseSolution();

        /// <summary>
        /// Asynchronously opens a Recently loaded solution.
        /// </summary>
        /// <returns> Object to await on.</returns>
        Task OpenRecentSolutionAsync(string path);

        /// <summary>
        /// Determines if a recent solution can be opened.
        /// </summary>
        /// <returns>True if recent solution file exists.</returns>
        bool CanOpenRecentSolutionAsync(string path);

        /// <summary>
        /// Saves the current solution.
        /// </summary>
        void SaveSolution();

        /// <summary>
        /// Determines if current solution can be saved.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanSaveSolution();

        /// <summary>
        /// Saves the current solution to a new location.
        /// </summary>
        void SaveSolutionAs();

        /// <summary>
        /// Determines if a solution can be saved to a different location.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanSaveSolutionAs();

        /// <summary>
        /// Asynchronously shows the TestStand options panel.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task ShowTestStandOptionsAsync();

        /// <summary>
        /// Determines if the TestStand options pane can be shown.
        /// </summary>
        /// <returns>True if able to perform the command.</returns>
        bool CanShowTestStandOptionsAsync();

        /// <summary>
        /// Asynchronously shows the file system dialog to add a package to the solution.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task AddInputFileAsync();

        /// <summary>
        /// Determines whether a file to add as an input can be shown
        /// </summary>
        /// <returns>True if a file can be added as an input.</returns>
        bool CanAddInputFileAsync();

        /// <summary>
        /// Adds an input directory that will be scanned when the solution is built.
        /// This is useful when the directory changes without updating the solution.
        /// </summary>
        void AddUnDiscoverableInputDirectory();

        /// <summary>
        /// Determines if an input directory that will be scanned when the solution is built.
        /// This is useful when the directory changes without updating the solution.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddUnDiscoverableInputDirectory();

        /// <summary>
        /// Asynchronously shows the dialog to select the directory to use as an input directory.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task AddDiscoverableInputDirectoryAsync();

        /// <summary>
        /// Determines whether a directory can be added as an input directory to the solution
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddDiscoverableInputDirectoryAsync();

        /// <summary>
        /// Adds a package distribution to the solution.
        /// </summary>
        void AddPackageDistribution();

        /// <summary>
        /// Determines if a package distribution can be added to the solution.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddPackageDistribution();

        /// <summary>
        /// Adds a source distribution to the solution.
        /// </summary>
        void AddSourceDistribution();

        /// <summary>
        /// Determines if a source distribution can be added to the solution.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddSourceDistribution();

        /// <summary>
        /// Adds a feed to the solution.
        /// </summary>
        /// <param name="feedType">Type of feed to add.</param>
        void AddFeed(Type feedType);

        /// <summary>
        /// Determines if a feed can be added to the solution.
        /// </summary>
        /// <param name="feedType">Type of feed interface to add.</param>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddFeed(Type feedType);

        /// <summary>
        /// Builds all distributions included in the solution.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task BuildAllDistributionsAsync();

        /// <summary>
        /// Determines if all distributions can be built.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanBuildAllDistributionsAsync();

        /// <summary>
        /// Asynchronously builds each of the selected distributions.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task BuildSelectedDistributionsAsync();

        /// <summary>
        /// Determines whether we can asynchronously build each of the selected distributions.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanBuildSelectedDistributionsAsync();

        /// <summary>
        /// Cleans up all distributions included in the solution
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task CleanAllDistributionsAsync();

        /// <summary>
        /// Determines if all distributions can be cleaned.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanCleanAllDistributionsAsync();

        /// <summary>
        /// Cleans up all feeds included in the solution
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task CleanAllFeedsAsync();

        /// <summary>
        /// Determines if all feeds can be cleaned.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanCleanAllFeedsAsync();

        /// <summary>
        /// Clean up the distributions included in the solution and remove contents of Mounted folder.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task CleanSolutionAsync();

        /// <summary>
        /// Determines if the solution can be cleaned.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanCleanSolutionAsync();

        /// <summary>
        /// Analyzes all distributions included in the solution.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task AnalyzeAllDistributionsAsync();

        /// <summary>
        /// Determines if all distributions can be analyzed.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAnalyzeAllDistributionsAsync();

        /// <summary>
        /// Asynchronously analyzes each of the selected distributions.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task AnalyzeSelectedDistributionsAsync();

        /// <summary>
        /// Determines whether we can asynchronously analyze each of the selected distributions.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAnalyzeSelectedDistributionsAsync();

        /// <summary>
        ///  Places the source items for selected distributions
        /// in a target directory for ensuing installer creation.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task BuildSolutionAsync();

        /// <summary>
        /// Determines if all distributions can have their build action perofrmed
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanBuildSolutionAsync();

        /// <summary>
        /// Places the mounts in the distribution and
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task DeployAllFeedsAsync();

        /// <summary>
        /// Determines if all mounts mounts can be deployed.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanDeployAllFeedsAsync();

        /// <summary>
        /// Places the mounts in the distribution and
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task DeploySelectedFeedsAsync();

        /// <summary>
        /// Determines if all mounts mounts can be deployed.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanDeploySelectedFeedsAsync();

        /// <summary>
        /// Opens explorer to the build directory.
        /// </summary>
        void OpenBuildOutputLocation();

        /// <summary>
        /// Determines whether the build output can be viewed.
        /// </summary>
        /// <returns>True if the build output can be viewed.</returns>
        bool CanOpenBuildOutputLocation();

        /// <summary>
        /// Removes a selected distributions from the solution.
        /// </summary>
        void RemoveSelected();

        /// <summary>
        /// Determines if the selected item can be removed from the solution.
        /// </summary>
        /// <returns>True if the item can be removed from the solution.</returns>
        bool CanRemoveSelected();

        /// <summary>
        /// Show the search pane.
        /// </summary>
        void SearchPane();

        /// <summary>
        /// Determines whether the search pane can be shown/
        /// </summary>
        /// <returns>True if the search pane can be shown.</returns>
        bool CanSearchPane();

        /// <summary>
        /// Opens all the panes to display user selection
        /// </summary>
        void ShowInAllPanes();

        /// <summary>
        /// Determines inf an item can be shown in all the panes
        /// </summary>
        /// <returns>True if the item can be displayed inf all panes</returns>
        bool CanShowInAllPanes();

        /// <summary>
        /// Shows a dialog with the about information for nipkg
        /// </summary>
        void ShowAboutDialog();

        /// <summary>
        /// Determines whether the about dialog can be displayed
        /// </summary>
        /// <returns>True if the About Dialog can be shown.</returns>
        bool CanShowAboutDialog();

        /// <summary>
        /// Shows the help documentation.
        /// </summary>
        void ShowHelp();

        /// <summary>
        /// Determines whether the help document can be displayed.
        /// </summary>
        /// <returns>True if the help document can be displayed.</returns>
        bool CanShowHelp();

        /// <summary>
        /// Shows the readme file
        /// </summary>
        void ShowReadme();

        /// <summary>
        /// Determines whether the readme  document can be displayed.
        /// </summary>
        /// <returns>True if the readme document can be displayed.</returns>
        bool CanShowReadme();

        /// <summary>
        /// Resets the layout of the panes to the default layout.
        /// </summary>
        void ResetDefaultLayout();

        /// <summary>
        /// Determines if the default layout is valid for this nipkg application.
        /// </summary>
        /// <returns>True if the default layout file is valid.</returns>
        bool CanResetDefaultLayout();

        /// <summary>
        /// Generates fake log messages. count specifies how many to generate
        /// </summary>
        /// <param name="count">number of messages to retrieve</param>
        /// <returns>task of message generation</returns>
        Task GenerateFakeLogMessagesAsync(int count);

        /// <summary>
        /// Determines whether fake log messages can be generated
        /// </summary>
        /// <param name="count">number of fake messages</param>
        /// <returns>true if fake message can be created</returns>
        bool CanGenerateFakeLogMessagesAsync(int count);

        /// <summary>
        /// Generates fake errors log messages.
        /// </summary>
        /// <returns>task of message generation</returns>
        Task GenerateErrorsAsync();

        /// <summary>
        /// Determines whether fake error messages can be generated
        /// </summary>
        /// <returns>true if fake error message can be created</returns>
        bool CanGenerateErrorsAsync();

        /// <summary>
        /// Opens the directory for the internal logs such as the build summary.
        /// </summary>
        void OpenInternalLogsDirectory();

        /// <summary>
        /// Determines if the internal logs directory can be opened.
        /// </summary>
        /// <returns>true if internal logs directory can be opened</returns>
        bool CanOpenInternalLogsDirectory();
    }
}
