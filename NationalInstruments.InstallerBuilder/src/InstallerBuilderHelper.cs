using System.Collections.ObjectModel;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// The InstallerBuilderHelper class exposes static functions that perform operations that are
    /// not specific to Windows Installer (MSI) or Measurement and Automation System (MAX).
    /// </summary>
    public static class InstallerBuilderHelper
    {
        #region MDF Option

        /// <summary>
        /// Gets or sets a value indicating whether an installer will duplicate installers during a post-processing routine.
        /// </summary>
        public static bool CacheSelectedInstallers
        {
            get
            {
                // Every read fetches the option from the native layer and overwrites the internal
                // field, so the field is only a copy.
                _cacheSelectedInstallersInternal = NativeCallsSequencer.Sequencer.GetMdfOptions(MdfOption.CacheProductsAtInstall);
                return _cacheSelectedInstallersInternal;
            }
            set
            {
                // Compares against the freshly read native value. Both install-time and
                // disk-prompt caching are set together, but the getter reads only the install-time
                // option.
                if (CacheSelectedInstallers != value)
                {
                    _cacheSelectedInstallersInternal = value;
                    NativeCallsSequencer.Sequencer.SetMdfOptions(MdfOption.CacheProductsAtInstall, value);
                    NativeCallsSequencer.Sequencer.SetMdfOptions(MdfOption.CacheProductsAtDiskPrompt, value);
                }
            }
        }

        internal static bool _cacheSelectedInstallersInternal;

        #endregion

        #region NI Products

        /// <summary>
        /// The NI products that are installed on the machine.
        /// MSI must be installed for this function to produce valid information.
        /// The information is cached in memory, so it should not be called repeatedly.  Instead, call
        /// it once and then perform any filtering operations on the returned collection.
        /// </summary>
        public static ReadOnlyCollection<IProduct> InstalledNIProducts
        {
            get
            {
                // The product cache is refreshed on every read, so each access pays for a full
                // scan.
                NativeCallsSequencer.Sequencer.CacheNIProducts();
                return NativeCallsSequencer.Sequencer.GetNIProducts();
            }
        }

        /// <summary>
        /// Gets an installed product from the current machine by its ID.
        /// </summary>
        /// <param name="productId">The ID of the product to return.</param>
        /// <returns>An IProduct.  If no product exists with the given ID, it returns null.</returns>
        public static IProduct GetInstalledProductById(string productId)
        {
            Validator.ThrowIfNullArgument(productId, "productId");
            IProduct outProduct = null;

            // Reads the current cache without refreshing it. The loop does not stop at a match, so
            // when ids repeat, the last product enumerated is returned.
            foreach (IProduct product in NativeCallsSequencer.Sequencer.GetNIProducts())
            {
                if (product.Id == productId)
                {
                    outProduct = product;
                }
            }

            if (outProduct == null)
            {
                Validator.ThrowProductNotFound(productId.ToString(), null);
            }

            return outProduct;
        }

        /// <summary>
        /// Gets an installed product from the current machine by its name.
        /// </summary>
        /// <param name="productName">The name of the product to return.</param>
        /// <returns>An IProduct.  If no product exists with the given name, it returns null.</returns>
        public static IProduct GetInstalledProductByName(string productName)
        {
            Validator.ThrowIfNullArgument(productName, "productName");
            Validator.ThrowIfEmptyString(productName, "productName");
            IProduct outProduct = null;

            foreach (IProduct product in NativeCallsSequencer.Sequencer.GetNIProducts())
            {
                // Exact, case-sensitive name match. As with the id lookup, the last match wins.
                if (product.Name == productName)
                {
                    outProduct = product;
                }
            }

            if (outProduct == null)
            {
                Validator.ThrowProductNotFound(productName, null);
            }

            return outProduct;
        }

        /// <summary>
        /// Gets a flavor of an installed product from the current machine by their IDs.
        /// </summary>
        /// <param name="productId">The ID of the product.</param>
        /// <param name="flavorId">The ID of the product flavor to return.</param>
        /// <returns>An IProductFlavor.  If no flavor exists with the given ID, it returns null.</returns>
        internal static IProductFlavor GetInstalledProductById(string productId, string flavorId)
        {
            IProductFlavor outProductFlavor = null;

            // Unlike the product lookups, the flavor search stops at the first matching id.
            IProduct hostProduct = GetInstalledProductById(productId);

            if (hostProduct != null)
            {
                foreach (IProductFlavor flavor in hostProduct.Flavors)
                {
                    if (flavor.Id == flavorId)
                    {
                        outProductFlavor = flavor;
                        break;
                    }
                }
            }

            return outProductFlavor;
        }

        #endregion
    }
}
