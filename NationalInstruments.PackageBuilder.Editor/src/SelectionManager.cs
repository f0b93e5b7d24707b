using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Single Selection Manager for Combining Selections from Multiple Panes.
    /// </summary>
    public class SelectionManager : ISelectionManager, INotifyPropertyChanged
    {
        private ISelectableObject _singleSelectedObject;
        private IPaneSelection _currentPaneSelection;
        private readonly ObservableCollectionCore<ISelectableObject> _selectedObjects;

        /// <summary>
        /// Creates a new Selection Manager.
        /// </summary>
        public SelectionManager()
        {
            SelectedObjectsProperties = new ReplaceableObservableCollection<PropertyDefinition>();
            _selectedObjects = new ObservableCollectionCore<ISelectableObject>();
            SelectedObjects = new ReadOnlyObservableCollection<ISelectableObject>(_selectedObjects);

            // Subscribing through CollectionChangedEventManager holds this handler weakly. Every
            // change to _selectedObjects reaches the read-only wrapper and so runs the update
            // chain below.
            CollectionChangedEventManager.AddHandler(SelectedObjects, SelectedObjectsOnCollectionChanged);
        }

        /// <summary>
        /// A collection of all objects selected in the selection manager.
        /// </summary>
        public ReadOnlyObservableCollection<ISelectableObject> SelectedObjects { get; }

        /// <summary>
        /// A read only list of properties for the selected object
        /// </summary>
        public ReplaceableObservableCollection<PropertyDefinition> SelectedObjectsProperties { get; }

        /// <summary>
        /// The object selected if only one object is selected.
        /// </summary>
        public ISelectableObject SingleSelectedObject
        {
            get { return _singleSelectedObject; }
            private set
            {
                if (_singleSelectedObject != value)
                {
                    // The old object is unsubscribed before the swap, so a deselected item can no
                    // longer push name updates here.
                    if (_singleSelectedObject != null)
                    {
                        _singleSelectedObject.PropertyChanged -= SingleSelectedObjectOnPropertyChanged;
                    }

                    _singleSelectedObject = value;

                    if (_singleSelectedObject != null)
                    {
                        _singleSelectedObject.PropertyChanged += SingleSelectedObjectOnPropertyChanged;
                    }

                    RaisePropertiesChanged(nameof(SingleSelectedObject), nameof(SelectedObjectsName), nameof(SelectedObjectsType));
                }
            }
        }
        
        /// <summary>
        /// The name of the selected object or Multiple Items selected when more than one object is selected else null.
        /// </summary>
        public string SelectedObjectsName
        {
            get
            {
                if (SelectedObjects.Count == 0) return null;
                // This relies on SingleSelectedObject already holding the one item;
                // UpdateSingleSelectedObject sets it on every collection change.
                if (SelectedObjects.Count == 1) return SingleSelectedObject.Name;
                return "<Multiple items selected>";
            }
        }

        /// <summary>
        /// The Type of the selected object or Multiple Items selected when more than one object is selected else null.
        /// </summary>
        public string SelectedObjectsType
        {
            get
            {
                if (SelectedObjects.Count == 0) return null;
                if (SelectedObjects.Count == 1) return SingleSelectedObject.ObjectDescription.ToString();

                // Equality goes by object type. Two Directory items show "Directory", while a
                // Directory and a File show "<Multiple items selected>".
                var typeOfFirst = SelectedObjects[0].ObjectDescription;
                return SelectedObjects.All(x => x.ObjectDescription.Equals(typeOfFirst)) ? typeOfFirst.ToString() : "<Multiple items selected>";
            }
        }

        /// <summary>
        /// Used to notify the binding that a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Change the pane to track a different pane.
        /// </summary>
        /// <param name="newPaneSelection">The new pane selection object.</param>
        public void ChangePane(IPaneSelection newPaneSelection)
        {
            if (_currentPaneSelection != null)
            {
                // The old pane is unhooked first so its later changes no longer feed this manager.
                // newPaneSelection must not be null.
                CollectionChangedEventManager.RemoveHandler(_currentPaneSelection.SelectedItems, CurrentPaneSelectionOnCollectionChanged);
            }
            // The copy is batched so listeners see one change and the properties are rebuilt once,
            // not once per item.
            _selectedObjects.BeginUpdate();
            _selectedObjects.Clear();
            _selectedObjects.AddRange(newPaneSelection.SelectedItems);
            _selectedObjects.EndUpdate();
            // This must be assigned before the handler is attached, because a Reset rebuilds from
            // _currentPaneSelection.
            _currentPaneSelection = newPaneSelection;
            CollectionChangedEventManager.AddHandler(_currentPaneSelection.SelectedItems, CurrentPaneSelectionOnCollectionChanged);
        }

        private void CurrentPaneSelectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Mirrors the pane's change into the merged list inside one batch. Move is not handled
            // and leaves the list as it is.
            _selectedObjects.BeginUpdate();
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _selectedObjects.AddRange(e.NewItems.Cast<ISelectableObject>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems.Cast<ISelectableObject>())
                    {
                        _selectedObjects.Remove(oldItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var oldItem in e.OldItems.Cast<ISelectableObject>())
                    {
                        _selectedObjects.Remove(oldItem);
                    }
                    _selectedObjects.AddRange(e.NewItems.Cast<ISelectableObject>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no item lists, so the merged list is rebuilt from the pane's
                    // current contents.
                    _selectedObjects.Clear();
                    _selectedObjects.AddRange(_currentPaneSelection.SelectedItems);
                    break;
            }
            _selectedObjects.EndUpdate();
        }

        private void SelectedObjectsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Order matters: SingleSelectedObject is set first, so the name and type raised with
            // it read the new selection.
            UpdateSingleSelectedObject();
            UpdateSelectedObjectProperties();
            RefreshSelectedObjectValidationErrors();
        }

        private void UpdateSingleSelectedObject()
        {
            SingleSelectedObject = SelectedObjects.Count == 1 ? SelectedObjects[0] : null;
            RaisePropertiesChanged(nameof(SelectedObjectsName), nameof(SelectedObjectsType));
        }

        /// <summary>
        /// Finds the subset of properties that is common to all selected objects (if any).
        /// If more than one object is selected, the set of properties is then filtered for those that are visible in multi-select.
        /// </summary>
        private void UpdateSelectedObjectProperties()
        {
            if (SelectedObjects.Count > 0)
            {
                // Select is deferred, so PropertiesPaneProperties is read again on each pass over
                // allProperties.
                var allProperties = SelectedObjects.Select(s => s.PropertiesPaneProperties);
                // Use the properties of the first object as the initial set of possibilities.
                // Other than maybe a modal property (from a virtual folder in FPGA),  all objects should have similar properties.
                var sharedProperties = new HashSet<PropertyDefinition>(allProperties.First());
                // Remove any (of the first set) property that isn't returned by all objects. 
                foreach (var propertiesForObject in allProperties)
                {
                    // Linear time for every item in first (set of allProperties), so the total is quadratic.
                    sharedProperties.RemoveWhere(x => propertiesForObject.All(y => y.Path != x.Path));
                }
                // From the subset of shared properties that are now available, if multi-editing is enabled, remove any that don't support multi-edit.
                if (SelectedObjects.Count > 1)
                {
                    // Linear time for every item in second (set of sharedProperties), but this operation is not as costly as other set 
                    // operations (which is why we don't do it inside that loop).
                    sharedProperties.RemoveWhere(x => x.HideForMultiSelect);
                }

                // Example: A offers Name, Version and Path, and B offers Name and Version. The
                // shared set is Name and Version, minus any marked HideForMultiSelect. A single
                // selected object keeps all its properties.
                SelectedObjectsProperties.ReplaceItems(sharedProperties);
            }
            else
            {
                // An empty selection shows no properties.
                SelectedObjectsProperties.Clear();
            }
        }

        private void SingleSelectedObjectOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only a Name change affects SelectedObjectsName. With several items selected the text
            // is fixed, hence the count check.
            if (propertyChangedEventArgs.PropertyName != nameof(ISelectableObject.Name)) return;
            if (SelectedObjects.Count == 1)
            {
                RaisePropertyChanged(nameof(SelectedObjectsName));
            }
        }

        private void RefreshSelectedObjectValidationErrors()
        {
            // Only items deriving from EntityViewModelBase are refreshed; others are skipped.
            foreach (var selectedObject in SelectedObjects)
            {
                (selectedObject as EntityViewModelBase)?.RefreshErrors();
            }
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void RaisePropertiesChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }
    }
}
