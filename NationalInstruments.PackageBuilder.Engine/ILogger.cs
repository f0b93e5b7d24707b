using System;
using System.Collections.ObjectModel;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Writes the user log (LogEntries) and the internal log file.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// The user log, newest last.
        /// </summary>
        ReadOnlyObservableCollection<ILogEntry> LogEntries { get; }

        /// <summary>
        /// The warnings and errors of the user log that outlast the moment (not Instantaneous).
        /// </summary>
        ReadOnlyObservableCollection<ILogEntry> Errors { get; }

        string InternalLogFolderPath { get; }

        void Info(string message, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, int messageCode = 0, string messageDescription = null, LogDetails logDetails = null);

        void Info(string message, Operation operation, LogDetails details);

        void Warn(string message, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, int messageCode = 0, string messageDescription = null, LogDetails logDetails = null);

        void Error(string message, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, int messageCode = 0, string messageDescription = null, LogDetails logDetails = null);

        /// <summary>
        /// Writes to the internal log only.
        /// </summary>
        void Internal(string message);

        /// <summary>
        /// Logs a known message; arguments fill the format items of its text.
        /// </summary>
        void LogMessage(MessageMetadata messageMetadata, Operation operation = Operation.None, Duration duration = Duration.Transient, Exception exception = null, string[] arguments = null, LogDetails logDetails = null);

        void LogMessage(MessageMetadata messageMetadata, LogDetails details, string[] arguments);

        void LogDetailedException(DetailedException exception, Operation operation, Duration duration);

        /// <summary>
        /// Logs the message for the user and the exception to the internal log.
        /// </summary>
        void LogUserMessageForException(MessageMetadata messageMetadata, Operation operation, Duration duration, Exception exception);

        void LogExceptionInternally(string message, Exception exception, Type source = null);

        void StartInternalLogging(IFileSystemAccessor fileSystemAccessor, IDirectoryManager directoryManager, IPackageManagerWrapper<IPackage, IFeed> packageManagerWrapper, IInternalLogPathProvider internalLogPathProvider);

        void StopInternalLogging();

        void ClearLogEntries();
    }
}
