using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Additional details of a log entry: a string, a list or a table of rows.
    /// </summary>
    public interface ILogDetails
    {
        /// <summary>
        /// The column headers; a null header is an unnamed column.
        /// </summary>
        IReadOnlyList<string> ColumnHeaders { get; }

        IReadOnlyList<ILogDetailData> Roots { get; }
    }
}
