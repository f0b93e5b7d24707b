/*
 * Presents an on-disk installer product through a single installation behavior that stands for the
 * product's CheckBoxDisabled and Preselect flags. The constructor derives the behavior from the
 * flags once, then adds it to the property pane after the base entries. Later edits go through the
 * POCO bindable setter, which calls OnInstallationBehaviorChanged to write both flags back. Path,
 * ShortDescription and Section read straight from the model.
 */
using Autofac.Features.Indexed;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Docking;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	[POCOViewModel]
	public class OnDiskInstallerProductViewModel : ProductViewModel, IOnDiskInstallerProductViewModel
	{
		public delegate IOnDiskInstallerProductViewModel Factory(IFeedViewModel parent, IProduct product);

		private readonly IOnDiskInstallerProduct _onDiskInstallerProduct;
		/// <summary>
		/// The constructor writes this field directly, so loading the initial behavior does not run
		/// the change callback or rewrite the model's flags.
		/// </summary>
		private InstallationBehavior _installationBehavior;

		[PropertyPaneLocalization("InstallationBehavior")]
		[BindableProperty(OnPropertyChangedMethodName = nameof(OnInstallationBehaviorChanged))]
		public virtual InstallationBehavior InstallationBehavior
		{
			get { return _installationBehavior; }
			set { _installationBehavior = value; }
		}

		public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.OnDiskInstallerProduct);

		public OnDiskInstallerProductViewModel(IFeedViewModel parent, IProduct model, ILogger logger, IDispatcherService dispatcherService)
			: base(parent, model, dispatcherService)
		{
			// The model is held under its installer interface because the flag mapping and the
			// Path, ShortDescription and Section getters need its members.
			_onDiskInstallerProduct = model as IOnDiskInstallerProduct;
			_installationBehavior = GetInstallationBehavior(_onDiskInstallerProduct, logger);

			AddPropertyPaneDefinitions();
		}

		public string Path => _onDiskInstallerProduct.Path;

		public string ShortDescription => _onDiskInstallerProduct.ShortDescription;

		public string Section => _onDiskInstallerProduct.Section;

		private void AddPropertyPaneDefinitions()
		{
			PropertiesPaneProperties.AddRange(new PropertyDefinition[]
			{
				PropertyDefinition.Create(nameof(InstallationBehavior))
			});
		}

		/// <summary>
		/// AlwaysInstall sets the check box disabled and preselected. CheckedByDefault sets it
		/// enabled and preselected. UncheckedByDefault sets it enabled and not preselected. Any
		/// other value leaves both flags unchanged.
		/// </summary>
		protected virtual void OnInstallationBehaviorChanged()
		{
			switch (InstallationBehavior)
			{
				case InstallationBehavior.AlwaysInstall:
					_onDiskInstallerProduct.CheckBoxDisabled = true;
					_onDiskInstallerProduct.Preselect = true;
					break;

				case InstallationBehavior.CheckedByDefault:
					_onDiskInstallerProduct.CheckBoxDisabled = false;
					_onDiskInstallerProduct.Preselect = true;
					break;

				case InstallationBehavior.UncheckedByDefault:
					_onDiskInstallerProduct.CheckBoxDisabled = false;
					_onDiskInstallerProduct.Preselect = false;
					break;
			}
		}

		/// <summary>
		/// This reverses the mapping above. The fourth pair, a disabled check box that is not
		/// preselected, could never install. For example, CheckBoxDisabled=true with
		/// Preselect=false falls through all three branches, is logged, and yields
		/// UncheckedByDefault. The model's flags are not changed here.
		/// </summary>
		private static InstallationBehavior GetInstallationBehavior(IPackageInstallerProduct product, ILogger logger)
		{
			if (product.CheckBoxDisabled && product.Preselect)
			{
				return InstallationBehavior.AlwaysInstall;
			}
			else if (!product.CheckBoxDisabled && product.Preselect)
			{
				return InstallationBehavior.CheckedByDefault;
			}
			else if (!product.CheckBoxDisabled && !product.Preselect)
			{
				return InstallationBehavior.UncheckedByDefault;
			}

			// The message shows the enum value's Display attribute name rather than its
			// identifier.
			var uncheckedByDefault = InstallationBehavior.UncheckedByDefault.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>()
									 .Name;

			logger.Info($"Cannot create Package Installer Product that will never install. Changing installation behavior to {uncheckedByDefault}");

			return InstallationBehavior.UncheckedByDefault;

		}
	}
}
