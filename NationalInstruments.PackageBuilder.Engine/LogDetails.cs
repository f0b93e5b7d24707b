using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Additional details of a log message: a single string, a list or a table. Built through the
    /// Create methods.
    /// </summary>
    public class LogDetails : ILogDetails
    {
        private LogDetails(IReadOnlyList<string> columnHeaders, IReadOnlyList<ILogDetailData> roots)
        {
            ColumnHeaders = columnHeaders;
            Roots = roots;
        }

        public IReadOnlyList<string> ColumnHeaders { get; }

        public IReadOnlyList<ILogDetailData> Roots { get; }

        public static LogDetails CreateString(string value)
        {
            return CreateString(null, value);
        }

        /// <summary>
        /// One value under one (possibly null) header.
        /// </summary>
        public static LogDetails CreateString(string header, string value)
        {
            return CreateTable(new[] { header }, new[] { new[] { value } }, false);
        }

        /// <summary>
        /// One row per item in a single unnamed column. Items are usually paths, so by default only
        /// their file names are shown.
        /// </summary>
        public static LogDetails CreateList(IEnumerable<string> items, bool onlyShowPathFileNameByDefault = true)
        {
            return CreateTable(new string[] { null }, items.Select(item => new[] { item }), onlyShowPathFileNameByDefault);
        }

        /// <summary>
        /// One row per entry of rows, its values matched to headers by position.
        /// </summary>
        public static LogDetails CreateTable(IEnumerable<string> headers, IEnumerable<IEnumerable<string>> rows, bool onlyShowPathFileNameByDefault)
        {
            return new LogDetails(
                headers.ToArray(),
                rows.Select(row => (ILogDetailData)new LogDetailData(row.ToArray(), onlyShowPathFileNameByDefault)).ToArray());
        }

        /// <summary>
        /// The details as text, one line per row with its values separated by tabs; the headers
        /// come first when includeHeaders is set and any header is named.
        /// </summary>
        public string ToString(bool includeHeaders)
        {
            var text = new StringBuilder();
            if (includeHeaders && ColumnHeaders.Any(header => header != null))
            {
                text.AppendLine(string.Join("\t", ColumnHeaders.Select(header => header ?? string.Empty)));
            }
            foreach (var row in Roots)
            {
                text.AppendLine(string.Join("\t", row.Values));
            }
            return text.ToString().TrimEnd(Environment.NewLine.ToCharArray());
        }

        private sealed class LogDetailData : ILogDetailData
        {
            public LogDetailData(IReadOnlyList<string> values, bool onlyShowPathFileNameByDefault)
            {
                Values = values;
                OnlyShowPathFileNameByDefault = onlyShowPathFileNameByDefault;
            }

            public IReadOnlyList<string> Values { get; }

            public IReadOnlyList<ILogDetailData> Children { get; } = new ILogDetailData[0];

            public bool IsCollapsedInErrorPaneByDefault => false;

            public bool OnlyShowPathFileNameByDefault { get; }
        }
    }
}
