using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents a distribution item  (shortcut) in the Distribution Editor.
    /// </summary>
    public class DistributionShortcutItemViewModel : DistributionItemViewModel, IDistributionShortcutItemViewModel
    {
        /// <summary>
        /// The base class keeps its own copies of these factories, and they are stored again here
        /// so Copy can build a new view model of the same kind.
        /// </summary>
        private readonly Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionShortcutItemNameValidator> _nameValidatorFactory;
        private readonly Func<string, string, IDistributionShortcutItem> _distributionShortcutItemFactory;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionShortcutItemViewModel"/> class.
        /// This is a link to a file with a custom name.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="nameValidatorFactory">The name validator factory.</param>
        /// <param name="distributionShortcutItemFactory">The distribution shortcut item factory.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        public DistributionShortcutItemViewModel(IDistributionShortcutItem model, ITreeNodeViewModel parent, Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionShortcutItemNameValidator> nameValidatorFactory, Func<string, string, IDistributionShortcutItem> distributionShortcutItemFactory, IDispatcherService dispatcherService) : base(model, parent, nameValidatorFactory, dispatcherService)
        {
            // Setting this stores the shortcut-specific model behind the hiding property; the base
            // Model still refers to the same object.
            Model = model;
            _nameValidatorFactory = nameValidatorFactory;
            _distributionShortcutItemFactory = distributionShortcutItemFactory;
            _dispatcherService = dispatcherService;

            // This adds TargetPath to the list the base constructor already built.
            CreatePropertyPaneDefinitions();
        }

        /// <summary>
        /// Gets the Distribution item that this viewmodel represents.
        /// </summary>
        public new IDistributionShortcutItem Model { get; }

        /// <summary>
        /// Gets the object description.
        /// </summary>
        /// <value>
        /// The object description.
        /// </value>
        public override ObjectDescription ObjectDescription => new ObjectDescription(SelectableObjectType.LinkedShortcut);

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// Shortcuts do not have children.
        /// </value>
        public override ObservableCollection<ITreeNodeViewModel> Children => null;

        /// <summary>
        /// Gets a value indicating whether this instance has children.
        /// Shortcuts cannot have children so returns false always.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has children; otherwise, <c>false</c>.
        /// </value>
        public override bool HasChildren => false;

        /// <summary>
        /// Gets or sets the destination path.
        /// </summary>
        /// <value>
        /// The destination path.
        /// </value>
        [PropertyPaneLocalization("DestinationPath")]
        public override string DestinationPath
        {
            get
            {
                // A shortcut stores its path directly on the model instead of deriving it, so a
                // rename rewrites it through the base name logic.
                return Model.DestinationRelativePath;
            }
            set
            {
                if (Model.DestinationRelativePath != value)
                {
                    Model.DestinationRelativePath = value;
                    RaisePropertyChanged("DestinationPath");
                }
            }
        }

        /// <summary>
        /// Gets the target path.
        /// </summary>
        /// <value>
        /// The target path.
        /// </value>
        [PropertyPaneLocalization("TargetPath")]
        public string TargetPath
        {
            get { return Model.TargetPath; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is copyable.
        /// Shortcuts cannot be copied.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is copyable; otherwise, <c>false</c>.
        /// </value>
        public override bool IsCopyable => false;

        /// <summary>
        /// Gets a value indicating whether this instance is renamable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is renamable; otherwise, <c>false</c>.
        /// </value>
        public override bool IsRenamable => true;

        /// <summary>
        /// Copies this node to another parent.
        /// </summary>
        /// <param name="newParent">The new parent.</param>
        public override IDistributionItemViewModel Copy(IDistributionDirectoryItemViewModel newParent)
        {
            // The copy keeps this shortcut's current path; it is not recomputed from newParent
            // here.
            var distributionShortcutItem = _distributionShortcutItemFactory(Name, DestinationPath);
            // The copy points at the same target as the original.
            distributionShortcutItem.Target = Model.Target;
            return new DistributionShortcutItemViewModel(distributionShortcutItem, newParent, _nameValidatorFactory, _distributionShortcutItemFactory, _dispatcherService);
        }

        private void CreatePropertyPaneDefinitions()
        {
            PropertiesPaneProperties.Add(PropertyDefinition.Create("TargetPath", true));
        }
    }
}
