using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Custom display messaging for distribution management
    /// </summary>
    public abstract class CustomTreeDragDropHintMultiValueConverter : CustomTreeDragDropHintConverter, IMultiValueConverter
    {
        /// <summary>
        /// Indicates the record where the dragged items are targeted to be dropped.
        /// </summary>
        protected ISelectableObject TargetRecord { get; set; }

        /// <summary>
        /// Indicates the records that are selected.
        /// </summary>
        protected IEnumerable<ISelectableObject> SelectedRecords { get; set; }

        /// <inheritdoc />
        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the drop target and values[1] the selection. Fewer than two values
            // throws, and a selection that is not an enumerable becomes null.
            TargetRecord = values[0] as ISelectableObject;
            SelectedRecords = (values[1] as IEnumerable<object>)?.Cast<ISelectableObject>();

            // This only caches the target and selection for derived converters, which produce the
            // displayed text themselves after calling this base.
            return null;
        }

        /// <inheritdoc />
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
