/*
 * Builds the list of property definitions for one package, as used by the editor's properties
 * pane. The constructor stores its collaborators, creates the custom-executes button helper from
 * the package view model and the target-root mapper, and then appends definitions in a fixed
 * order. The order is: fixed fields, one entry per plugin configuration option, the Runtime and
 * StoreProduct flags, and finally the custom-executes button. Some definitions carry validation
 * lambdas that cast the edited value and return the validators' result. The plugin step also
 * writes each option's current value into the dictionary passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using static NationalInstruments.PackageBuilder.Engine.Validators;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PackagePropertyDefinitionCollection : AbstractPropertyDefinitionCollection, IPackagePropertyDefinitions
    {
        /// <summary>
        /// PackageViewModel passes its own plugin-property dictionary through this delegate. That
        /// dictionary is therefore the one filled in AddPluginOptions.
        /// </summary>
        public delegate IPackagePropertyDefinitions Factory(IPackageViewModel packageViewModel, IDictionary<String, Object> pluginProperties);

        private readonly IPackageViewModel _packageViewModel;
        private readonly CustomExecutesButton _customExecutesButton;
        private readonly IPackageArchitectureValidator _architectureValidator;
        private readonly IPredefinedPackageCategoryCollection _predefinedCategories;
        /// <summary>
        /// This dictionary is owned by the caller. It is written during construction, one key per
        /// plugin option name, and an existing key is overwritten.
        /// </summary>
        private readonly IDictionary<String, Object> _pluginProperties;

        public PackagePropertyDefinitionCollection(IPackageViewModel packageViewModel,
                                                   ITargetRootDirectoryMapper targetRootDirectoryMapper,
                                                   IDictionary<String, Object> pluginProperties,
                                                   IPackageArchitectureValidator architectureValidator,
                                                   IPredefinedPackageCategoryCollection predefinedCategories)
        {
            _packageViewModel = packageViewModel;
            _pluginProperties = pluginProperties;
            _architectureValidator = architectureValidator;
            _customExecutesButton = new CustomExecutesButton(packageViewModel, targetRootDirectoryMapper);
            _predefinedCategories = predefinedCategories;
            InitializePackagePropertyDefinitions();
        }

        /// <summary>
        /// The call order here fixes the enumeration order of the definitions. Note that
        /// AutoIncrementVersion comes between Version and DisplayVersion, although its Add method
        /// is declared after them.
        /// </summary>
        private void InitializePackagePropertyDefinitions()
        {
            AddPackageName();
            AddArchitecture();
            AddSection();
            AddVersion();
            AddAutoIncrementVersionNumber();
            AddDisplayVersion();
            AddMaintainerName();
            AddMaintainerEmail();
            AddHomepage();
            AddSynopsis();
            AddDescription();
            AddReleaseNotes();
            AddPluginOptions();
            AddRuntimeOption();
            AddStoreProductOption();
            AddCustomExecutesButton();
        }

        private void AddPackageName()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.PackageName), false, true, null));
        }

        private void AddArchitecture()
        {
            // The value is unboxed to PackageArchitecture before validation. A value of any other
            // type throws InvalidCastException.
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.Architecture), false, true, value => _architectureValidator.ValidateArchitecture((PackageArchitecture)value)));
        }

        private void AddSection()
        {
            // The combobox lists the DisplayText of each predefined category, in the collection's
            // enumeration order. The collection is editable, so text outside that list can still
            // be entered.
            var sectionDisplayItems = new ObservableCollection<string>(_predefinedCategories.Select(c => c.DisplayText));
            Definitions.Add(EditableComboboxPropertyDefinition.Create(nameof(IPackageViewModel.Section), sectionDisplayItems, false, false, null, null));
        }

        private void AddVersion()
        {
            // Versions go through the static Validate below, so leading and trailing spaces are
            // ignored when checking.
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.Version), false, false, value => PackagePropertyDefinitionCollection.Validate((String)value)));
        }

        private void AddDisplayVersion()
        {
            // The last argument, "Use Version property", is passed to
            // TextPropertyDefinition.Create alongside a check that rejects whitespace-only text.
            Definitions.Add(TextPropertyDefinition.Create(nameof(IPackageViewModel.DisplayVersion), false, true, value => ValidateNonWhiteSpaceString((String)value), "Use Version property"));
        }

        private void AddAutoIncrementVersionNumber()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.AutoIncrementVersion), false, false, null));
        }

        private void AddMaintainerName()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.MaintainerName), false, false, null));
        }

        private void AddMaintainerEmail()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.MaintainerEmail), false, false, null));
        }

        private void AddHomepage()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.Homepage), false, false, null));
        }

        private void AddSynopsis()
        {
            Definitions.Add(WrappingTextPropertyDefinition.Create(nameof(IPackageViewModel.Synopsis), false, true, null));
        }

        private void AddDescription()
        {
            Definitions.Add(MultilineTextPropertyDefinition.Create(nameof(IPackageViewModel.Description), false, true, null));
        }

        private void AddReleaseNotes()
        {
            Definitions.Add(MultilineTextPropertyDefinition.Create(nameof(IPackageViewModel.ReleaseNotes), false, true, value => ValidateNonWhiteSpaceString((String)value)));
        }

        private void AddPluginOptions()
        {
            // Each option seeds the plugin dictionary before its definition is added. That way
            // GetPluginPropertyValue can find every option name as soon as construction ends.
            foreach (var opt in _packageViewModel.Model.PluginConfigurationOptions)
            {
                var definition = opt.Definition;
                _pluginProperties[definition.Name] = opt.Value.GetValue();

                // Dialog-type options get a button definition. It carries the option's ShowDialog
                // callback, its Values and the package model. Every other option becomes a plain
                // definition that keeps the option's own read-only flag.
                if (opt.Value is IDialogConfigurationOptionValues)
                {
                    var values = (DialogConfigurationOptionValues)opt.Value;
                    Definitions.Add(ButtonPropertyDefinition.Create(definition.Name, false, definition.HideForMultiSelect, null, values.ShowDialog, values.Values, _packageViewModel.Model));
                }
                else
                {
                    Definitions.Add(PropertyDefinition.Create(definition.Name, definition.IsReadOnly, definition.HideForMultiSelect, null));
                }
            }
        }

        private void AddRuntimeOption()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.Runtime), false, false, null));
        }

        private void AddStoreProductOption()
        {
            Definitions.Add(PropertyDefinition.Create(nameof(IPackageViewModel.StoreProduct), false, false, null));
        }

        private void AddCustomExecutesButton()
        {
            Definitions.Add(_customExecutesButton.PropertyDefinition);
        }

        /// <summary>
        /// The value is trimmed first, and a null value stays null. The empty-string check runs
        /// first. The version-format check runs only if the empty check returns null, so the first
        /// non-null message wins. For example, "  1.0  " reaches both checks as "1.0".
        /// </summary>
        internal static string Validate(String value)
        {
            var trimmedVersion = value?.Trim();
            return ValidateNonEmptyString(trimmedVersion, false)
                ?? ValidateDeployableVersion(trimmedVersion);
        }
    }
}
