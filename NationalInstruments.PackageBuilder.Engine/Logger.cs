/*
 * Keeps the user log in two observable collections and mirrors every entry to an optional internal
 * log file. All public logging calls end in Log or WriteInternal. Log builds a LogEntry and adds
 * it to LogEntries, and also to Errors for warnings and errors that are not instantaneous, then
 * writes the entry to the file. The file exists only between StartInternalLogging and
 * StopInternalLogging. Outside that window the writer is null and file lines are dropped, while
 * user entries are still kept. One lock guards both collections and the writer.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The user log (every entry in LogEntries; warnings and errors that outlast the moment also in
    /// Errors) and the internal log file, which takes every entry, internal messages and
    /// exceptions while internal logging runs.
    /// </summary>
    public class Logger : ILogger
    {
        /// <summary>
        /// Because collections are changed inside this lock, CollectionChanged handlers run on the
        /// logging thread while the lock is held.
        /// </summary>
        private readonly object _lock = new object();
        private readonly ObservableCollection<ILogEntry> _logEntries = new ObservableCollection<ILogEntry>();
        private readonly ObservableCollection<ILogEntry> _errors = new ObservableCollection<ILogEntry>();
        private StreamWriter _internalLog;

        public Logger()
        {
            // Read-only wrappers let callers observe changes but not add or remove entries.
            LogEntries = new ReadOnlyObservableCollection<ILogEntry>(_logEntries);
            Errors = new ReadOnlyObservableCollection<ILogEntry>(_errors);
        }

        public ReadOnlyObservableCollection<ILogEntry> LogEntries { get; }

        public ReadOnlyObservableCollection<ILogEntry> Errors { get; }

        /// <summary>
        /// Set when internal logging starts and not cleared by StopInternalLogging.
        /// </summary>
        public string InternalLogFolderPath { get; private set; }

        public void Info(string message, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, int messageCode = 0, string messageDescription = null, LogDetails logDetails = null)
        {
            Log(LogLevel.Info, message, operation, duration, exception, messageCode, messageDescription, logDetails);
        }

        public void Info(string message, Operation operation, LogDetails details)
        {
            Log(LogLevel.Info, message, operation, Duration.Transient, null, 0, null, details);
        }

        public void Warn(string message, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, int messageCode = 0, string messageDescription = null, LogDetails logDetails = null)
        {
            Log(LogLevel.Warning, message, operation, duration, exception, messageCode, messageDescription, logDetails);
        }

        public void Error(string message, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, int messageCode = 0, string messageDescription = null, LogDetails logDetails = null)
        {
            Log(LogLevel.Error, message, operation, duration, exception, messageCode, messageDescription, logDetails);
        }

        public void Internal(string message)
        {
            // Internal text never reaches LogEntries or Errors; it goes to the file only, prefixed
            // "Internal: ".
            WriteInternal(LogLevel.Internal + ": " + message);
        }

        public void LogMessage(MessageMetadata messageMetadata, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, string[] arguments = null, LogDetails logDetails = null)
        {
            // With arguments, FormatUserText fills the message's format items; without them, the
            // text is used as it stands, so "{0}" stays literal.
            var text = arguments == null ? messageMetadata.Message : messageMetadata.Message.FormatUserText(arguments.Cast<object>().ToArray());
            // Every message logged from metadata is an Error carrying the metadata's code;
            // SolutionFileNotFound, for example, logs code 1008.
            Log(LogLevel.Error, text, operation, duration, exception, messageMetadata.MessageCode, null, logDetails);
        }

        public void LogMessage(MessageMetadata messageMetadata, LogDetails details, string[] arguments)
        {
            LogMessage(messageMetadata, Operation.None, Duration.Transient, null, arguments, details);
        }

        public void LogDetailedException(DetailedException exception, Operation operation, Duration duration)
        {
            LogMessage(exception.MessageMetadata, operation, duration, exception, null, exception.LogDetails);
        }

        public void LogUserMessageForException(MessageMetadata messageMetadata, Operation operation, Duration duration, Exception exception)
        {
            // The user entry gets no exception, so it has no source and no stack; the exception is
            // written afterwards as a separate internal line.
            Log(LogLevel.Error, messageMetadata.Message, operation, duration, null, messageMetadata.MessageCode, null, null);
            LogExceptionInternally(messageMetadata.Message, exception);
        }

        public void LogExceptionInternally(string message, Exception exception, Type source = null)
        {
            // The optional type's full name prefixes the message, and the exception's ToString
            // output follows on the next line.
            Internal((source == null ? string.Empty : source.FullName + ": ") + message + Environment.NewLine + exception);
        }

        /// <summary>
        /// Opens a new internal log file in the folder the path provider gives (created if needed),
        /// headed by the engine's version and the packages the package manager reports installed (a
        /// failure to list them is logged there). A folder that can't be made fails with
        /// CannotCreateDirectory (a DetailedException).
        /// </summary>
        public void StartInternalLogging(IFileSystemAccessor fileSystemAccessor, IDirectoryManager directoryManager, IPackageManagerWrapper<IPackage, IFeed> packageManagerWrapper, IInternalLogPathProvider internalLogPathProvider)
        {
            // Closing any open file first means a second start moves to a new file instead of
            // leaving the old writer open.
            StopInternalLogging();
            var folder = directoryManager.GetOrCreateDirectoryPath(internalLogPathProvider.InternalLogFolderPath, null);
            // The name holds the local time to the second and the process id, so two processes
            // starting in the same second get different files.
            var filePath = fileSystemAccessor.PathCombine(folder, string.Format(CultureInfo.InvariantCulture, "PackageBuilder_{0:yyyyMMdd_HHmmss}_{1}.log", DateTime.Now, Process.GetCurrentProcess().Id));
            lock (_lock)
            {
                InternalLogFolderPath = folder;
                // Append mode adds to a file of the same name instead of truncating it; AutoFlush
                // writes each line through at once.
                _internalLog = new StreamWriter(filePath, true) { AutoFlush = true };
            }
            Internal("Internal logging started. Engine version " + typeof(Logger).Assembly.GetName().Version + ".");
            try
            {
                // The async call runs on the thread pool and this method blocks for the result, so
                // the wait does not depend on the caller's context; GetResult rethrows the task's
                // own exception.
                var installedPackages = Task.Run(packageManagerWrapper.GetInstalledPackagesAsync).GetAwaiter().GetResult().ToList();
                Internal(installedPackages.Count + " installed packages"
                    + string.Concat(installedPackages.Select(package => Environment.NewLine + "    " + package.PackageName + " " + package.Version + " " + package.Architecture)));
            }
            catch (Exception exception)
            {
                // A failure here is logged to the file only, and internal logging stays started.
                LogExceptionInternally("The installed packages could not be listed.", exception, typeof(Logger));
            }
        }

        public void StopInternalLogging()
        {
            lock (_lock)
            {
                if (_internalLog == null)
                {
                    return;
                }
                // The closing line is written before the writer is disposed.
                _internalLog.WriteLine(Format(LogLevel.Internal + ": Internal logging stopped."));
                _internalLog.Dispose();
                // With the writer null, later WriteInternal calls do nothing and a second stop
                // returns early.
                _internalLog = null;
            }
        }

        public void ClearLogEntries()
        {
            lock (_lock)
            {
                // Only the in-memory entries are cleared; lines already in the internal file
                // remain.
                _logEntries.Clear();
                _errors.Clear();
            }
        }

        private void Log(LogLevel level, string message, Operation operation, Duration duration, Exception exception, int messageCode, string messageDescription, LogDetails logDetails)
        {
            // The exception's Source becomes the entry's source; with no exception it is null, and
            // ToString leaves the source line out.
            var entry = new LogEntry(level, message, operation, duration, messageCode, exception?.Source, logDetails);
            lock (_lock)
            {
                _logEntries.Add(entry);
                // Info never enters Errors. Warn with Transient is added, while Error with
                // Instantaneous goes to LogEntries only.
                if (level != LogLevel.Info && duration != Duration.Instantaneous)
                {
                    _errors.Add(entry);
                }
            }
            // The file line always carries the additional info but no bracketed stamp, since
            // Format adds its own; description and exception follow on their own lines.
            WriteInternal(entry.ToString(true, false)
                + (messageDescription == null ? string.Empty : Environment.NewLine + "    " + messageDescription)
                + (exception == null ? string.Empty : Environment.NewLine + exception));
        }

        private void WriteInternal(string text)
        {
            lock (_lock)
            {
                // With internal logging stopped, the text is dropped.
                _internalLog?.WriteLine(Format(text));
            }
        }

        private static string Format(string text)
        {
            // Every file line starts with a local invariant-culture stamp at millisecond
            // precision.
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, text);
        }
    }
}
