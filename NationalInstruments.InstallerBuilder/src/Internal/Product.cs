using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Provides an abstraction to the Products. 
    /// </summary>
    class Product : IProduct
    {
        #region Private and Internal variables

        /// <summary>
        /// Stores the index of the product.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// Stores the ID of the product.
        /// </summary>
        internal string _id = null;

        /// <summary>
        /// Stores the name of the product.
        /// </summary>
        private string _name = null;

        /// <summary>
        /// Stores the description of the product.
        /// </summary>
        private string _description = null;

        /// <summary>
        /// Stores the upgrade code of the product.
        /// </summary>
        private Guid _upgradeCode = Guid.Empty;

        /// <summary>
        /// Stores the product version.
        /// </summary>
        private Version _version = MdfHelper.EmptyVersion;

        /// <summary>
        /// Stores a list of flavors.
        /// </summary>
        internal List<IProductFlavor> _flavors = null;

        /// <summary>
        /// Determines whether the basic product information was initialized.
        /// </summary>
        private bool _basicInformationInitialized = false;

        /// <summary>
        /// Determines whether the flavor information was initialized.
        /// </summary>
        private bool _flavorsInitialized = false;

        /// <summary>
        /// Determines whether the IsPatch property was queried.
        /// </summary>
        private bool _isPatchPropertyQueried = false;

        /// <summary>
        /// Determines whether the product is a patch or not. 
        /// </summary>
        private bool _isPatch = false;

        /// <summary>
        /// Stores product location information.
        /// </summary>
        private ILocation _location;

        /// <summary>
        /// Stores the extra flavor information.
        /// </summary>
        private string _extraFlavorInfo = null;

        /// <summary>
        /// Determines whether the upgrade code information was retrieved.
        /// </summary>
        private bool _upgradeCodeEnabled = false;

        #endregion Private and Internal variables

        #region Constructors

        /// <summary>
        /// Don't allow the default ctor.
        /// </summary>
        private Product()
        { }

        /// <summary>
        /// Initializes a new instance of the Product class with the specified product index.
        /// </summary>
        /// <param name="index">The index of the product.</param>
        internal Product(int index)
        {
            // A non-negative index lets the lazy getters resolve the ID through the native
            // sequencer. Instances built by CreateDummyProduct keep -1 and carry a preset ID
            // instead.
            _index = index; 
        }
        #endregion Constructors

        #region IProduct Members

        #region Public interface

        /// <summary>
        /// Gets a value representing the index of the product. 
        /// </summary>
        internal int Index
        {
            get { return _index; }
        }
        /// <summary>
        /// Gets the id of the Product.
        /// </summary>
        public string Id 
        {
            get
            {
                if (string.IsNullOrEmpty(_id))
                {
                    // The lookup runs once; after ValidateProductId stores the native ID, later
                    // reads return the cached value.
                    ValidateProductId();
                }

                return _id;
            }
        }

        /// <summary>
        /// Gets the description of the product.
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
        /// Gets the name of the product.
        /// </summary>
        public string Name
        {
            get
            {
                // Name, description and location are filled together by one native call, so
                // reading any of them loads all three.
                if (_name == null)
                {
                    ValidateBasicProductInformation();
                }

                return _name;
            }
        }

        /// <summary>
        /// Gets the product location.
        /// </summary>
        public ILocation Location 
        {
            get
            {
                // InvalidateLocation clears this field, so the next read reloads name, description
                // and location from the native side.
                if (_location == null)
                {
                    ValidateBasicProductInformation();
                }
            
                return _location;
            }
        }

        /// <summary>
        /// Gets the product's upgrade code.
        /// </summary>
        public Guid UpgradeCode 
        {
            get
            {
                // A separate flag is needed because Guid has no null state; a Guid.Empty returned
                // by the native call is still cached.
                if (_upgradeCodeEnabled == false)
                {
                    ValidateProductId();

                    _upgradeCode = NativeCallsSequencer.Sequencer.GetUpgradeCode(_id);

                    _upgradeCodeEnabled = true;
                }

                return _upgradeCode;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the product is a patch or not. 
        /// </summary>
        public bool IsPatch 
        {
            get
            {
                // bool has no unset state, so the flag records that the native answer, true or
                // false, is already cached.
                if (_isPatchPropertyQueried == false)
                {
                    ValidateProductId();

                    _isPatch = NativeCallsSequencer.Sequencer.GetIsPatch(_id);

                    _isPatchPropertyQueried = true;
                }

                return _isPatch; 
            }
        }

        /// <summary>
        /// Gets the version of the product.
        /// </summary>
        public Version Version 
        {
            get
            {
                // Only the empty version marks the value as not loaded; if the native call returns
                // an empty version, the next read calls it again.
                if (MdfHelper.IsNullOrEquals(MdfHelper.EmptyVersion, _version))
                {
                    ValidateProductId();

                    _version = NativeCallsSequencer.Sequencer.GetProductVersion(_id);
                }

                return _version;
            }
        }

        /// <summary>
        /// Gets the informaion about the product's flavors.
        /// </summary>
        public string ExtraFlavorInfo
        {
            get
            {
                // Null means not loaded. An empty string is cached like any other value, which is
                // how dummy products avoid the native call.
                if (_extraFlavorInfo == null)
                {
                    ValidateProductId();

                    _extraFlavorInfo = NativeCallsSequencer.Sequencer.GetExtraFlavorInformation(_id);
                }

                return _extraFlavorInfo;
            }
        }

        /// <summary>
        /// Gets a read-only list of flavors for a product.
        /// </summary>
        public ReadOnlyCollection<IProductFlavor> Flavors
        {
            get
            {
                if (_flavors == null)
                {
                    // The list must exist before ValidateFlavorInformation runs, because that
                    // method appends to it rather than creating it.
                    _flavors = new List<IProductFlavor>();

                    ValidateFlavorInformation();

                }

                return _flavors.AsReadOnly();
            }
        }

        #endregion Public interface

        #region Internal interface

        /// <summary>
        /// Validates if the flavor information (root product flavors) is available.
        ///  </summary>
        private void ValidateFlavorInformation()
        {
            // Runs before the flag check so the product ID is available for the count query below.
            ValidateProductId();

            if (_flavorsInitialized == false)
            {
                // Flavors are addressed by position: each ProductFlavor keeps its index and
                // queries its details later. A count of 0 leaves the list empty.
                int count = NativeCallsSequencer.Sequencer.GetProductFlavorCount(_id);

                for (int i = 0; i < count; i++)
                {
                    ProductFlavor flavor = new ProductFlavor(this, i);
                    _flavors.Add(flavor);
                }

                // Set only after the loop, so an exception from the native calls leaves the flag
                // false.
                _flavorsInitialized = true;
            }
        }

        #endregion Internal interface
        #endregion IProduct Members

        #region Internal methods
        /// <summary>
        /// Verifies if the product id is present
        /// </summary>
        private void ValidateProductId()
        {
            // Resolves only when no ID is set yet; an ID given up front, as in CreateDummyProduct,
            // is never overwritten.
            if (_id == null)
            {
                // A negative index means there is nothing to look up, and _id stays null.
                if (_index >= 0)
                {
                    // The cast to uint is valid because the index is non-negative here.
                    _id = NativeCallsSequencer.Sequencer.GetProductIdByIndex((uint)Index);

                    if (_id == null)
                    {
                        throw new NullReferenceException("Product id is null.");
                    }
                }
            }
        }

        /// <summary>
        /// Validates the basic product information accordingly
        /// with the scenario.
        /// </summary>
        private void ValidateBasicProductInformation()
        {
            ValidateProductId();

            if (_basicInformationInitialized == false)
            {
                // The three out values are written together by this single call.
                NativeCallsSequencer.Sequencer.GetProductInformation(_id, 
                    out _name, out _description, out _location);

                _basicInformationInitialized = true;
            }
        }

        #endregion Internal methods

        #region Public methods

        /// <summary>
        /// Sets the directory path to the collection of files 
        /// that belongs to the current product.
        /// </summary>
        /// <param name="path">Where the product's files are located.</param>
        public void SetInstallerPath(string path)
        {
            Validator.ThrowIfNullArgument(path, "path");
            Validator.ThrowIfEmptyString(path, "path");

            // Ensures _id is resolved before the native side receives this product.
            ValidateProductId();

            NativeCallsSequencer.Sequencer.SetDistributionPath(this, path);
        }

        #endregion Public methods

        internal void InvalidateLocation()
        {
            // Only the flag and location are reset. Name and description keep their values until
            // the next Location read triggers a reload, which overwrites them as well.
            _basicInformationInitialized = false;
            _location = null;
        }

        internal static Product CreateDummyProduct(
            string id, 
            string name, 
            string description, 
            Version version, 
            Guid upgradeCode)
        {
            // With index -1 and the load flags set, the getters return these values without native
            // calls. For example, Flavors yields an empty list because _flavorsInitialized is
            // already true. IsPatch is not preset, so reading it still calls the native side with
            // the given ID.
            return new Product()
            {
                _id = id,
                _name = name,
                _description = description,
                _version = version,
                _upgradeCode = upgradeCode,
                _location = InstallerLocation.CreateDummyLocation(),
                _basicInformationInitialized = true,
                _flavorsInitialized = true,
                _extraFlavorInfo = "",
                _upgradeCodeEnabled = true,
            };
        }
    }
}
