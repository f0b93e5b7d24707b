using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Editor.Annotations;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{

    /// <summary>
    /// Interface for services that are common between this pane and other panes such as the
    /// distribution editor. This service aggregator interface combines many other service
    /// interfaces to make the dependency passing to and from child view models easier.
    /// </summary>
    public interface IFeedPaneAggregateService
    {

        /// <summary>
        /// View model handling display of selected packages required by a feed.
        /// </summary>
        IFeedsTreeViewModel FeedsTreeViewModel { get; }

        /// <summary>
        /// Service for tracking what views are used for pane.
        /// </summary>
        ISelectionManager SelectionManager { get; }

        /// <summary>
        /// Service for tracking what items are currently selected by the user.
        /// </summary>
        IPaneSelection PaneSelection { get; }

        /// <summary>
        /// Responsible for delegating commands to other pane view models.
        /// object receives commands from the current pane and passes the
        /// commands to other panes depending on the command type.
        /// </summary>
        IPaneCommandDispatcher PaneCommandDispatcher { get; }

        /// <summary>
        /// View model containing handles the solution-level properties.
        /// </summary>
        ISolutionViewModel SolutionViewModel { get; }

        /// <summary>
        /// Message sender for the feed pane.
        /// </summary>
        IMessenger Messenger { get; }

        /// <summary>
        /// Service for disabling certain commands when others are running.
        /// </summary>
        ICommandLockingService CommandLockingService { get; }

        /// <summary>
        /// Service for dispatching code for asynchronous execution.
        /// </summary>
        IDispatcherService DispatcherService { get; }

        /// <summary>
        /// Service for accessing the file system.
        /// </summary>
        NationalInstruments.PackageBuilder.Engine.IFileSystemAccessor FileSystemAccessor { get; }

        /// <summary>
        /// Service for logging.
        /// </summary>
        NationalInstruments.PackageBuilder.Engine.ILogger Logger { get; }

        /// <summary>
        /// Service for creating scratch directories.
        /// </summary>
        NationalInstruments.PackageBuilder.Engine.IDirectoryManager DirectoryManager { get; }

        /// <summary>
        /// Service for providing information about the currently loaded solution.
        /// </summary>
        NationalInstruments.PackageBuilder.Engine.ISolutionProvider SolutionProvider { get; }

        /// <summary>
        /// Service for displaying message box dialogs.
        /// </summary>
        IMessageBoxService MessageBoxService { get; }

        /// <summary>
        /// Service for prepping distroations and building installers.
        /// </summary>
        NationalInstruments.PackageBuilder.Engine.IBuilder Builder { get; }

        /// <summary>
        /// Service for handling the drag drop operations.
        /// </summary>
        IFeedPaneDragDropHelper DragDropHelper { get; }

        /// <summary>
        /// Factory for creating objects that are specific to the Feed Pane.
        /// </summary>
        IFeedPaneComponentFactory ComponentFactory { get; }        
    }
}
