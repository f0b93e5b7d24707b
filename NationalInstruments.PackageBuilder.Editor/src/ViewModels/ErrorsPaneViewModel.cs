/*
 * Backs the errors and warnings pane by mirroring the logger's error entries as view models and
 * bringing the pane forward when entries are added. LogEntries is built from logger.Errors through
 * the supplied factory and dispatcher service. A weak collection-changed handler sends
 * ShowPaneMessage on each Add. Error codes open the help viewer under the "messages" topic.
 */
using System;
using System.Collections.Specialized;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using static NationalInstruments.PackageBuilder.Editor.Views.Pane;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
	public class ErrorsPaneViewModel : PaneViewModelBase, IErrorsPaneViewModel
	{
		private readonly IHelpViewerService _helpViewerService;
		private readonly IMessenger _messenger;

		public ObservableMirrorCollection<ILogEntryViewModel, ILogEntry> LogEntries { get; }

		public ErrorsPaneViewModel(IPaneCommandDispatcher paneCommandDispatcher, 
			ILogger logger,
			IHelpViewerService helpViewerService,
			IMessenger messenger,
			IDispatcherService dispatcherService,
			Func<ILogEntry, ILogEntryViewModel> logEntryViewModelFactory)
			: base("Errors and Warnings", ErrorsPane, paneCommandDispatcher)
		{
			_helpViewerService = helpViewerService;
			_messenger = messenger;
			// IDataUpdateService is passed as a lambda, so it is looked up only when the
			// collection calls it, not at construction.
			LogEntries = new ObservableMirrorCollection<ILogEntryViewModel, ILogEntry>(
				logger.Errors,
				logEntryViewModelFactory,
				dispatcherService,
				() => GetService<IDataUpdateService>());
			CollectionChangedEventManager.AddHandler(LogEntries, OnLogEntriesCollectionChanged);
		}

		private void OnLogEntriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions show the pane; removals, moves and resets leave it as it is.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				_messenger.Send(new ShowPaneMessage(ErrorsPane));
			}
		}

		public void ShowErrorCodeHelp(string errorCode)
		{
			_helpViewerService.LaunchHelp("messages", errorCode);
		}

		/// <summary>
		/// Null, empty or whitespace codes return false, so help is offered only for a real code.
		/// </summary>
		public bool CanShowErrorCodeHelp(string errorCode)
		{
			return !String.IsNullOrWhiteSpace(errorCode);
		}
	}
}
