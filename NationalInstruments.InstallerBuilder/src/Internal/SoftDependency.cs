/*
 * A soft dependency of a product flavor. It is identified by its parent flavor and an index, and
 * it loads its details lazily through native calls. The name, description, key and dependency
 * product id are fetched together in one call the first time any of them is needed. The dependency
 * product and the core part upgrade code are each looked up separately on first use and then
 * cached.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.InstallerBuilder;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class SoftDependency : ISoftDependency
    {
        /// <summary>
        /// Leaves _index at -1, so no native lookup of the basic information will ever run for such
        /// an instance.
        /// </summary>
        internal SoftDependency()
        {
        }

        internal SoftDependency(IProductFlavor productFlavor, int index)
        {
            Validator.ThrowIfNullArgument(productFlavor, "productFlavor");
            _index = index;
            _productFlavor = productFlavor;
        }

        public IProduct DependencyProduct
        {
            get
            {
                // If the installed-product lookup returns null, the field stays null and the
                // lookup is tried again on the next access.
                if (_dependencyProduct == null)
                {
                    ValidateDependencyProductInformation();
                }
                return _dependencyProduct;
            }
        }

        private void ValidateDependencyProductInformation()
        {
            ValidateBasicProductInformation();
            if (_dependencyProductId != null)
            {
                // Runs only when an id is known, either from the native call or preset by a
                // subclass.
                _dependencyProduct = InstallerBuilderHelper.GetInstalledProductById(_dependencyProductId);
            }
        }

        public IProductFlavor Parent
        {
            get
            {
                return _productFlavor;
            }
        }

        public IProduct Product
        {
            get
            {
                return _productFlavor.Product;
            }
        }

        public string Name
        {
            get
            {
                // A null name after the one-time fetch does not trigger another fetch, because the
                // flag below stops it.
                if (_dependencyName == null)
                {
                    ValidateBasicProductInformation();
                }
                return _dependencyName;
            }
        }

        public string Description
        {
            get
            {
                if (_description == null)
                {
                    ValidateBasicProductInformation();
                }
                return _description;
            }
        }

        private void ValidateBasicProductInformation()
        {
            // A negative index marks an instance whose details did not come from the native
            // lookup, so the fields keep whatever values they were given.
            if (_index < 0)
            {
                return;
            }

            if (!_basicInformationInitialized)
            {
                // One native call fills all four fields at once, keyed by the product id, the
                // parent flavor id and the index.
                NativeCallsSequencer.Sequencer.GetProductSoftDependencyInformation(Product.Id.ToString(), Parent.Id, _index, out _dependencyProductId, out _description, out _dependencyName, out _dependencyKey);
                _basicInformationInitialized = true;
            }
        }

        public string DependencyKey
        {
            get
            {
                if (_dependencyKey == null)
                {
                    ValidateBasicProductInformation();
                }
                return _dependencyKey;
            }
        }

        public Guid CorePartUpgradeCode
        {
            get
            {
                // A Guid cannot be null, so a separate flag records whether the value has been
                // fetched.
                if (!_corePartUpgradeCodeInitialized)
                {
                    _corePartUpgradeCode = NativeCallsSequencer.Sequencer.GetCorePartUpgradeCode(this);
                    _corePartUpgradeCodeInitialized = true;
                }
                return _corePartUpgradeCode;
            }
        }

        private static List<IProductFlavor> _listOfFlavors = new List<IProductFlavor>();

        // Instance variables
        private string _dependencyKey;
        private IProductFlavor _productFlavor;
        private string _description;
        internal string _dependencyName;
        internal string _dependencyProductId;

        internal int _index = -1;

        private bool _basicInformationInitialized = false;
        private IProduct _dependencyProduct;
        internal Guid _corePartUpgradeCode;
        internal bool _corePartUpgradeCodeInitialized = false;
    }
}
