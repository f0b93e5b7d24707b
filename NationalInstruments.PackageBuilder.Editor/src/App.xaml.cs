/*
 * Starts the editor application. On startup it hooks the process-wide exception events, checks the
 * user settings, builds the Autofac container through EditorBootstrapper and opens one lifetime
 * scope. The logger, file services, plugin manager, argument parser, main window and solution view
 * model are all resolved from that scope. Internal logging must start before anything else is
 * shown, and if it fails the application shuts down. The command-line arguments decide whether a
 * new solution is loaded from a file after the main window appears. Each unhandled-exception
 * handler funnels into one routine that logs the crash, shows a message box on the UI thread and
 * shuts down. OnExit stops logging, then disposes the scope and the container.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.ModuleInjection;
using Microsoft.Win32;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using NationalInstruments.Core;
using SysTask = System.Threading.Tasks.Task;
using Duration = NationalInstruments.PackageBuilder.Engine.Duration;

namespace NationalInstruments.PackageBuilder.Editor
{
    #region Public Types

    /// <summary>
    /// App.xaml interaction logic.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Resolved from _lifetimeScope in OnStartupAsync; the crash-logging paths call it with
        /// null-conditional access because an exception can arrive before it is set.
        /// </summary>
        private ILogger _logger;
        private IPluginManager _pluginManager;
        private IContainer _container;
        /// <summary>
        /// The single scope for the whole run; every service App uses comes from it, and OnExit
        /// disposes it before _container.
        /// </summary>
        private ILifetimeScope _lifetimeScope;
        /// <summary>
        /// Stays null until MainWindow is resolved; ShowMessageBox checks it to choose between a
        /// box owned by the window and an ownerless one.
        /// </summary>
        private Window _mainWindow;

        /// <summary>
        /// The overriden OnStartup method.
        /// </summary>
        /// <param name="e">The startup event args.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // OnStartup does not wait for the returned task, but the work up to its first await
            // still runs before OnStartup returns.
            this.OnStartupAsync(e).IgnoreAwait(nameof(OnStartup));
        }

        private async SysTask OnStartupAsync(StartupEventArgs e)
        {
            // Subscribed before anything else, so failures while building the container or
            // starting logging still reach the crash handler.
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomainOnUnhandledException;
            // For the UI first chance exceptions are intercepted by the dispatcher
            // However when threads typically started by Task are used, we need to subscribe
            // to get unhanded exceptions
            TaskScheduler.UnobservedTaskException += this.TaskSchedulerOnUnobservedTaskException;
            // Settings are checked before the container and logger exist, so a failure is only
            // kept in the out values and logged below, once internal logging has started.
            var loadUserSettingsSuccess = UserApplicationSettingsManager.CheckLoad(out var userSettingsErrorFilePath, out var userSettingsErrorMessage);

            var bootstrapper = new EditorBootstrapper();
            _container = bootstrapper.Run();
            _lifetimeScope = _container.BeginLifetimeScope();

            _logger = _lifetimeScope.Resolve<ILogger>();
            var fileSystemAccessor = _lifetimeScope.Resolve<IFileSystemAccessor>();
            var directoryManager = _lifetimeScope.Resolve<IDirectoryManager>();
            var packageManagerWrapper = _lifetimeScope.Resolve<IPackageManagerWrapper<IPackage, IFeed>>();
            var internalLogPathProvider = _lifetimeScope.Resolve<IInternalLogPathProvider>();
            try
            {
                // On failure StartInternalLogging has already logged and shown a fatal-error box
                // before throwing HandledException, so this catch only closes the application.
                this.StartInternalLogging(fileSystemAccessor, directoryManager, packageManagerWrapper, internalLogPathProvider);
            }
            catch
            {
                Application.Current.Shutdown();
                return;
            }

            if (!loadUserSettingsSuccess)
            {
                this.LogUserSettingsErrorMessage(userSettingsErrorFilePath, userSettingsErrorMessage);
            }

            _pluginManager = _lifetimeScope.Resolve<IPluginManager>();

            var solutionProvider = _lifetimeScope.Resolve<ISolutionProvider>();

            // Setup command line parser arguments..
            var argumentParser = _lifetimeScope.Resolve<ArgumentParser>();
            // Parse fills SolutionPath and applies feature toggles; malformed arguments are only
            // logged, so startup continues with whatever was parsed before the error.
            argumentParser.Parse(e.Args);

            var nipkg = argumentParser.SolutionPath;
            // This one existence check is passed to NewSolution before the window is created, and
            // it decides below whether the file is loaded.
            bool solutionPathExists = fileSystemAccessor.FileExists(nipkg);
            solutionProvider.NewSolution(solutionPathExists);
            _mainWindow = _lifetimeScope.Resolve<MainWindow>();
            _mainWindow.Show();

            if (solutionPathExists)
            {
                // This is the first await, so everything above has run synchronously inside
                // OnStartup; only the solution load can finish after it returns.
                await _lifetimeScope.Resolve<ISolutionViewModel>().LoadSolutionAsync(nipkg, true);
            }
        }

        /// <summary>
        /// Starts the logger's internal logging. For either kind of failure it logs what it can,
        /// shows a fatal-error box and throws HandledException so that OnStartupAsync shuts down.
        /// For a DetailedException the text is built from its message code, message and optional
        /// log details. For example, code 42 gives "Message code: 42", a blank line, the message,
        /// another blank line and then "This application will now close."
        /// </summary>
        private void StartInternalLogging(IFileSystemAccessor fileSystemAccessor, IDirectoryManager directoryManager, IPackageManagerWrapper<IPackage, IFeed> packageManagerWrapper, IInternalLogPathProvider internalLogPathProvider)
        {
            try
            {
                _logger.StartInternalLogging(fileSystemAccessor, directoryManager, packageManagerWrapper, internalLogPathProvider);
            }
            catch (DetailedException exception)
            {
                _logger.LogDetailedException(exception, Operation.ApplicationLifecycle, Duration.Instantaneous);

                var message = $"Message code: {exception.MessageMetadata.MessageCode}" + "\n\n";
                message = message + exception.MessageMetadata.Message + "\n\n";

                if (exception.LogDetails != null)
                {
                    message = message + exception.LogDetails.ToString(true) + "\n\n";
                }

                message += "This application will now close.";
                this.ShowMessageBox(message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Warning);

                throw new HandledException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                // Generic exceptions carry no message metadata, so they go through
                // LogExceptionInternally, and only their Message is shown to the user.
                _logger.LogExceptionInternally("Error starting internal log", exception);
                this.ShowMessageBox($"An unexpected error occurred starting Package Builder: {exception.Message}.  This application will now close.", "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Warning);

                throw new HandledException(exception.Message, exception);
            }
        }

        /// <inheritdoc/>
        protected override void OnExit(ExitEventArgs e)
        {
            // Logging stops while the scope that resolved the logger is still alive; the scope is
            // then disposed before the container it was created from.
            _logger.StopInternalLogging();
            _lifetimeScope.Dispose();
            _container.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Handles exceptions left unhandled on the dispatcher.
        /// </summary>
        /// <param name="sender">The sender event parameter.</param>
        /// <param name="e">The dispatcher unhandled exception event args.</param>
        private void ApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the dispatcher from ending the process itself,
            // leaving the shutdown to LogAndNotifyUnhandledException.
            e.Handled = true;

            this.LogAndNotifyUnhandledException(e.Exception);
        }

        /// <summary>
        /// ExceptionObject need not be an Exception; the as-cast then passes null, which both
        /// LogApplicationCrash and NotifyUserUnhandledException accept.
        /// </summary>
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // This handler is not on the main UI thread so this has to be invoked on it.
            this.LogAndNotifyUnhandledException(e.ExceptionObject as Exception);
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Returns early when the exception was already observed elsewhere, so it is not
            // reported twice.
            if (e.Observed)
            {
                return;
            }

            // Observed before reporting, so the runtime's unobserved-exception policy does not
            // also act on it.
            e.SetObserved();

            // This handler is not on the main UI thread so this has to be invoked on it.
            this.LogAndNotifyUnhandledException(e.Exception);
        }

        // Log and then show a message to the user and shutdown the app.
        private void LogAndNotifyUnhandledException(Exception exception)
        {
            // Invoke is synchronous: the calling thread waits on the UI thread's work, and since
            // the message box is modal, it waits until the user closes it and shutdown is
            // requested.
            this.Dispatcher.Invoke(
                () =>
                    {
                        this.LogApplicationCrash(exception);
                        this.NotifyUserUnhandledException(exception);
                        Application.Current.Shutdown();
                    });
        }

        private void LogApplicationCrash(Exception exception)
        {
            // Null comes from a non-Exception ExceptionObject; a placeholder detail string is
            // logged so the crash is still recorded.
            if (exception == null)
            {
                var logDetails = LogDetails.CreateString("The exception information was unavailable.");
                _logger?.Info(
                    "The application crashed with an unhandled exception.",
                    Operation.ApplicationLifecycle,
                    Duration.Instantaneous,
                    messageCode: 0,
                    messageDescription: null,
                    logDetails: logDetails);
                return;
            }

            // For an AggregateException, such as a task failure, only its first inner exception is
            // logged at Info level, while the full exception still goes to the internal log below.
            var actualException = exception is AggregateException ? exception.InnerException : exception;
            _logger?.Info("The application crashed with an unhandled exception.", Operation.ApplicationLifecycle, Duration.Instantaneous, actualException);
            _logger?.LogExceptionInternally("The application crashed with an unhandled exception.", exception, typeof(App));
        }

        private void NotifyUserUnhandledException(Exception exception)
        {
            // Uses the same unwrapping as LogApplicationCrash, so the user sees the first inner
            // exception's message rather than the aggregate's.
            var actualException = exception is AggregateException ? exception.InnerException : exception;
            var userMessage = new StringBuilder("Package Builder encountered an unexpected error. The application will now close.");

            // Append the actual exception and stacktrace if possible
            if (!string.IsNullOrWhiteSpace(actualException?.Message))
            {
                // Two line breaks separate the fixed sentence from the error text; with a null or
                // blank message the box shows only the fixed sentence.
                userMessage.AppendLine();
                userMessage.AppendLine();
                userMessage.Append($"Error message: {actualException.Message}");
            }

            this.ShowMessageBox(userMessage.ToString(), "Unexpected Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// With a main window, the box is owned by it and shown through its dispatcher, so it stays
        /// in front of the window; before the window exists, an ownerless box is shown on the
        /// calling thread.
        /// </summary>
        private void ShowMessageBox(string message, string title, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Error, MessageBoxResult defaultResult = MessageBoxResult.OK)
        {
            if (_mainWindow != null)
            {
                _mainWindow.Dispatcher.Invoke(() => MessageBox.Show(_mainWindow, message, title, button, icon, defaultResult));
            }
            else
            {
                MessageBox.Show(message, title, button, icon, defaultResult);
            }
        }

        /// <summary>
        /// Runs only after internal logging has started in OnStartupAsync, which is why _logger is
        /// used here without a null check.
        /// </summary>
        private void LogUserSettingsErrorMessage(string userSettingsErrorFilePath, string userSettingsErrorMessage)
        {
            var logDetails = LogDetails.CreateList(
                new[]
                    {
                        $"Settings file path: {userSettingsErrorFilePath}",
                        $"Error details: {userSettingsErrorMessage}"
                    });

            // Not a warning or error because this was a user error/file modification
            this._logger.Info(
                "Package Builder is unable to load your user settings file. This may be due to a prior crash or improper exit of the application. The user settings file was deleted and the settings were reset to their defaults.",
                Operation.ApplicationLifecycle,
                Duration.Instantaneous,
                logDetails: logDetails);
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        public static Version Version
        {
            get
            {
                // Read from the assembly's version metadata on every access.
                var version = typeof(App).Assembly.GetName().Version;
                return version;
            }
        }
        #endregion // Public Types
    }
}
