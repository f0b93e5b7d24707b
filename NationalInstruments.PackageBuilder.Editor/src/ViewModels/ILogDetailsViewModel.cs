using System.Dynamic;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// A recursive view model representing the additional detals of a log entry.
    /// </summary>
    public interface ILogDetailDataViewModel : IDynamicMetaObjectProvider
    {
        /// <summary>
        /// If true, then only the rightmost folder and filename should be displayed in the error panel. Full path should display in a tooltip.
        /// </summary>
        bool OnlyShowPathFileNameByDefault { get; }

        /// <summary>
        /// If true, then this item is collapsed by default when displayed in the "Additional Details" column.
        /// </summary>
        bool IsCollapsedInErrorPaneByDefault { get; }

        /// <summary>
        /// Collection of additional details items.
        /// </summary>
        IReadOnlyCollection<ILogDetailDataViewModel> Children { get; }
    }
    /// <summary>
    /// View model representing additional details for a log entry.
    /// </summary>
    public interface ILogDetailsViewModel
    {
        /// <summary>
        /// Collection of additional items to display in the error window.
        /// </summary>
        IReadOnlyCollection<ILogDetailDataViewModel> Roots { get; }

        /// <summary>
        /// Collection of Columns to display in the error window.
        /// Each object contains the info needed to provide column info
        /// for the error window.
        /// </summary>
        IReadOnlyCollection<AdditionalDetailsColumn> Columns { get; }

        /// <summary>
        /// Determines if the Column headers are visible when they are only
        /// one type of details being displayed. If this is set to false
        /// there is no effect on the display of column headers when more
        /// than one type of item is being displayed.
        /// </summary>
        bool ShowColumnHeaders { get; }
    }
}
