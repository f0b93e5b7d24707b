using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Provides an abstraction to the ProductFlavor.
    /// </summary>
    class ProductFlavor : IProductFlavor
    {
        #region Private variables

        /// <summary>
        /// Stores the index of the product flavor.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// Determines whether the basic product information was initialized.
        /// </summary>
        private bool _basicInformationInitialized = false;

        /// <summary>
        /// Stores the version of the product flavor.
        /// </summary>
        private string _version = null;

        /// <summary>
        /// Stores the flavor ID.
        /// </summary>
        internal string _flavorId = null;

        /// <summary>
        /// Determines whether the product flavor is visible for deployment or not.
        /// </summary>
        private bool _isVisibleForDeployment = false;

        /// <summary>
        /// Stores the display name.
        /// </summary>
        private string _displayName = null;

        /// <summary>
        /// Stores the product flavor description.
        /// </summary>
        private string _description = null;

        /// <summary>
        /// Determines whether it is required to activate the product flavor.
        /// </summary>
        private bool _requiresActivation = false;

        /// <summary>
        /// Stores the media cost in megabytes.
        /// </summary>
        private uint _mediaCost = 0;

        /// <summary>
        /// Determines whether the runtime flavor shows up in the RuntimeProducts listing
        /// </summary>
        internal bool _excludeRuntime = false;

        /// <summary>
        /// Stores the product.
        /// </summary>
        private IProduct _product = null;

        /// <summary>
        /// Stores the collection of hard dependencies.
        /// </summary>
        private List<IProductFlavor> _dependecies = null;

        /// <summary>
        /// Stores the collection of soft dependencies.
        /// </summary>
        private List<ISoftDependency> _softDependecies = null;

        #endregion Private variables

        #region Constructors

        /// <summary>
        /// Don't allow the default ctor.
        /// </summary>
        private ProductFlavor()
        { }

        /// <summary>
        /// Initializes a new instance of the ProductFlavor class with the specified product.
        /// </summary>
        /// <param name="product">The root product of the flavor.</param>
        internal ProductFlavor(IProduct product)
        {
            // Every flavor needs its root product, because detail lookups use that product's ID.
            Validator.ThrowIfNullArgument(product, "product");
            _product = product;
        }

        /// <summary>
        /// Initializes a new instance of the ProductFlavor class 
        /// with the specified product index and flavor index.
        /// </summary>
        /// <param name="product">The root product of the flavor.</param>
        /// <param name="index">The index of the product flavor.</param>
        public ProductFlavor(IProduct product, int index) : this(product)
        {
            // A non-negative index enables native lookups. With -1,
            // ValidateBasicProductInformation does nothing and the fields keep their defaults.
            _index = index;
        }
        #endregion Constructors

        #region Public interface

        /// <summary>
        /// Gets/sets the version of the product flavor.
        /// </summary>
        public string Version 
        {
            get { return _version; } 
            set
            {
                // The setter triggers the one-time native load first. That load does not write
                // _version, so the value assigned here is kept. The getter never loads and returns
                // null until a value is set.
                ValidateBasicProductInformation();
                _version = value;
            }
        }

        /// <summary>
        /// Gets the root product for the flavor. 
        /// </summary>
        public IProduct Product
        {
            get { return _product; }
        }

        /// <summary>
        /// Gets the flavor ID.
        /// </summary>
        public string Id 
        {
            get
            {
                // A null ID triggers the load. A preset ID, as in CreateDummyProductFlavor, is
                // returned without a native call.
                if (_flavorId == null)
                {
                    ValidateBasicProductInformation();
                }

                return _flavorId;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the flavor should progress from runtime into the
        /// RuntimeProductList element
        /// </summary>
        public bool ExcludeFromRuntimeProductsList
        {
            get
            {
                // Booleans have no unset state, so the shared initialization flag decides whether
                // to load. The same check guards the other bool and numeric properties below.
                if (_basicInformationInitialized == false)
                {
                    ValidateBasicProductInformation();
                }
                return _excludeRuntime;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the product flavor is visible for deployment or not.
        /// </summary>
        public bool IsVisibleForDeployment
        {
            get
            {
                if (_basicInformationInitialized == false)
                {
                    ValidateBasicProductInformation();
                }
                return _isVisibleForDeployment;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName 
        {
            get
            {
                // Display name and description arrive in the same native call as the other flavor
                // fields.
                if (_displayName == null)
                {
                    ValidateBasicProductInformation();
                }
                return _displayName;
            }
        }

        /// <summary>
        /// Gets the product flavor description.
        /// </summary>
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

        /// <summary>
        /// Gets a value indicating whether it's required to activate the product flavor.
        /// </summary>
        public bool RequiresActivation 
        {
            get
            {
                if (_basicInformationInitialized == false)
                {
                    ValidateBasicProductInformation();
                }
                return _requiresActivation;
            }
        }

        #endregion Public interface

        #region Internal interface

        /// <summary>
        /// Gets a value representing the index of the product flavor. 
        /// </summary>
        internal int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Gets the media cost the for the digital media in megabytes.
        /// </summary>
        public uint MediaCostInMegaBytes 
        {
            get
            {
                // A cached cost of 0 is a valid value, not a marker for "not loaded".
                if (_basicInformationInitialized == false)
                {
                    ValidateBasicProductInformation();
                }

                return _mediaCost;
            }
        }    

        /// <summary>
        /// Gets a read-only list of other flavors that the current product depends on.
        /// </summary>
        public ReadOnlyCollection<IProductFlavor> Dependecies 
        {
            get
            {
                if (_dependecies == null)
                {
                    // Resolved once through the native sequencer and cached; the flavor passes
                    // itself as the subject of the lookup.
                    _dependecies = NativeCallsSequencer.Sequencer.InitializeDependencies(this);
                }

                return _dependecies.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a read-only list of soft dependencies of the current product.
        /// </summary>
        public ReadOnlyCollection<ISoftDependency> SoftDependecies 
        {
            get
            {
                if (_softDependecies == null)
                {
                    // Resolved once through the native sequencer and cached, like the hard
                    // dependencies.
                    _softDependecies = NativeCallsSequencer.Sequencer.InitializeSoftDependencies(this);
                }

                return _softDependecies.AsReadOnly();
            }
        }

        #endregion Internal interface

        #region Internal methods
        /// <summary>
        /// Validates the basic product information accordingly
        /// with the scenario.
        /// </summary>
        private void ValidateBasicProductInformation()
        {
            // Flavors without a native index, such as dummies, skip loading entirely.
            if (_index >= 0)
            {
                // Throws when no root product is set, because the query below needs the product's
                // ID.
                ValidateProduct();

                if (_basicInformationInitialized == false)
                {
                    // One native call fills every cached field. Reading Product.Id may itself
                    // trigger the product's ID lookup first.
                    NativeCallsSequencer.Sequencer.GetFlavorInformation(this.Product.Id.ToString(), 
                                                                        Index,
                                                                        out _flavorId, 
                                                                        out _isVisibleForDeployment, 
                                                                        out _displayName, 
                                                                        out _description,
                                                                        out _requiresActivation,
                                                                        out _mediaCost,
                                                                        out _excludeRuntime);

                    // Set only after the call returns, so a failing call is attempted again on the
                    // next access.
                    _basicInformationInitialized = true;
                }
            }
        }

        #endregion Internal methods

        #region Private methods

        /// <summary>
        /// Checks if the product is null.
        /// </summary>
        private void ValidateProduct()
        {
            Validator.ThrowIfNullArgument(_product, "Product");
        }


        #endregion Private methods

        internal static ProductFlavor CreateDummyProductFlavor(
            string id, 
            string name, 
            string description, 
            Version version, 
            Guid upgradeCode,
            string flavorId)
        {
            // Uses the private constructor, so _index stays -1 and no native lookup ever happens.
            // Only the ID and the dummy product are set, and the other getters return their
            // defaults.
            return new ProductFlavor()
            {
                _product = NationalInstruments.InstallerBuilder.Internal.Product.CreateDummyProduct(id, name, description, version, upgradeCode),
                _flavorId = flavorId,
            };
        }
    }
}
