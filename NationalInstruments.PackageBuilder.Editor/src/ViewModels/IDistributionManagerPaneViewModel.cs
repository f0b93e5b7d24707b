using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of the distribution manager pane
    /// </summary>
    public interface IDistributionManagerPaneViewModel : IPaneWithItemsViewModelBase<IDistributionViewModel, IDistribution>, IPaneWithCommandLocking, ISupportSelection, ISupportDragAndDrop<IPackageViewModel, IPackageRelationshipViewModel>
    {
        /// <summary>
        /// Collection of Distribution view models, along with items specific
        /// to this pane
        /// </summary>
        IDistributionsManagerTreeViewModel DistributionManagerTreeViewModels { get; }

        /// <summary>
        /// Adds a package from external local media to the solution.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task AddDependencyFromExternalSourceAsync();

        /// <summary>
        /// Determines if a package from external local media can be added to the solution.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddDependencyFromExternalSourceAsync();

        /// <summary>
        /// Adds a package distribution to the solution.
        /// </summary>
        void AddDistribution(Type type);

        /// <summary>
        /// Determines if a package distribution can be added to the solution.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanAddDistribution(Type type);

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
        /// Cleans up all distributions included in the solution
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task CleanAllDistributionsAsync();

        /// <summary>
        /// Determines if all distributions can be cleaned.
        /// </summary>
        /// <returns>True if supported by the solution.</returns>
        bool CanCleanAllDistributionsAsync();

        /// <summary>
        ///  Places the source items for selected distributions
        /// in a target directory for ensuing installer creation.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task BuildAllDistributionsAsync();

        /// <summary>
        /// Determines if all distributions can have their build action perofrmed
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
        /// Creates a duplicate of the selected distribution, with a unique name
        /// and directory.
        /// </summary>
        void DuplicateDistribution();

        /// <summary>
        /// Determines whether the selected distribution can be duplicated.
        /// </summary>
        /// <returns> True if the selected distribution can be duplicate.</returns>
        bool CanDuplicateDistribution();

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
        /// Shows an independent window for editing a specific distribution.
        /// </summary>
        /// <param name="distributionViewModel">distribution to open the corresponding editor for.</param>
        void ShowDistributionEditor(IDistributionViewModel distributionViewModel);

        /// <summary>
        /// Determines whether a distribution editor can be shown.
        /// </summary>
        /// <param name="distributionViewModel">distribution to open the corresponding editor for.</param>
        /// <returns>True if the specified distribution can have its corresponding editor shown.</returns>
        bool CanShowDistributionEditor(IDistributionViewModel distributionViewModel);

        /// <summary>
        /// Rename the selected distributions.
        /// </summary>
        void Rename();

        /// <summary>
        /// Determines if the item is renamable.
        /// </summary>
        /// <returns>True if the item is can be renamed.</returns>
        bool CanRename();

        /// <summary>
        /// Set or update the contstraint errors and warnings.
        /// </summary>
        void SetInputConstraintError(IInputConstraintInfo e);

        /// <summary>
        /// Determine if input contraint errors/warnings can be set on the items.
        /// </summary>
        bool CanSetInputConstraintError(IInputConstraintInfo e);

        /// <summary>
        /// String cleaning task for all distributions included in the solution.
        /// </summary>
        /// <returns>Task representing the cleaning operation.</returns>
        Task QueueCleanAllDistributionsAsync();

        /// <summary>
        /// String building task for all distributions included in the solution.
        /// </summary>
        /// <returns>Task representing the building operation.</returns>
        Task QueueBuildAllDistributionsAsync();

        /// <summary>
        /// Builds the list of selected distributions.
        /// </summary>
        /// <returns>Task representing the building operation.</returns>
        Task QueueBuildSelectedDistributionsAsync();

        /// <summary>
        /// Analysis task for all distributions included in the solution.
        /// </summary>
        /// <returns>Task representing the analysis.</returns>
        Task QueueInternalAnalyzeAllDistributionsAsync();

        /// <summary>
        /// Analyzes the list of selected distributions.
        /// </summary>
        /// <returns>Task representing the analysis.</returns>
        Task QueueInternalAnalyzeSelectedDistributionsAsync();

        /// <summary>
        /// Event that is fired when a new distribution is added
        /// </summary>
        event EventHandler NewDistributionAdded;

    }
}
