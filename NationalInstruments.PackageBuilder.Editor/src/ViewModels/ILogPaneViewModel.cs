using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for LogPaneView.
    /// </summary>
    public interface ILogPaneViewModel: IPaneViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Collection of log messages.
        /// </summary>
        ICollectionView LogEntries { get; }

        /// <summary>
        /// Flag for whether the log pane should be displaying timestamps.
        /// </summary>
        bool ShowTimeStamps { get; set; }

        /// <summary>
        /// Flag for whether the log pane should be displaying additional values in the body of the error message.
        /// </summary>
        bool ShowAdditionalDetails { get; set; }

        /// <summary>
        /// Flag for whether log messages should be displayed on a single line or multiline.
        /// </summary>
        bool WrapText { get; set; }
    }
}
