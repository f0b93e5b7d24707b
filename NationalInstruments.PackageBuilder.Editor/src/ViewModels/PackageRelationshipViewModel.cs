/*
 * Presents one package relationship as a leaf tree node and as a properties-pane object. The
 * constructor copies Package and Relation from the model and records whether the related package
 * belongs to the solution. It then sets the Version row's read-only flag and subscribes to the
 * model's PropertyChanged. Edits to VersionType and Constraint write to the model and recompute
 * that flag. Model notifications are re-raised on the dispatcher. Because of the POCOViewModel
 * attribute, DevExpress's generated proxy calls OnRelationChanged when the virtual Relation
 * property changes, which writes the value back to the model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class PackageRelationshipViewModel : EntityViewModelBase, IPackageRelationshipViewModel
    {   
        #region Fields

        private readonly IDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        public PackageRelationshipViewModel(IPackageRelationship model, IPackageViewModel parent, 
            ISolutionProvider solutionProvider, IDispatcherService dispatcherService) : base(model)
        {
            Model = model;
            Package = model.Package;
            // Relation keeps its own copy, initialised from the model, and edits reach the model
            // only through OnRelationChanged.
            Relation = model.Relation;
            Parent = parent;
            // This is true when the related package is one of the solution's own distributions,
            // and it is fixed at construction.
            IsSolutionPackage = solutionProvider.Solution.Distributions.Contains(model.Package);

            _dispatcherService = dispatcherService;

            PropertiesPaneProperties = CreatePropertyPaneDefinitions();

            // The property definitions come from a field initializer, which runs before this
            // constructor body, so the Version definition already exists here.
            UpdateIsVersionReadOnly();

            // The subscription is made last, so the handler runs only after _dispatcherService is
            // set.
            model.PropertyChanged += ModelOnPropertyChanged;
        }

        #endregion

        #region Public Properties

        public ITreeNodeViewModel Parent { get; }

        /// <summary>
        /// A relationship is always a leaf, so there are no children.
        /// </summary>
        public ObservableCollection<ITreeNodeViewModel> Children => null;

        public bool HasChildren => false;

        public IList<PropertyDefinition> PropertiesPaneProperties { get; }

        public IPackage Package { get; }

        public bool IsSolutionPackage { get; }

        public bool Selected { get; set; }

        [PropertyPaneLocalization("Name")]
        public string Name => Model.DisplayName;

        [PropertyPaneLocalization("PackageName")]
        public string PackageName => Model.PackageName;

        [PropertyPaneLocalization("Relation")]
        public virtual Relation Relation { get; set; }

        /// <summary>
        /// The POCO proxy calls this when Relation changes, and it pushes the new value into the
        /// model.
        /// </summary>
        protected void OnRelationChanged()
        {
            Model.Relation = Relation;
        }

        public string Section => Package.Section;

        [PropertyPaneLocalization("VersionType")]
        public VersionType VersionType
        {
            get { return Model.VersionType; }
            set
            {
                if (Model.VersionType == value)
                {
                    return;
                }
                
                Model.VersionType = value;
                RaisePropertyChanged();
                // Changing VersionType may change IsVersionSyncedToPackage, so the Version row's
                // read-only flag is recomputed.
                UpdateIsVersionReadOnly();
            }
        }

        [PropertyPaneLocalization("Version")]
        public string Version
        {
            get { return Model.Version; }
            // There is no equality check or notification here, so any update depends on the model
            // raising PropertyChanged to ModelOnPropertyChanged.
            set { Model.Version = value; }
        }

        /// <summary>
        /// Package is dereferenced directly here, unlike in IsProduct, which uses null-conditional
        /// access.
        /// </summary>
        public bool IsInfrastructure => !Package.UserVisible;

        public IPackageRelationship Model { get; }

        /// <summary>
        /// This is true if any one of the three flags is set, and a null Package gives false.
        /// </summary>
        public bool IsProduct => Package?.StoreProduct == true || Package?.LegacyProduct == true || Package?.IsUtility == true;

        [PropertyPaneLocalization("Constraint")]
        public Constraint Constraint
        {
            get { return Model.Constraint; }
            set
            {
                if (value == Model.Constraint)
                {
                    return;
                }

                Model.Constraint = value;
                // A new constraint can change the sync state, so the flag is recomputed, but no
                // PropertyChanged is raised here.
                UpdateIsVersionReadOnly();
            }
        }

        public bool IsVersionSyncedToPackage => Model.IsVersionSyncedToPackage;

        #endregion

        #region Public Methods

        public ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.DistributionDependency);

        #endregion

        #region Private Methods

        private void UpdateIsVersionReadOnly()
        {
            // Single needs exactly one definition whose Path is "Version", and the list below
            // holds exactly one.
            _propertyDefinitions.Single(p => p.Path == nameof(Version)).IsReadOnly = IsVersionSyncedToPackage;
        }
        
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // This is needed for the docking toolbar to update if the package name changes from
            // nothing to something.
            _dispatcherService.BeginInvoke(() =>
            {
                RaisePropertyChanged(args.PropertyName);

                // The model's DisplayName is exposed here as Name, so Name must be raised as well.
                if (args.PropertyName == nameof(Model.DisplayName))
                {
                    RaisePropertyChanged(nameof(Name));
                }
            });
        }

        /// <summary>
        /// In the Version callback, ?? returns the empty-string message when there is one and only
        /// otherwise runs the version-format check, so "" reports emptiness rather than a format
        /// error.
        /// </summary>
        private readonly List<PropertyDefinition> _propertyDefinitions = new List<PropertyDefinition>
            {
                PropertyDefinition.Create(nameof(Name), true, true),
                PropertyDefinition.Create(nameof(PackageName), true, true),
                PropertyDefinition.Create(nameof(Relation)),
                PropertyDefinition.Create(nameof(Constraint)),
                PropertyDefinition.Create(nameof(VersionType)),
                PropertyDefinition.Create(nameof(Version), inputConstraintCallback: (value) =>
                    ((string)value).ValidateNonEmptyString() ?? ((string)value).ValidatePackageManagerVersion())
            };

        private List<PropertyDefinition> CreatePropertyPaneDefinitions()
        {
            // The same list instance is returned, so later IsReadOnly changes to
            // _propertyDefinitions are visible through PropertiesPaneProperties.
            return _propertyDefinitions;
        }

        #endregion

        #region Factory
        
        /// <summary>
        /// Callers supply only the model and the parent package view model.
        /// </summary>
        public delegate IPackageRelationshipViewModel Factory(IPackageRelationship model, IPackageViewModel parent);

        #endregion
    }
}
