using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	/// <summary>
	/// Represents a file item in a distribution in a package builder solution in the package builder editor viewmodel layer.
	/// </summary>
	[TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
	public class DistributionFileItemViewModel : DistributionItemViewModel, IDistributionFileItemViewModel, IPluginPropertyProvider
	{
		private readonly ISolutionProvider _solutionProvider;

		private readonly Func<ISourceItem, string, IDistributionFileItem> _distributionFileItemFactory;

		private readonly Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> _nameValidatorFactory;

		private readonly Dictionary<string, object> _pluginProperties = new Dictionary<string, object>();

		private readonly IDispatcherService _dispatcherService;

		/// <summary>
		/// Initializes a new instance of the <see cref="DistributionFileItemViewModel"/> class.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="solutionProvider"></param>
		/// <param name="distributionFileItemFactory"></param>
		/// <param name="nameValidatorFactory"></param>
		/// <param name="dispatcherService"></param>
		/// <param name="parent"></param>
		public DistributionFileItemViewModel(
			IDistributionFileItem model,
			ISolutionProvider solutionProvider,
			Func<ISourceItem, string, IDistributionFileItem> distributionFileItemFactory,
			Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> nameValidatorFactory,
			IDispatcherService dispatcherService,
			ITreeNodeViewModel parent = null)
			: base(model, parent, nameValidatorFactory, dispatcherService)
		{
			// Kept as the concrete file-item type in addition to what the base class receives, for
			// access to file-specific settings.
			Model = model;
			_solutionProvider = solutionProvider;
			_distributionFileItemFactory = distributionFileItemFactory;
			_nameValidatorFactory = nameValidatorFactory;
			_dispatcherService = dispatcherService;

			CreatePropertyPaneDefinitions();
		}

		/// <inheritdoc />
		public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.Document);

		/// <summary>
		/// The destination path of the file item.
		/// </summary>
		[PropertyPaneLocalization("DestinationPath")]
		public override string DestinationPath
		{
			get => Model.DestinationRelativePath;
			set
			{
				// Compares before writing so an unchanged value raises no change notification.
				if (Model.DestinationRelativePath != value)
				{
					Model.DestinationRelativePath = value;
					RaisePropertyChanged(nameof(DestinationPath));
				}
			}
		}

		/// <summary>
		/// The source path of the file item.
		/// </summary>
		[PropertyPaneLocalization("SourceAbsolutePath")]
		public string SourceAbsolutePath => Model?.SourceItem?.AbsolutePath ?? string.Empty;

		/// <summary>
		/// An indicator of whether the file pertains to an activeX server.
		/// </summary>
		[PropertyPaneLocalization("ActiveXServer")]
		public bool ActiveXServer
		{
			get => Model.ActiveXServer;
			set
			{
				if (Model.ActiveXServer != value)
				{
					Model.ActiveXServer = value;
					RaisePropertyChanged(nameof(ActiveXServer));
				}
			}
		}

		/// <summary>
		/// An indicator of whether a program item should be created in the start menu.
		/// </summary>
		[PropertyPaneLocalization("CreateProgramItem")]
		public bool CreateProgramItem
		{
			get => Model.CreateProgramItem;
			set
			{
				if (Model.CreateProgramItem != value)
				{
					Model.CreateProgramItem = value;
					RaisePropertyChanged(nameof(CreateProgramItem));
				}
			}
		}

		/// <summary>
		/// An indicator of whether the file should be installed to the global assembly cache.
		/// </summary>
		[PropertyPaneLocalization("InstallToGac")]
		public bool InstallToGac
		{
			get => Model.InstallToGac;
			set
			{
				if (Model.InstallToGac != value)
				{
					Model.InstallToGac = value;
					RaisePropertyChanged(nameof(InstallToGac));
				}
			}
		}

		/// <summary>
		/// An indicator of whether the file should be processed during staging.
		/// </summary>
		[PropertyPaneLocalization("ProcessDuringStaging")]
		public bool ProcessDuringStaging
		{
			get => Model.ProcessDuringStaging;
			set
			{
				if (Model.ProcessDuringStaging != value)
				{
					Model.ProcessDuringStaging = value;
					RaisePropertiesChanged(nameof(ProcessDuringStaging));
				}
			}
		}

		/// <inheritdoc />
		public sealed override ObservableCollection<ITreeNodeViewModel> Children => null;

		/// <inheritdoc />
		public sealed override bool HasChildren => false;

		/// <summary>
		/// The underlying model.
		/// </summary>
		public IDistributionFileItem Model { get; }

		/// <summary>
		/// Creates a copy of this instance for insertion into the distribution editor tree.
		/// </summary>
		/// <param name="newParent">The desired parent of that new item.</param>
		/// <returns>A copy of this instance.</returns>
		public override IDistributionItemViewModel Copy(IDistributionDirectoryItemViewModel newParent)
		{
			// The copy gets a fresh model built from the same source item with an empty string as
			// the second argument, so option values and plugin settings of this item are not
			// carried over.
			return new DistributionFileItemViewModel(_distributionFileItemFactory(Model.SourceItem, string.Empty),
				_solutionProvider, _distributionFileItemFactory, _nameValidatorFactory, _dispatcherService, newParent);
		}

		/// <inheritdoc />
		public IReadOnlyDictionary<string, object> PluginProperties => _pluginProperties;

		/// <inheritdoc />
		public override bool IsCopyable => !HasShortcuts();

		/// <inheritdoc />
		public override bool IsRenamable => false;

		/// <inheritdoc />
		public void SetPluginPropertyValue(string name, object value)
		{
			// The local dictionary is updated even when no model option has this name, so a later
			// Get returns the value while the model stays unchanged.
			_pluginProperties[name] = value;
			SetModelPluginProperty(name, value);
		}

		private void SetModelPluginProperty(string name, object value)
		{
			// Only the first option with a matching definition name is set; an unknown name is
			// silently ignored.
			Model.PluginConfigurationOptions.FirstOrDefault(o => o.Definition.Name == name)?.Value.SetValue(value);
		}

		/// <inheritdoc />
		public object GetPluginPropertyValue(string name)
		{
			// Throws KeyNotFoundException for a name that was neither loaded from the model nor
			// set through SetPluginPropertyValue.
			return PluginProperties[name];
		}

		/// <inheritdoc />
		public IConfigurationOption GetConfigurationOption(string name)
		{
			return Model.PluginConfigurationOptions.FirstOrDefault(o => o.Definition.Name == name);
		}

		private bool HasShortcuts()
		{
			// Scans every shortcut in every distribution of the solution, so cost grows with
			// solution size on each IsCopyable read; a match is by reference to this exact model.
			return _solutionProvider.Solution.Distributions.SelectMany(distribution => distribution.DistributionItems)
				.OfType<IDistributionShortcutItem>().Any(shortcut => shortcut.Target == Model);
		}

		private void CreatePropertyPaneDefinitions()
		{
			// The base class must already have added a Name row, otherwise First throws; the name
			// is fixed here because IsRenamable is false.
			PropertiesPaneProperties.First(x => x.Path == nameof(Name)).IsReadOnly = true;
			PropertiesPaneProperties.Add(PropertyDefinition.Create(nameof(SourceAbsolutePath), false));

			// Staging processing is offered only when the helper does not classify the model as
			// undiscoverable.
			if (!DistributionEditorPaneUtilities.IsUnDiscoverableDirectory(Model))
			{
				PropertiesPaneProperties.Add(PropertyDefinition.Create(nameof(ProcessDuringStaging), false));
			}

			// Plugin rows are added last so they appear after the fixed rows in the pane.
			AddPluginPropertyPaneDefinitions();
		}

		private void AddPluginPropertyPaneDefinitions()
		{
			foreach (var option in Model.PluginConfigurationOptions)
			{
				// Caches each option's current value so the properties pane reads from this
				// dictionary rather than from the model; duplicate names keep the last value but
				// still add a pane row each.
				_pluginProperties[option.Definition.Name] = option.Value.GetValue();

				// Dialog-backed options get a button row that opens their dialog; all other
				// options get a plain editable row.
				if (option.Value is IDialogConfigurationOptionValues dialogOptions)
				{
					PropertiesPaneProperties.Add(
						ButtonPropertyDefinition.Create(
							option.Definition.Name,
							false,
							false,
							null,
							dialogOptions.ShowDialog,
							dialogOptions.Values));
				}
				else
				{
					PropertiesPaneProperties.Add(PropertyDefinition.Create(option.Definition.Name, false));
				}
			}
		}
	}
}
