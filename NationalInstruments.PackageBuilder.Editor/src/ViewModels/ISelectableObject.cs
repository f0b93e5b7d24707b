namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// An object that can be selected, has a name and displays in the properties grid.
    /// </summary>
    public interface ISelectableObject : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// Display name used in the tree and as the properties pane header.
        /// </summary>
        string Name { get; }

        ObjectDescription ObjectDescription { get; }

        /// <summary>
        /// Rows this object contributes to the properties grid. INotifyDataErrorInfo lets the grid
        /// show validation errors per row.
        /// </summary>
        IList<PropertyDefinition> PropertiesPaneProperties { get; }
    }
}
