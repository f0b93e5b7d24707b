/*
 * Wraps one log entry for display, forwarding its fields and building a details view model only
 * when the entry has details.
 */
using System;
using System.Globalization;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class LogEntryViewModel : ILogEntryViewModel
	{
		private readonly ILogEntry _logEntry;

		public string Text => _logEntry.Text;
		public ILogDetailsViewModel AdditionalDetails { get; }
		public Operation Operation => _logEntry.Operation;
		public string Source => _logEntry.Source;
		public Duration Duration => _logEntry.Duration;
		public LogLevel Level => _logEntry.Level;
		public DateTime TimeStamp => _logEntry.TimeStamp;
		/// <summary>
		/// The numeric code is formatted with the invariant culture, so it reads the same under
		/// every locale.
		/// </summary>
		public string Code => _logEntry.ErrorCode.ToString(CultureInfo.InvariantCulture);

		public LogEntryViewModel(ILogEntry logEntry, Func<ILogDetails, ILogDetailsViewModel> logDetailsViewModelFactory)
		{
			_logEntry = logEntry;
			// AdditionalDetails stays null for entries without details, so anything that reads it
			// must handle null.
			AdditionalDetails = logEntry.Details == null ? null : logDetailsViewModelFactory(logEntry.Details);
		}

		public string ToString(bool showAdditionalDetails, bool showTimestamp)
		{
			return _logEntry.ToString(
				includeAdditionalInfo: showAdditionalDetails,
				includeTimestamp: showTimestamp);
		}
	}
}
