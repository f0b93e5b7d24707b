using Autofac;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Aggregates the services used by the FeedPane
    /// </summary>
    public class FeedPaneAggregateService : IFeedPaneAggregateService
    {
        /// <summary>
        /// Constructor that uses IoC container to instantiate any missing parameters
        /// </summary>
        /// <remarks>This is the constructor that the IoC container uses</remarks>
        public FeedPaneAggregateService(IComponentContext context )
        {
            // Every service is resolved once, at construction, so the pane sees the instances
            // registered when it is created. Any service that is not registered makes this
            // constructor throw.
            FeedsTreeViewModel = context.Resolve<IFeedsTreeViewModel>();
            SelectionManager = context.Resolve<ISelectionManager>();
            PaneSelection = context.Resolve<IPaneSelection>();
            PaneCommandDispatcher = context.Resolve<IPaneCommandDispatcher>();
            SolutionViewModel = context.Resolve<ISolutionViewModel>();
            Messenger = context.Resolve<IMessenger>();
            CommandLockingService = context.Resolve<ICommandLockingService>();
            // Resolved here and also injected into each FeedPackageViewModel, so both should point
            // at the same UI dispatcher.
            DispatcherService = context.Resolve<IDispatcherService>();
            FileSystemAccessor = context.Resolve<IFileSystemAccessor>();
            Logger = context.Resolve<ILogger>();
            DirectoryManager = context.Resolve<IDirectoryManager>();
            SolutionProvider = context.Resolve<ISolutionProvider>();
            MessageBoxService = context.Resolve<IMessageBoxService>();
            Builder = context.Resolve<IBuilder>();
            // The drag-drop helper also depends on a component factory; whether it receives this
            // same instance depends on the Autofac lifetime registration.
            ComponentFactory = context.Resolve<IFeedPaneComponentFactory>();
            // Resolved last; if its own dependencies fail to resolve, the whole aggregate fails to
            // build.
            DragDropHelper = context.Resolve<IFeedPaneDragDropHelper>();
        }

        /// <summary>
        /// Gets the feeds tree view model.
        /// </summary>
        /// <value>
        /// The feeds tree view model.
        /// </value>
        public IFeedsTreeViewModel FeedsTreeViewModel { get; }

        /// <summary>
        /// Gets the selection manager.
        /// </summary>
        /// <value>
        /// The selection manager.
        /// </value>
        public ISelectionManager SelectionManager { get; }

        /// <summary>
        /// Gets the pane selection.
        /// </summary>
        /// <value>
        /// The pane selection.
        /// </value>
        public IPaneSelection PaneSelection { get; }

        /// <summary>
        /// Gets the pane command dispatcher.
        /// </summary>
        /// <value>
        /// The pane command dispatcher.
        /// </value>
        public IPaneCommandDispatcher PaneCommandDispatcher { get; }

        /// <summary>
        /// Gets the solution view model.
        /// </summary>
        /// <value>
        /// The solution view model.
        /// </value>
        public ISolutionViewModel SolutionViewModel { get; }

        /// <summary>
        /// Gets the messenger.
        /// </summary>
        /// <value>
        /// The messenger.
        /// </value>
        public IMessenger Messenger { get; }

        /// <summary>
        /// Gets the command locking service.
        /// </summary>
        public ICommandLockingService CommandLockingService { get; }

        /// <summary>
        /// Gets the dispatcher service.
        /// </summary>
        /// <value>
        /// The dispatcher service.
        /// </value>
        public IDispatcherService DispatcherService { get; }

        /// <summary>
        /// Gets the file system accessor.
        /// </summary>
        /// <value>
        /// The file system accessor.
        /// </value>
        public IFileSystemAccessor FileSystemAccessor { get; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        public ILogger Logger { get; }

        /// <summary>
        /// Gets the directory manager.
        /// </summary>
        /// <value>
        /// The directory manager.
        /// </value>
        public IDirectoryManager DirectoryManager { get; }

        /// <summary>
        /// Gets the solution provider.
        /// </summary>
        public ISolutionProvider SolutionProvider { get; }

        /// <summary>
        /// Gets the message box service.
        /// </summary>
        public IMessageBoxService MessageBoxService { get; }

        /// <summary>
        /// Gets builder for building the distribution
        /// </summary>
        public IBuilder Builder { get; }

        /// <summary>
        /// Gets component factory
        /// </summary>
        public IFeedPaneComponentFactory ComponentFactory { get; }

        /// <summary>
        /// Gets drag and drop helper
        /// </summary>
        public IFeedPaneDragDropHelper DragDropHelper { get; }
    }
}
