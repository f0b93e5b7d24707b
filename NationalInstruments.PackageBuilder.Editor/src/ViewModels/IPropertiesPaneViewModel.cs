using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Properties pane state for the current selection. Several objects can be selected at once.
    /// </summary>
    public interface IPropertiesPaneViewModel : IPaneWithCommandLocking
    {
        ReadOnlyObservableCollection<ISelectableObject> SelectedObjects { get; }

        string SelectedObjectsName { get; }

        /// <summary>
        /// Name and type summaries of the selection, shown as the pane header.
        /// </summary>
        string SelectedObjectsType { get; }

        /// <summary>
        /// Gets a collection of <see cref="PropertyDefinition"/> for the currently selected items.
        /// </summary>
        ReplaceableObservableCollection<PropertyDefinition> SelectedObjectsProperties { get; }

        /// <summary>
        /// Raised when shown data is updated, passing the name of the changed property.
        /// </summary>
        event EventHandler<PropertyChangedEventArgs> DataUpdated;
    }
}
