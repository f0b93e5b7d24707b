using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Source pane that hosts the logical and physical sub-views and their shared commands.
    /// </summary>
    public interface ISourcePaneViewModel : IPaneWithCommandLocking, ISupportSelection
    {
        ISolution Solution { get; }

        // Sub views
        ISourceLogicalViewModel LogicalViewModel { get; set; }
        /// <summary>
        /// Both sub-views can be set, so the pane can be wired after construction.
        /// </summary>
        ISourcePhysicalViewModel PhysicalViewModel { get; set; }

        // Menus
        /// <summary>
        /// Displays an open file dialog to allow the user to add files to source
        /// </summary>
        Task AddInputFileAsync();
        bool CanAddInputFileAsync();

        /// <summary>
        /// Undiscoverable directories are added without dependency discovery, which is why this
        /// call is synchronous.
        /// </summary>
        void AddUnDiscoverableInputDirectory();
        bool CanAddUnDiscoverableInputDirectory();

        Task AddDiscoverableInputDirectoryAsync();
        bool CanAddDiscoverableInputDirectoryAsync();

        /// <summary>
        /// Invalidates all item selection states and summary counts and then automatically starts the analysis process.
        /// </summary>
        Task DiscoverAllItemsAsync();
        /// <summary>
        /// Resets selection states and counts before analysis starts again, so the counts shown
        /// briefly restart.
        /// </summary>
        bool CanDiscoverAllItemsAsync();

        /// <summary>
        /// If not already in process, automatically starts the allocation process to allow the distribution populate command to execute.
        /// </summary>
        Task MakeInputItemAsync();
        /// <summary>
        /// Does nothing if allocation is already running.
        /// </summary>
        bool CanMakeInputItemAsync();

        void ShowInAllPanes();
        bool CanShowInAllPanes();

        // Debug Commands
        Task QueueAddInputFileAsync();
        Task QueueAddDiscoverableInputDirectoryAsync();


        /// <summary>
        /// Adds the paths and returns the source items created. The token cancels the add.
        /// </summary>
        Task<IEnumerable<ISourceItem>> AddDiscoverableFilesAndFoldersAsync(IEnumerable<string> paths, CancellationToken token);
        /// <summary>
        /// Tells the pane which sub-view's selection changed, so the other sub-view can follow.
        /// </summary>
        void ActiveSubViewSelectionChanged(ISourceSubViewModel subView);
    }
}
