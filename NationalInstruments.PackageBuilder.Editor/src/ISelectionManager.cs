using NationalInstruments.PackageBuilder.Editor.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Exposes what the property editors show for the selection of one pane at a time. ChangePane
    /// swaps which IPaneSelection is followed. SingleSelectedObject is null when that selection is
    /// empty or holds more than one item, so callers must check it before use.
    /// </summary>
    public interface ISelectionManager : INotifyPropertyChanged
    {
        /// <summary>
        /// List of selected objects.
        /// </summary>
        ReadOnlyObservableCollection<ISelectableObject> SelectedObjects { get; }

        /// <summary>
        /// The object to execute property-changed methods on.
        /// If the pane selection is empty or has more than one selection this will be null.
        /// </summary>
        ISelectableObject SingleSelectedObject { get; }

        /// <summary>
        /// The name of the selected objects in all property editors.
        /// </summary>
        string SelectedObjectsName { get; }

        /// <summary>
        /// The type of the selected objects.
        /// </summary>
        string SelectedObjectsType { get; }

        /// <summary>
        /// List of selected objects properties.
        /// </summary>
        ReplaceableObservableCollection<PropertyDefinition> SelectedObjectsProperties { get; }

        /// <summary>
        /// Change the selection manager to use the new pane selection
        /// </summary>
        /// <param name="newPaneSelection">The new IPaneSelection</param>
        void ChangePane(IPaneSelection newPaneSelection);
    }
}
