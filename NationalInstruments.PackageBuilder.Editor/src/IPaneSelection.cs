using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.Annotations;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Selection state for one pane. Exposes the selected items as an observable collection,
    /// separate from the current item, and raises property changes so bindings follow updates.
    /// IsEmpty, IsSingleItem and the type checks all read the same SelectedItems set, so they stay
    /// consistent only if changes go through UpdateSelection or ClearSelection. UpdateSelection
    /// takes a non-null sequence; passing null breaks the NotNull contract.
    /// </summary>
    public interface IPaneSelection : INotifyPropertyChanged
    {
        /// <summary>
        /// The set of selected items.
        /// </summary>
        ObservableCollectionCore<ISelectableObject> SelectedItems { get; }

        /// <summary>
        /// The current item. This may or may not be selected.
        /// </summary>
        ISelectableObject CurrentItem { get; set; }

        /// <summary>
        /// Whether any items are selected.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Whether exactly one item is selected.
        /// </summary>
        bool IsSingleItem { get; }

        /// <summary>
        /// Whether exactly one item is selected and it is an instance of the specified type.
        /// </summary>
        /// <param name="type">The type to check.</param>
        bool IsSingleItemOfType(Type type);

        /// <summary>
        /// Whether one or more items selected and all are instances of the specified type.
        /// </summary>
        /// <param name="type">The type to check.</param>
        bool AllOfType(Type type);

        /// <summary>
        /// Whether one or more items selected and any are instances of the specified type.
        /// </summary>
        /// <param name="type">The type to check.</param>
        bool AnyOfType(Type type);

        /// <summary>
        /// Update selection to match items. Item are added to the currently selected items,
        /// and all others are removed.
        /// </summary>
        /// <param name="itemsToSelect">The items to select.</param>
        void UpdateSelection([NotNull] IEnumerable<ISelectableObject> itemsToSelect);

        /// <summary>
        /// Update selection to the single item.
        /// </summary>
        /// <param name="itemToSelect">The item to select.</param>
        void UpdateSelection(ISelectableObject itemToSelect);

        /// <summary>
        /// Clear the selected items.
        /// </summary>
        void ClearSelection();
    }
}
