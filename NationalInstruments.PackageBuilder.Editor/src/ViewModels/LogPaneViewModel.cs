/*
 * Presents the logger's entries in an output pane as a refreshable collection view of entry view
 * models, and exposes the pane's display options. The constructor mirrors logger.LogEntries
 * through the supplied factory into a collection, and a CollectionViewSource is built over that
 * collection. When the save-layout toggle is on, the three display flags start from user settings
 * and write each change back to them. Otherwise they start as false, false and true. Clearing goes
 * through the logger, so the mirrored collection, not this class, is what empties the view.
 */
using DevExpress.Mvvm.DataAnnotations;
using static NationalInstruments.PackageBuilder.Editor.Views.Pane;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.Restricted.FeatureToggles;
using System;
using System.ComponentModel;
using System.Windows.Data;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class LogPaneViewModel : PaneViewModelBase, ILogPaneViewModel
    {
        private readonly ILogger _logger;
        private readonly CollectionViewSource _logEntriesCollection;
        public ICollectionView LogEntries => _logEntriesCollection.View;

        /// <summary>
        /// After each change of this flag, and of ShowAdditionalDetails, the DevExpress POCO proxy
        /// calls RefreshLogEntriesFilter. WrapText has no such hook, so changing it does not
        /// refresh the view.
        /// </summary>
        [BindableProperty(OnPropertyChangedMethodName = nameof(RefreshLogEntriesFilter))]
        public virtual bool ShowTimeStamps { get; set; } = PackageBuilderFeatureToggles.IsSaveLayoutEnabled ? global::NationalInstruments.PackageBuilder.Editor.Properties.Settings.Default.LogPaneShowTimeStamps : false;

        [BindableProperty(OnPropertyChangedMethodName = nameof(RefreshLogEntriesFilter))]
        public virtual bool ShowAdditionalDetails { get; set; } = PackageBuilderFeatureToggles.IsSaveLayoutEnabled ? global::NationalInstruments.PackageBuilder.Editor.Properties.Settings.Default.LogPaneShowAdditionalDetails : false;

        public virtual bool WrapText { get; set; } = PackageBuilderFeatureToggles.IsSaveLayoutEnabled ? global::NationalInstruments.PackageBuilder.Editor.Properties.Settings.Default.LogPaneWrapText : true;

        public LogPaneViewModel(IPaneCommandDispatcher paneCommandDispatcher, ILogger logger, Func<ILogEntry, ILogEntryViewModel> logEntryViewModelFactory, IDispatcherService dispatcherService)
            : base("Output", LogPane, paneCommandDispatcher)
        {
            _logger = logger;
            var mirroredEntries = new ObservableMirrorCollection<ILogEntryViewModel, ILogEntry>(logger.LogEntries, logEntryViewModelFactory, dispatcherService);
            _logEntriesCollection = new CollectionViewSource { Source = mirroredEntries };

            if (PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                // These are weak handlers keyed by property name that copy each new value into
                // Settings.Default. Nothing here calls Save.
                PropertyChangedEventManager.AddHandler(this, (s, e) => global::NationalInstruments.PackageBuilder.Editor.Properties.Settings.Default.LogPaneShowTimeStamps = ShowTimeStamps,
                    nameof(ShowTimeStamps));
                PropertyChangedEventManager.AddHandler(this, (s, e) => global::NationalInstruments.PackageBuilder.Editor.Properties.Settings.Default.LogPaneShowAdditionalDetails = ShowAdditionalDetails,
                    nameof(ShowAdditionalDetails));
                PropertyChangedEventManager.AddHandler(this, (s, e) => global::NationalInstruments.PackageBuilder.Editor.Properties.Settings.Default.LogPaneWrapText = WrapText,
                    nameof(WrapText));
            }
        }

        public void ClearLog()
        {
            _logger.ClearLogEntries();
        }

        public bool CanClearLog()
        {
            // Reads the view rather than the logger, so the answer follows whatever the mirrored
            // collection currently holds.
            return !_logEntriesCollection.View.IsEmpty;
        }

        protected void RefreshLogEntriesFilter()
        {
            // Refresh rebuilds the view from its source, so the shown entries are regenerated
            // after a display flag changes.
            LogEntries.Refresh();
        }
    }
}
