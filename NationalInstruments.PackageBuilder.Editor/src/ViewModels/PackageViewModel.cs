/*
 * Wraps one package model for the editor so that the properties pane and tree can show and edit
 * it. Most properties forward to the model. Setters return early on an equal value and raise
 * change notifications only on a real change. Section and AutoIncrementVersion translate between
 * view-side and model-side values. The constructor runs in a fixed order: fill defaults, subscribe
 * to model Version changes, mirror the model's relationships as child view models, then append
 * package definitions. That last step also fills the plugin-property dictionary. Plugin values
 * live in that dictionary and in the model's configuration options, and SetPluginPropertyValue
 * updates both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using PackageRelationship = NationalInstruments.PackageBuilder.Engine.Models.PackageRelationship;
using static NationalInstruments.PackageBuilder.Engine.Validators;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class PackageViewModel : DistributionViewModel, IPackageViewModel
    {
        private readonly IPredefinedPackageCategoryCollection _predefinedCategories;
        private readonly PackageRelationship.Factory _packageRelationshipFactory;
        private readonly IDispatcherService _dispatcherService;
        public override ObjectDescription ObjectDescription { get; } = new(SelectableObjectType.Package);

        /// <summary>
        /// This dictionary is handed to the package definitions factory in the constructor, which
        /// fills it with each plugin option's current value. Later it changes only through
        /// SetPluginPropertyValue.
        /// </summary>
        private readonly Dictionary<string, object> _pluginProperties = new();

        public PackageViewModel(IPackage model,
                                IPredefinedPackageCategoryCollection predefinedCategories,
                                PackageRelationship.Factory packageRelationshipFactory,
                                Func<IDistributionViewModel, IDistributionItemsTreeViewModel> distributionItemsTreeViewModelFactory,
                                Func<IDistributionViewModel, IDistributionPropertyDefinitionCollection> distributionPropertyDefinitionsFactory,
                                PackagePropertyDefinitionCollection.Factory packagePropertyDefinitionsFactory,
                                PackageRelationshipViewModel.Factory packageRelationshipViewModelFactory,
                                IDispatcherService dispatcherService)
            : base(model, distributionItemsTreeViewModelFactory, distributionPropertyDefinitionsFactory)
        {
            Package = model;
            _predefinedCategories = predefinedCategories;
            _dispatcherService = dispatcherService;
            // This must run after Package is assigned, because it reads and writes that property.
            InitializeDefaultPropertyValues();
            // PropertyChangedEventManager holds the handler weakly and filters on the Version
            // property name. As a result, Version changes made directly on the model still reach
            // this view model.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)model, VersionChanged, nameof(IPackage.Version));
            // Each mirrored relationship view model is created with this view model as its owner.
            // It also inherits the current ParentViewModel, which OnParentViewModelChanged keeps
            // up to date later.
            Func<IPackageRelationship, IPackageRelationshipViewModel> createPackageRelationshipViewModel = pr =>
            {
                var result = packageRelationshipViewModelFactory(pr, this);
                result.ParentViewModel = ((DevExpress.Mvvm.ISupportParentViewModel)this).ParentViewModel;
                return result;
            };
            // The mirror collection builds one relationship view model per model relationship,
            // using the dispatcher service. The public property exposes only a read-only wrapper
            // over it.
            var observablePackageRelationships = new ObservableMirrorCollection<IPackageRelationshipViewModel, IPackageRelationship>(model.PackageRelationships, createPackageRelationshipViewModel, dispatcherService);
            PackageRelationships = new ReadOnlyObservableCollection<IPackageRelationshipViewModel>(observablePackageRelationships);
            _packageRelationshipFactory = packageRelationshipFactory;

            // Enumerating the factory's result also fills _pluginProperties. The plugin values are
            // therefore readable only after this loop has run.
            foreach (var newPropDef in packagePropertyDefinitionsFactory(this, _pluginProperties))
            {
                PropertiesPaneProperties.Add(newPropDef);
            }

            // Runs last, once the property definitions and relationships are in place.
            DistributionItemsTreeViewModel.UpdateTargets(model);
        }

        public IPackage Package { get; }

        public ReadOnlyObservableCollection<IPackageRelationshipViewModel> PackageRelationships { get; }

        /// <summary>
        /// A new collection is built on every read. Changes to it don't reach PackageRelationships,
        /// and later relationship changes don't show in a previously read copy.
        /// </summary>
        public override ObservableCollection<ITreeNodeViewModel> Children => new(PackageRelationships.OfType<ITreeNodeViewModel>());

        [PropertyPaneLocalization("PackageName")]
        public string PackageName
        {
            get
            {
                return Package.PackageName;
            }
            set
            {
                if (Package.PackageName == value)
                {
                    return;
                }

                Package.PackageName = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("CustomExecutes")]
        public IList<ICustomExecute> CustomExecutes
        {
            get => Package.CustomExecutes;
            set => Package.CustomExecutes = value;
        }

        #region Options
        [PropertyPaneLocalization("Version")]
        public string Version
        {
            get { return Package.Version; }
            set
            {
                if (Package.Version == value)
                {
                    return;
                }

                Package.Version = value;
                RaisePropertyChanged();
                // DisplayVersion is also announced because its getter reads
                // GetActualDisplayVersion, which can change when Version changes.
                RaisePropertyChanged(nameof(DisplayVersion));
            }
        }

        [PropertyPaneLocalization("DisplayVersion")]
        public string DisplayVersion
        {
            get
            {
                // The getter returns the computed display version. The setter, however, compares
                // against the raw DisplayVersion stored on the model.
                return Package.GetActualDisplayVersion();
            }
            set
            {
                if (Package.DisplayVersion == value)
                {
                    return;
                }

                Package.DisplayVersion = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("MaintainerName")]
        public string MaintainerName
        {
            get { return Package.MaintainerName; }
            set
            {
                if (Package.MaintainerName == value)
                {
                    return;
                }

                Package.MaintainerName = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("MaintainerEmail")]
        public string MaintainerEmail
        {
            get { return Package.MaintainerEmail; }
            set
            {
                if (Package.MaintainerEmail == value)
                {
                    return;
                }

                Package.MaintainerEmail = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("Homepage")]
        public string Homepage
        {
            get { return Package.Homepage; }
            set
            {
                if (Package.Homepage == value)
                {
                    return;
                }

                Package.Homepage = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("Section")]
        public string Section
        {
            // The getter shows a predefined category's display text when the stored section
            // matches its SectionValue, ignoring case. Otherwise it shows the stored text. For
            // example, "drivers" matches the Drivers category, while an unknown "Custom" is shown
            // unchanged.
            get { return GetCategoryDisplayText(Package); }
            set
            {
                if (GetCategoryDisplayText(Package) == value)
                {
                    return;
                }

                // The entered text is mapped back to a predefined SectionValue where one matches,
                // ignoring case. Text that matches no category is stored as entered.
                Package.Section = ConvertToSectionValue(value);
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("Architecture")]
        public PackageArchitecture Architecture
        {
            // The model stores the architecture as text, and it is parsed on every read. Text that
            // is not a member name of PackageArchitecture makes Enum.Parse throw, in the getter
            // and in the setter's comparison alike.
            get { return (PackageArchitecture)Enum.Parse(typeof(PackageArchitecture), Package.Architecture); }
            set
            {
                if ((PackageArchitecture)Enum.Parse(typeof(PackageArchitecture), Package.Architecture) == value)
                {
                    return;
                }

                Package.Architecture = value.ToString();
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("ReadMeTextFile")]
        public string ReadMeTextFile
        {
            get { return Package.ReadMeTextFile; }
            set
            {
                if (Package.ReadMeTextFile == value)
                {
                    return;
                }

                Package.ReadMeTextFile = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("LicenseFile")]
        public string LicenseFile
        {
            get { return Package.LicenseFile; }
            set
            {
                if (Package.LicenseFile == value)
                {
                    return;
                }

                Package.LicenseFile = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("RebootAfterInstallation")]
        public bool RebootAfterInstallation
        {
            get { return Package.RequiresImmediateReboot; }
            set
            {
                if (Package.RequiresImmediateReboot == value)
                {
                    return;
                }

                Package.RequiresImmediateReboot = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("Synopsis")]
        public string Synopsis
        {
            get { return Package.Synopsis; }
            set
            {
                if (Package.Synopsis == value)
                {
                    return;
                }

                Package.Synopsis = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("Description")]
        public string Description
        {
            get { return Package.Description; }
            set
            {
                if (Package.Description == value)
                {
                    return;
                }

                Package.Description = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("ReleaseNotes")]
        public string ReleaseNotes
        {
            get { return Package.ReleaseNotes; }
            set
            {
                if (Package.ReleaseNotes == value)
                {
                    return;
                }

                Package.ReleaseNotes = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("AutoIncrementVersion")]
        public AutoIncrementVersionNumberViewModel AutoIncrementVersion
        {
            // The model and view enums are translated in both directions. Any member missing from
            // the switch arms maps to None.
            get { return ConvertAutoIncrementField(Package.AutoIncrementVersion); }
            set
            {
                if (ConvertAutoIncrementField(Package.AutoIncrementVersion) == value)
                {
                    return;
                }

                Package.AutoIncrementVersion = ConvertAutoIncrementField(value);
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("Runtime")]
        public bool Runtime
        {
            get { return Package.Runtime; }
            set
            {
                if (Package.Runtime == value)
                {
                    return;
                }

                Package.Runtime = value;
                RaisePropertyChanged();
            }
        }

        [PropertyPaneLocalization("StoreProduct")]
        public bool StoreProduct
        {
            get { return Package.StoreProduct; }
            set
            {
                if (Package.StoreProduct == value)
                {
                    return;
                }

                Package.StoreProduct = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        public IReadOnlyDictionary<string, Object> PluginProperties => _pluginProperties;

        /// <summary>
        /// The dictionary is updated before the model. A name that matches no configuration option
        /// still gets a dictionary entry, but leaves the model unchanged.
        /// </summary>
        public void SetPluginPropertyValue(string name, object value)
        {
            _pluginProperties[name] = value;
            SetModelPluginProperty(name, value);
        }

        private void SetModelPluginProperty(string name, object value)
        {
            var opt = Model.PluginConfigurationOptions.FirstOrDefault(o => o.Definition.Name == name);
            opt?.Value.SetValue(value);
        }

        public object GetPluginPropertyValue(string name)
        {
            // Reading a name the dictionary doesn't hold throws KeyNotFoundException, because the
            // indexer is used instead of TryGetValue.
            return PluginProperties[name];
        }

        public IConfigurationOption GetConfigurationOption(string name)
            => Model.PluginConfigurationOptions.FirstOrDefault(o => o.Definition.Name == name);

        public void AddRelationship(IPackage package, Relation relation)
        {
            // The new relationship pins the other package at its current Version with an Exact
            // constraint. Constraint is set again after creation, alongside Package and Relation.
            var rel = _packageRelationshipFactory(package.PackageName, Constraint.Exact, package.Version);
            rel.Package = package;
            rel.Constraint = Constraint.Exact;
            rel.Relation = relation;
            Package.AddPackageRelationship(rel);
        }

        public void AddRelationship(IPackageRelationship packageRelationship)
        {
            Package.AddPackageRelationship(packageRelationship);
        }

        public void RemoveRelationship(IPackage package)
        {
            // Only the first relationship whose Package is this exact package is removed. If none
            // matches, nothing happens.
            var packageRelationship = Package.PackageRelationships.FirstOrDefault(x => x.Package == package);
            if (packageRelationship != null)
            {
                Package.RemovePackageRelationship(packageRelationship);
            }
        }
        public void SetCustomExecutes(IList<ICustomExecute> customExecutes)
        {
            Package.CustomExecutes = customExecutes;
        }

        public override IEnumerable SelectChildren(object item)
        {
            return PackageRelationships;
        }

        /// <summary>
        /// A missing name falls back to ComputedPackageName. A missing synopsis then copies the
        /// name, so both gaps get filled even when both are null.
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
            if (Package.PackageName == null)
            {
                Package.PackageName = Package.ComputedPackageName;
            }

            if (Package.Synopsis == null)
            {
                Package.Synopsis = Package.PackageName;
            }
        }

        private string GetCategoryDisplayText(IPackage package)
        {
            return _predefinedCategories.FirstOrDefault(c => String.Equals(package.Section, c.SectionValue, StringComparison.OrdinalIgnoreCase))?.DisplayText
                    ?? package.Section;
        }

        private string ConvertToSectionValue(string categoryDisplayText)
        {
            return _predefinedCategories.FirstOrDefault(c => String.Equals(categoryDisplayText, c.DisplayText, StringComparison.OrdinalIgnoreCase))?.SectionValue
                    ?? categoryDisplayText;
        }

        /// <summary>
        /// An unlisted model value falls into the discard arm and shows as None.
        /// </summary>
        private static AutoIncrementVersionNumberViewModel ConvertAutoIncrementField(AutoIncrementVersionNumber value)
        {
            return value switch
            {
                AutoIncrementVersionNumber.Update => AutoIncrementVersionNumberViewModel.Update,
                AutoIncrementVersionNumber.Build => AutoIncrementVersionNumberViewModel.Build,
                AutoIncrementVersionNumber.None => AutoIncrementVersionNumberViewModel.None,
                _ => AutoIncrementVersionNumberViewModel.None,
            };
        }

        /// <summary>
        /// The reverse mapping also ends in a discard arm, so an unlisted view value is written to
        /// the model as None.
        /// </summary>
        private static AutoIncrementVersionNumber ConvertAutoIncrementField(AutoIncrementVersionNumberViewModel value)
        {
            return value switch
            {
                AutoIncrementVersionNumberViewModel.Update => AutoIncrementVersionNumber.Update,
                AutoIncrementVersionNumberViewModel.Build => AutoIncrementVersionNumber.Build,
                AutoIncrementVersionNumberViewModel.None => AutoIncrementVersionNumber.None,
                _ => AutoIncrementVersionNumber.None,
            };
        }

        /// <summary>
        /// Relationship view models follow the package's parent, in addition to the parent they
        /// received when created.
        /// </summary>
        protected override void OnParentViewModelChanged(object parentViewModel)
        {
            base.OnParentViewModelChanged(parentViewModel);
            foreach (var packageRelationship in PackageRelationships)
            {
                packageRelationship.ParentViewModel = parentViewModel;
            }
        }
        /// <summary>
        /// Model-side Version changes are re-announced through the dispatcher's BeginInvoke, so the
        /// notification is queued rather than raised inside the model's event.
        /// </summary>
        private void VersionChanged(object s, PropertyChangedEventArgs e)
        {
            _dispatcherService.BeginInvoke(() => RaisePropertiesChanged(nameof(Version)));
        }
    }
}
