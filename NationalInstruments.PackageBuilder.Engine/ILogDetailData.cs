using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// One row of log details: a value per column and child rows.
    /// </summary>
    public interface ILogDetailData
    {
        IReadOnlyList<string> Values { get; }

        IReadOnlyList<ILogDetailData> Children { get; }

        bool IsCollapsedInErrorPaneByDefault { get; }

        bool OnlyShowPathFileNameByDefault { get; }
    }
}
