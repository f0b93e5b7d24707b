using System;
using System.Collections.ObjectModel;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>Manages information for an installed or available product</summary>
    public interface IProduct
    {
        /// <summary>Product description</summary>
        string Description { get; }

        /// <summary>Product Id (unique identifier)</summary>
        string Id { get; }

        /// <summary>Provides information about the product's installer location</summary>
        ILocation Location { get; }

        /// <summary>User hidden product name</summary>
        string Name { get; }

        /// <summary>Visible (non-unique) identifier</summary>
        Guid UpgradeCode { get; }

		/// <summary>IsPatch</summary>
		bool IsPatch { get; }

		/// <summary> Information about patch details or brief name of patched product</summary>
		string ExtraFlavorInfo { get; }

        /// <summary>Version</summary>
        Version Version { get; }

        /// <summary>Captures the flavors associated with this product</summary>
        ReadOnlyCollection<IProductFlavor> Flavors { get; }

        /// <summary>Set the path to the installer</summary>
        void SetInstallerPath(string path);
    }
}
