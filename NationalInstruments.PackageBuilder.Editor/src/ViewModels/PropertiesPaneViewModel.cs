/*
 * Backs the properties pane by exposing the selection manager's selected objects, their shared
 * name, type and property definitions, and the dialog and file-system services the editors use. It
 * watches the selected-objects collection and keeps one PropertyChanged subscription per selected
 * object. Each change on a selected object is re-raised as DataUpdated, so listeners learn which
 * property changed. Changes to the selection manager's name and type are re-raised as this view
 * model's own property notifications. The subscription list is the only record of which objects
 * are hooked, so every subscribe and unsubscribe goes through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using static NationalInstruments.PackageBuilder.Editor.Views.Pane;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class PropertiesPaneViewModel : PaneWithCommandLocking, IPropertiesPaneViewModel
    {
        private readonly ISelectionManager _selectionManager;

        public IFileSystemAccessor FileSystemAccessor { get; }

        public IFolderBrowserDialogServiceObneno FolderBrowserDialogService { get; }

        public IOpenFileDialogServiceWrapper OpenFileDialogService { get; }

        public IDirectoryManager DirectoryManager { get; }

        /// <summary>
        /// Objects currently hooked to SelectedObjectOnPropertyChanged. The list is checked before
        /// adding, so an object is never subscribed twice.
        /// </summary>
        private readonly List<INotifyPropertyChanged> _propertyChangedSubscriptions = new List<INotifyPropertyChanged>();

        public PropertiesPaneViewModel(IPaneCommandDispatcher paneCommandDispatcher,
                                       IFileSystemAccessor fileSystemAccessor,
                                       IDirectoryManager directoryManager,
                                       IFolderBrowserDialogServiceObneno folderBrowserDialogService,
                                       ISelectionManager selectionManager,
                                       IMessenger messenger,
                                       ICommandLockingService commandLockingService,
                                       IOpenFileDialogServiceWrapper openFileService)
            : base("Properties", PropertiesPane, paneCommandDispatcher, messenger, commandLockingService)
        {
            FileSystemAccessor = fileSystemAccessor;
            DirectoryManager = directoryManager;
            FolderBrowserDialogService = folderBrowserDialogService;
            OpenFileDialogService = openFileService;
            // Sets up the shared file dialog once: multiple selection, name validation, automatic
            // and multi-dotted extensions, and no restoring of the previously selected folder.
            OpenFileDialogService.Title = "Select File";
            OpenFileDialogService.RestorePreviouslySelectedDirectory = false;
            OpenFileDialogService.Multiselect = true;
            OpenFileDialogService.ValidateNames = true;
            OpenFileDialogService.AddExtension = true;
            OpenFileDialogService.ShowHelp = false;
            OpenFileDialogService.SupportMultiDottedExtensions = true;
            // Must be assigned before the registrations below, because SelectedObjects reads it to
            // find the collection to watch.
            _selectionManager = selectionManager;

            // These are weak-event registrations, so the selection manager and its collection do
            // not keep this view model alive through these handlers.
            CollectionChangedEventManager.AddHandler(SelectedObjects, SelectedObjectsOnCollectionChanged);
            PropertyChangedEventManager.AddHandler(selectionManager, SelectedObjectsNameChanged, nameof(ISelectionManager.SelectedObjectsName));
            PropertyChangedEventManager.AddHandler(selectionManager, SelectedObjectsTypeChanged, nameof(ISelectionManager.SelectedObjectsType));
        }

        public ReadOnlyObservableCollection<ISelectableObject> SelectedObjects => _selectionManager.SelectedObjects;

        public string SelectedObjectsName => _selectionManager.SelectedObjectsName;

        public string SelectedObjectsType => _selectionManager.SelectedObjectsType;

        public ReplaceableObservableCollection<PropertyDefinition> SelectedObjectsProperties => _selectionManager.SelectedObjectsProperties;

        public event EventHandler<PropertyChangedEventArgs> DataUpdated;

        /// <summary>
        /// Keeps subscriptions in step with the selection. Add hooks the new items and Remove
        /// unhooks the old ones. Replace unhooks the old items, then hooks the new ones. Reset
        /// drops everything and rehooks whatever SelectedObjects now holds. Move is ignored because
        /// it does not change membership, and any other action throws ArgumentOutOfRangeException.
        /// </summary>
        private void SelectedObjectsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems.Cast<ISelectableObject>())
                    {
                        SubscribeToSelectedObjectPropertyChanged(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems.Cast<ISelectableObject>())
                    {
                        UnsubscribeToSelectedObjectPropertyChanged(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var oldItem in e.OldItems.Cast<ISelectableObject>())
                    {
                        UnsubscribeToSelectedObjectPropertyChanged(oldItem);
                    }
                    foreach (var newItem in e.NewItems.Cast<ISelectableObject>())
                    {
                        SubscribeToSelectedObjectPropertyChanged(newItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no old items, so every recorded subscription is dropped
                    // before the collection is scanned again.
                    ClearSubscriptionsToSelectedObjectPropertyChanged();
                    foreach (var item in SelectedObjects)
                    {
                        SubscribeToSelectedObjectPropertyChanged(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    //Do nothing
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"The collection changed type is not supported: {e.Action}");
            }
        }

        // Proxy each SelectedObject PropertyChanged to this viewmodel so that subscribers can access the property that changed
        private void SelectedObjectOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseDataUpdated(e.PropertyName);
        }

        protected void RaiseDataUpdated(string propertyName)
        {
            // The sender is this view model, not the selected object, and the args carry only the
            // property name. With no subscribers, nothing happens.
            DataUpdated?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SubscribeToSelectedObjectPropertyChanged(INotifyPropertyChanged obj)
        {
            // Contains does a list scan using Equals, so the cost grows with the number of
            // selected objects.
            if (!_propertyChangedSubscriptions.Contains(obj))
            {
                obj.PropertyChanged += SelectedObjectOnPropertyChanged;
                _propertyChangedSubscriptions.Add(obj);
            }
        }

        private void UnsubscribeToSelectedObjectPropertyChanged(INotifyPropertyChanged obj)
        {
            // Unsubscribing an object that was never hooked does nothing.
            if (_propertyChangedSubscriptions.Contains(obj))
            {
                obj.PropertyChanged -= SelectedObjectOnPropertyChanged;
                _propertyChangedSubscriptions.Remove(obj);
            }
        }

        private void ClearSubscriptionsToSelectedObjectPropertyChanged()
        {
            // Iterates over a copy, because removing items from the list while enumerating it
            // directly would throw.
            foreach (var obj in _propertyChangedSubscriptions.ToArray())
            {
                obj.PropertyChanged -= SelectedObjectOnPropertyChanged;
                _propertyChangedSubscriptions.Remove(obj);
            }
        }

        private void SelectedObjectsNameChanged(object s, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(SelectedObjectsName));
        }

        private void SelectedObjectsTypeChanged(object s, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(SelectedObjectsType));
        }
    }
}
