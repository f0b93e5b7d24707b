/*
 * Holds a log-detail field name and its column header; a name that PathStartsWith matches against
 * "_" gets an empty header, so the column shows no title.
 */
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class AdditionalDetailsColumn
	{
		public string FieldName { get; }
		public string Header { get; }

		public AdditionalDetailsColumn(string fieldName)
		{
			FieldName = fieldName;
			Header = fieldName.PathStartsWith("_") ? string.Empty : fieldName;
		}
	}
}
