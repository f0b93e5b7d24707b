using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using ValidationException = System.ComponentModel.DataAnnotations.ValidationException;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents a distribution item (File, Shortcut, Directory, etc.) in the Distribution Editor.
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public abstract class DistributionItemViewModel : EntityViewModelBase, IDistributionItemViewModel
    {
        private readonly Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> _nameValidatorFactory;
        private readonly IDispatcherService _dispatcherService;
        private bool _hasDefaultName;

        /// <summary>
        /// Gets the object description.
        /// </summary>
        /// <value>
        /// The object description.
        /// </value>
        public abstract ObjectDescription ObjectDescription { get; }

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public abstract ObservableCollection<ITreeNodeViewModel> Children { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has children.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has children; otherwise, <c>false</c>.
        /// </value>
        public abstract bool HasChildren { get; }

        /// <summary>
        /// Gets or sets the destination path.
        /// </summary>
        /// <value>
        /// The destination path.
        /// </value>
        [PropertyPaneLocalization("DestinationPath")]
        public abstract string DestinationPath { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is copyable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is copyable; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsCopyable { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is renamable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is renamable; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsRenamable { get; }
        public abstract IDistributionItemViewModel Copy(IDistributionDirectoryItemViewModel newParent);

        /// <summary>
        /// Gets the properties pane properties.
        /// </summary>
        /// <value>
        /// The properties pane properties.
        /// </value>
        public IList<PropertyDefinition> PropertiesPaneProperties { get; }

        /// <summary>
        /// Gets the Distribution item that this viewmodel represents.
        /// </summary>
        public IDistributionItem Model { get; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public ITreeNodeViewModel Parent { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool Connected
        {
            get { return Model.Connected; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [PropertyPaneLocalization("Name")]
        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    // The new name is read back from the model, so a path update always uses what
                    // the model actually stored.
                    UpdateDestinationPathForNewName(Name);                    
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets the tool tip message.
        /// </summary>
        public virtual string ToolTipMessage
        {
            get { return DestinationPath; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has been given the default name
        /// </summary>
        public bool HasDefaultName
        {
            get { return _hasDefaultName; }
            set
            {
                if (value != _hasDefaultName)
                {
                    _hasDefaultName = value;
                    RaisePropertyChanged("HasDefaultName");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="nameValidatorFactory">The name validator factory.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        protected DistributionItemViewModel(IDistributionItem model, ITreeNodeViewModel parent, Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> nameValidatorFactory, IDispatcherService dispatcherService) : base(model)
        {
            Model = model;
            Parent = parent;
            _nameValidatorFactory = nameValidatorFactory;
            _dispatcherService = dispatcherService;

            // The model's notifications are re-raised through the dispatcher so bound views update
            // on the UI thread even when the model changes elsewhere.
            model.PropertyChanged += ModelOnPropertyChanged;
            // Any change to the destination path also changes the default tool tip, so the tool
            // tip is re-raised with it.
            PropertyChanged += OnPropertyChanged;
            // Subclasses add to or adjust this list after the base constructor has run, so it must
            // exist before their constructors start.
            PropertiesPaneProperties = CreatePropertyPaneDefinitions();    
        }

        private List<PropertyDefinition> CreatePropertyPaneDefinitions()
        {
            return new List<PropertyDefinition>()
            {
                PropertyDefinition.Create("Name", false, true, value => ValidateName((string) value)),
                PropertyDefinition.Create("DestinationPath", true, true)
            };
        }

        /// <summary>
        /// Updates the distribution item path due to the path of a parent changing.
        /// </summary>
        /// <param name="newParentPath">The new parent path.</param>
        public virtual void UpdatePath(string newParentPath)
        {
            // A child's path is always rebuilt from the parent's new path and its own name, for
            // example "Docs" under "Program Files" gives "Program Files\Docs".
            DestinationPath = NiLongPath.Combine(newParentPath, Name);
        }

        /// <summary>
        /// Validates the name.
        /// </summary>
        /// <param name="name">The name.</param>
        public string ValidateName(string name)
        {
            // A new validator is built on each call from the current Parent, so a moved item is
            // checked against its new siblings.
            return _nameValidatorFactory(this, Parent).ValidateName(name);
        }

        /// <summary>
        /// Reparents this node.
        /// </summary>
        /// <param name="newParent">The new parent.</param>
        public void ReParentNode(IDistributionDirectoryItemViewModel newParent)
        {
            // Order matters: the old parent's Children still references this item until removed,
            // and AddToNode then sets Parent, so the removal must run first.
            Parent.Children.Remove(this);

            AddToNode(newParent);

            // Moving the model last lets the item take the new parent's distribution even when
            // dragged across packages.
            MoveToDistribution(newParent.Model.OwnerDistribution);
        }

        /// <summary>
        /// Moves a distribution item model from one distribution to another.
        /// </summary>
        /// <param name="newDistribution">The distribution to move to.</param>
        public void MoveToDistribution(IDistribution newDistribution)
        {
            // Nothing happens when the distribution is unchanged, which also stops recursion
            // through children already moved.
            if (Model.OwnerDistribution != newDistribution)
            {
                Model.MoveToDistribution(newDistribution);
                // HasChildren is checked first because some subclasses return null for Children.
                if (HasChildren)
                foreach (var child in Children.Cast<IDistributionItemViewModel>())
                {
                    child.MoveToDistribution(newDistribution);
                }
            }
        }

        /// <summary>
        /// Adds to node.
        /// </summary>
        /// <param name="newParent">The new parent.</param>
        public void AddToNode(IDistributionDirectoryItemViewModel newParent)
        {
            Parent = newParent;
            newParent.Children.Add(this);

            // The path is recomputed only after the item is in the new parent's children.
            UpdatePath(newParent.DestinationPath);
        }

        /// <summary>
        /// This is to be overridden by subclasses that want to perform extra actions when its name is changed.
        /// By default, updates the destination path to reflect the new name.
        /// </summary>
        /// <param name="value">The new name.</param>
        protected virtual void UpdateDestinationPathForNewName(string value)
        {
            // A path with no directory part gives null here, so the name is joined onto an empty
            // directory and becomes the whole path.
            var destinationPathDirectoryPath = NiLongPath.GetDirectoryName(DestinationPath) ?? string.Empty;
            DestinationPath = NiLongPath.Combine(destinationPathDirectoryPath, value);
            // Any rename, including a rename to the same text as the default, clears the
            // default-name flag.
            HasDefaultName = false;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the notification, so listeners see it after the model's setter
            // has returned.
            _dispatcherService.BeginInvoke(() =>
            {
                RaisePropertyChanged(e.PropertyName);
            });
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DestinationPath))
            {
                RaisePropertiesChanged(nameof(ToolTipMessage));
            }
        }
    }
}
