/*
 * Turns a log entry's details model into column definitions and root rows. Columns must be set
 * before Roots, because the factory passes this instance to each row, and each row reads Columns
 * to name its fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class LogDetailsViewModel : BindableBase, ILogDetailsViewModel
	{
		public IReadOnlyCollection<ILogDetailDataViewModel> Roots { get; }
		public IReadOnlyCollection<string> ColumnHeaders { get; }
		public IReadOnlyCollection<AdditionalDetailsColumn> Columns { get; }

		/// <summary>
		/// False when every column header is empty, for example when all source headers were blank.
		/// </summary>
		public bool ShowColumnHeaders => Columns.Any(x => !string.IsNullOrEmpty(x.Header));

		public LogDetailsViewModel(ILogDetails model, Func<ILogDetailData, ILogDetailsViewModel, ILogDetailDataViewModel> logDetailDataViewModelFactory)
		{
			Columns = GetColumns(model).ToArray();
			ColumnHeaders = Columns.Select(x => x.Header).ToArray();
			Roots = model.Roots.Select(x => logDetailDataViewModelFactory(x, this)).ToArray();
		}

		private static IEnumerable<AdditionalDetailsColumn> GetColumns(ILogDetails model)
		{
			// A null or empty header becomes "_" plus a new GUID, so each blank column gets a
			// distinct field name, and the underscore prefix makes AdditionalDetailsColumn blank
			// its header.
			return model.ColumnHeaders
				.Select(header => string.IsNullOrEmpty(header) ? "_" + Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture) : header)
				.Select(fieldName => new AdditionalDetailsColumn(fieldName));
		}
	}
}
