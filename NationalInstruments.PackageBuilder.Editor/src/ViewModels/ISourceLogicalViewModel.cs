using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Logical (dependency) view of the source pane. Each async command has a Can guard used to
    /// enable it.
    /// </summary>
    public interface ISourceLogicalViewModel :
        ISourceSubViewModel,
        ISupportDragAndDrop<ISourceItemViewModel, object>
    {
        ISourceLogicalTreeViewModel SourceLogicalTreeViewModel { get; }

        // Menus
        /// <summary>
        /// Makes the selected item the dependency's input item to the analysis engine
        /// </summary>
        /// <remarks>Should only result in a single item (or none). Multiple selection is permissive, not expected.</remarks>
        Task MakeInputItemAsync();
        /// <summary>
        /// Selecting several items is allowed, but only one input item is expected.
        /// </summary>
        bool CanMakeInputItemAsync();

        /// <summary>
        /// Asynchronously recursively annotates all the source items in the current dependency with a full view of its dependent policy.
        /// </summary>
        Task DiscoverAllItemsAsync();
        /// <summary>
        /// Guards run synchronously even though the commands are async. They must not block.
        /// </summary>
        bool CanDiscoverAllItemsAsync();

        /// <summary>
        /// Discovers dependents of the selected items
        /// </summary>
        Task DiscoverSelectedItemsAsync();
        bool CanDiscoverSelectedItemsAsync();

        /// <summary>
        /// Asynchronously recursively annotates all the source missing items in the current dependency.
        /// </summary>
        Task ReassignMissingInputItemAsync();
        /// <summary>
        /// Lets the user point a missing input item at a new location.
        /// </summary>
        bool CanReassignMissingInputItemAsync();

        void CopySourcePath();
        bool CanCopySourcePath();

        // Debug commands: these are for debugging issues that pop up
        Task QueueDiscoverAllItemsAsync();
        /// <summary>
        /// Queued variants exist for debugging. They run the same work as the plain commands.
        /// </summary>
        Task QueueMakeInputItemAsync();
    }
}
