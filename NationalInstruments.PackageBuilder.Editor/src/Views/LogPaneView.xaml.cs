/*
 * Mirrors a view model's log entries into a text box as formatted lines. On a new DataContext it
 * subscribes to the entry collection and writes the existing entries. Later additions are
 * appended, while removals and resets rebuild the whole text from the collection.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for LogPaneView.xaml
    /// </summary>
    public partial class LogPaneView : UserControl
    {
        private ILogPaneViewModel _logPaneViewModel;

        public LogPaneView()
        {
            InitializeComponent();
        }

        private void LogPaneView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ILogPaneViewModel logPaneViewModel && logPaneViewModel != _logPaneViewModel)
            {
                _logPaneViewModel = logPaneViewModel;
                // The weak event manager keeps the subscription from holding this view alive.
                CollectionChangedEventManager.AddHandler(_logPaneViewModel.LogEntries, LogEntries_OnCollectionChanged);
                AddTextToLog(_logPaneViewModel.LogEntries?.Cast<ILogEntryViewModel>());
            }
        }

        private void LogEntries_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When the sender is not a collection view this is null, so a remove or reset just
            // empties the text box.
            var oldLogEntries = (sender as ICollectionView)?.Cast<ILogEntryViewModel>();
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newLogEntries = e.NewItems.Cast<ILogEntryViewModel>();
                    AddTextToLog(newLogEntries);
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    LogTextBox.Clear();
                    AddTextToLog(oldLogEntries);
                    break;
                // Replace and Move changes leave the text as it is.
                default:
                    break;
            }
        }

        private void AddTextToLog(IEnumerable<ILogEntryViewModel> newLogEntries)
        {
            StringBuilder logLine = new StringBuilder();
            if (newLogEntries != null)
            {
                foreach (ILogEntryViewModel logEntry in newLogEntries)
                {
                    // The flags are read at append time, so existing lines keep their format until
                    // a remove or reset rewrites them.
                    logLine.AppendLine(logEntry.ToString(_logPaneViewModel.ShowAdditionalDetails, _logPaneViewModel.ShowTimeStamps));
                }

                // Two new entries, for example, add two lines in a single append.
                LogTextBox.AppendText(logLine.ToString());
            }
        }
    }
}
