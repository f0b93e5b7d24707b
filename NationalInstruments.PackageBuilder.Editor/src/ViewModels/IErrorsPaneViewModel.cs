using NationalInstruments.PackageBuilder.Engine;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of the errors pane in the editor.
    /// </summary>
    public interface IErrorsPaneViewModel : IPaneViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Collection of log entries.
        /// </summary>
        ObservableMirrorCollection<ILogEntryViewModel, ILogEntry> LogEntries { get; }

        /// <summary>
        /// Shows help documentation about an error code in the browser.
        /// </summary>
        /// <param name="errorCode">The error code to show help for.</param>
        void ShowErrorCodeHelp(string errorCode);

        /// <summary>
        /// Determines whether errorCode has documentation.
        /// </summary>
        /// <param name="errorCode">The errorCode to check for documentation.</param>
        /// <returns>True if errorCode exists in the help documentation.</returns>
        bool CanShowErrorCodeHelp(string errorCode);
    }
}
