using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Represents the selection state of a collection.
    /// </summary>
    [POCOViewModel]
    public class PaneSelection : IPaneSelection, INotifyPropertyChanged
    {
        private ISelectableObject _currentItem;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Initializes an instance of the <see cref="PaneSelection"/> class.
        /// </summary>
        /// <param name="dispatcherService">UI thread invocation service</param>
        public PaneSelection(IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
            // SelectedItems is created once and never replaced, so handlers attached to it stay
            // valid for the object's lifetime.
            SelectedItems = new ObservableCollectionCore<ISelectableObject>();
        }

        /// <summary>
        /// A list of the currently selected items.
        /// </summary>
        public ObservableCollectionCore<ISelectableObject> SelectedItems { get; }

        /// <summary>
        /// The last item clicked on, or the object that was last moused over, or the focused item.
        /// </summary>
        public ISelectableObject CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // This is a reference comparison, so assigning the same item again raises no
                // PropertyChanged.
                if (_currentItem != value)
                {
                    _currentItem = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates if no object is in the selection.
        /// </summary>
        public bool IsEmpty
        {
            get { return SelectedItems.Count == 0; }
        }

        /// <summary>
        /// Indicates when only one item is in the selection.
        /// No item can be single selected without changing current item from null.
        /// </summary>
        public bool IsSingleItem
        {
            get
            {
                // If nothing is selected, will keep SelectedItems count at 0 and current item at null.
                if (CurrentItem == null) return false;
                return SelectedItems.Count == 1;
            }
        }

        /// <summary>
        /// Checks if this object can be accessed, only available when DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void CheckAccess()
        {
        }

        /// <summary>
        /// Returns if the single item is of a certain type.
        /// </summary>
        /// <param name="type">The type to check for.</param>
        /// <returns>True if the single item is of the specified type.</returns>
        public bool IsSingleItemOfType(System.Type type)
        {
            // This tests CurrentItem rather than SelectedItems[0]. They are separate properties,
            // and this class does not keep them in step.
            return IsSingleItem && type.IsInstanceOfType(CurrentItem);
        }

        /// <summary>
        /// Returns if all items are of a certain type.
        /// </summary>
        /// <param name="type">The type to check for.</param>
        /// <returns>True if all items are of the specified type.</returns>
        public bool AllOfType(System.Type type)
        {
            // The IsEmpty guard matters: All is true for an empty list, so without it an empty
            // selection would match every type.
            return !IsEmpty && SelectedItems.All(type.IsInstanceOfType);
        }

        /// <summary>
        /// Returns if any of the items are of a certain type.
        /// </summary>
        /// <param name="type">The type to check for.</param>
        /// <returns>True if any of the items are of the specified type.</returns>
        public bool AnyOfType(System.Type type)
        {
            // Any is already false on an empty list; the guard mirrors AllOfType.
            return !IsEmpty && SelectedItems.Any(type.IsInstanceOfType);
        }

        public void UpdateSelection(IEnumerable<ISelectableObject> itemsToSelect)
        {
            var items = itemsToSelect.ToList();
            _dispatcherService.Invoke(() =>
            {
                SelectedItems.BeginUpdate();
                SelectedItems.Clear();
                foreach (var item in items)
                {
                    SelectedItems.Add(item);
                }
                SelectedItems.EndUpdate();
                // The first item becomes current, so the single-item checks see the new selection.
                CurrentItem = items.FirstOrDefault();
            });
        }

        public void UpdateSelection(ISelectableObject itemToSelect)
        {
            UpdateSelection(new[] { itemToSelect });
        }

        /// <summary>
        /// Clears the selection.
        /// </summary>
        public void ClearSelection()
        {
            // The collection is bound to the UI, so it is changed on the dispatcher thread.
            // BeginUpdate and EndUpdate batch the clear so listeners see one notification.
            _dispatcherService.Invoke(() =>
            {
                SelectedItems.BeginUpdate();
                SelectedItems.Clear();
                SelectedItems.EndUpdate();
            });
        }

        /// <summary>
        /// Used to notify the binding that a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Alert that a property has changed.
        /// </summary>
        /// <param name="propertyName">The property that has changed.</param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
