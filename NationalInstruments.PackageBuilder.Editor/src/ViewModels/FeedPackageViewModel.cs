using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for a package in a feed
    /// </summary>
    [POCOViewModel]
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class FeedPackageViewModel : EntityViewModelBase, IFeedPackageViewModel
    {
        /// <summary>
        /// Used to marshal property-change notifications back onto the UI thread, because the
        /// package model may raise them from another thread.
        /// </summary>
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Contains the package's children - currently, packages don't have any children.
        /// </summary>
        public ObservableCollection<ITreeNodeViewModel> Children { get; }= new ObservableCollection<ITreeNodeViewModel>();

        /// <summary>
        /// Property for the simple selection property on the FeedsTreeView
        /// </summary>
        public ObjectDescription ObjectDescription { get; }= new ObjectDescription(SelectableObjectType.Package);

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedPackageViewModel"/> class.
        /// </summary>
        public FeedPackageViewModel(IFeedViewModel parent, IPackage package, IDispatcherService dispatcherService)
            : base(package)
        {
            _dispatcherService = dispatcherService;
            Parent = parent;
            Model = package;
            PropertiesPaneProperties = CreatePropertyPaneDefinitions();
            // Weak event subscriptions, so this view model never keeps the package alive and needs
            // no unsubscribe. The cast throws if the package does not implement
            // INotifyPropertyChanged.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)package, PackageDisplayNameChanged, nameof(IPackage.DisplayName));
            // Version is exposed as Model.DisplayVersion but listens for IPackage.Version, so only
            // a change reported under that name refreshes the displayed version.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)package, PackageVersionChanged, nameof(IPackage.Version));
        }

        /// <summary>
        /// Read-only gets the package's parent view model.
        /// </summary>
        public ITreeNodeViewModel Parent { get; }

        /// <summary>
        /// Read-only gets a value indicating whether this instance has children.
        /// </summary>
        /// <value><c>true</c> if this instance has children; otherwise, <c>false</c>.</value>
        public bool HasChildren => false;

        /// <summary>
        /// Gets the properties shown in the properties pane.
        /// </summary>
        public IList<PropertyDefinition> PropertiesPaneProperties { get; }

        /// <summary>
        /// Gets or sets the package that this view model represents.
        /// </summary>
        public IPackage Model { get; set; }

        /// <summary>
        /// Get the name of the package
        /// </summary>
        [PropertyPaneLocalization("Name")]
        public string Name => Model.DisplayName;

        /// <summary>
        /// Get the version of the package
        /// </summary>
        [PropertyPaneLocalization("Version")]
        public string Version => Model.DisplayVersion;

        /// <summary>
        /// Both properties are passed the same pair of true flags; the names must match the public
        /// properties, which nameof enforces.
        /// </summary>
        private List<PropertyDefinition> CreatePropertyPaneDefinitions()
        {
            return new List<PropertyDefinition>
            {
                PropertyDefinition.Create(nameof(Name), true, true),
                PropertyDefinition.Create(nameof(Version), true, true)
            };
        }

        private void PackageDisplayNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the notification rather than raising it inline, so it is
            // delivered after the current dispatcher work finishes.
            _dispatcherService.BeginInvoke(()=>RaisePropertyChanged(nameof(Name)));
        }

        private void PackageVersionChanged(object sender, PropertyChangedEventArgs e)
        {
            _dispatcherService.BeginInvoke(()=>RaisePropertyChanged(nameof(Version)));
        }
    }
}
