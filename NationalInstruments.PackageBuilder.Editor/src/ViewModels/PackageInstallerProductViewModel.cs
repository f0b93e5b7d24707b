/*
 * Presents a package as a package-installer product whose installation behavior stands for the
 * product's CheckBoxDisabled and Preselect flags. The constructor derives the behavior from those
 * flags, assigns the property and appends it to the property pane after the base class's entries.
 * OnInstallationBehaviorChanged writes the matching flag pair back to the product.
 */
using Autofac.Features.Indexed;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	[POCOViewModel]
	public class PackageInstallerProductViewModel : PackageProductViewModel, IPackageInstallerProductViewModel
	{
		public delegate IPackageInstallerProductViewModel Factory(IFeedViewModel parent, IPackageProduct product);

		private readonly IPackageInstallerProduct _product;

		[PropertyPaneLocalization("InstallationBehavior")]
		public virtual InstallationBehavior InstallationBehavior { get; set; }
		
		/// <summary>
		/// Each read builds a new ObjectDescription instead of returning a stored one.
		/// </summary>
		public override ObjectDescription ObjectDescription => new ObjectDescription(SelectableObjectType.PackageInstallerProduct);

		public PackageInstallerProductViewModel(IFeedViewModel parent, IPackageProduct product, ISolutionProvider solutionProvider, ILogger logger, IDispatcherService dispatcherService)
			: base(parent, product, solutionProvider, dispatcherService)
		{
			// The direct cast requires an IPackageInstallerProduct and throws InvalidCastException
			// for any other package product.
			_product = (IPackageInstallerProduct) product;
			InstallationBehavior = GetInstallationBehavior(_product, logger);
			AddPropertyPaneDefinitions();

		}
		
		private void AddPropertyPaneDefinitions()
		{
			PropertiesPaneProperties.AddRange(new PropertyDefinition[]
			{
				PropertyDefinition.Create(nameof(InstallationBehavior))
			});
		}

		/// <summary>
		/// Each known behavior sets both flags together. For example, CheckedByDefault gives
		/// CheckBoxDisabled=false and Preselect=true, and an unlisted value leaves both flags as
		/// they were.
		/// </summary>
		protected virtual void OnInstallationBehaviorChanged()
		{
			switch (InstallationBehavior)
			{
				case InstallationBehavior.AlwaysInstall:
					_product.CheckBoxDisabled = true;
					_product.Preselect = true;
					break;
				case InstallationBehavior.CheckedByDefault:
					_product.CheckBoxDisabled = false;
					_product.Preselect = true;
					break;
				case InstallationBehavior.UncheckedByDefault:
					_product.CheckBoxDisabled = false;
					_product.Preselect = false;
					break;
			}
		}

		/// <summary>
		/// Only CheckBoxDisabled=true with Preselect=false misses all three branches; that pair
		/// could never install, so it is logged and reported as UncheckedByDefault.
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

			// The log text uses the Display attribute name of UncheckedByDefault, not the enum
			// identifier.
			var uncheckedByDefault = InstallationBehavior.UncheckedByDefault.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>()
									 .Name;

			logger.Info($"Cannot create Package Installer Product that will never install. Changing installation behavior to {uncheckedByDefault}");

			return InstallationBehavior.UncheckedByDefault;
		}
	}
}
