/*
 * Records one selected product flavor with its install options (a specific-version flag, a string
 * property table, a feature list and the soft dependencies to remove) and round-trips them through
 * project XML. The public constructors pick the flavor either as the first flavor of a product or
 * as the one passed in. Loading reads the Product child element, resolves the flavor through
 * InstallerBuilderHelper, and on failure builds a dummy flavor from the stored values and sets a
 * SerializationValidator message; the remaining fields are read only while the validator reports
 * no error. Writing passes callbacks to ProjectFileWriter so the flavor, property table and
 * removed soft dependencies get custom output and the Product property gets none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Encapsulates the details of a user-selected product to be installed or uninstalled.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The complexity of the class that uses this is in fact the reason for the code smell.")]
    public class ProductSelection : SerializableObject
    {
        /// <summary>
        /// Stays null after the internal default constructor until OnLoadObjectFromXml assigns it,
        /// and also when a product with no flavors is accepted because a serialization error is
        /// already recorded.
        /// </summary>
        internal IProductFlavor _productFlavor;
        /// <summary>
        /// Created lazily by SoftDependenciesToRemove, which is also where the null-rejecting
        /// handler gets attached.
        /// </summary>
        private ObservableCollection<ISoftDependency> _removedProducts;
        private bool _useSpecificVersion;
        /// <summary>
        /// Created lazily by PropertyTable so a selection with no properties never allocates a
        /// dictionary.
        /// </summary>
        private Dictionary<String, String> _properties;
        /// <summary>
        /// Created eagerly and exposed as is through Features; items added to it are not validated
        /// here.
        /// </summary>
        private ObservableCollection<ProductFeature> _features = new ObservableCollection<ProductFeature>();

        #region XML Constants

        private const string XmlNodeNameId = "DependencyProductId";
        /// <summary>
        /// Serves both as the property-change name and as the element name read for the flag on
        /// load.
        /// </summary>
        private const string UseSpecificVersionProperty = "UseSpecificVersion";
        
        #endregion

        #region XML Node Constants

        /// <summary>
        /// These paths are relative to the ProductSelection node and read children of the Product
        /// element written by WriteProductFlavorToXml.
        /// </summary>
        private const string XmlNodeNameProductId = "Product/Id";
        private const string XmlNodeNameProductFlavorId = "Product/FlavorId";
        private const string XmlNodeNameProductName = "Product/Name";
        private const string XmlNodeNameProductUpgradeCode = "Product/UpgradeCode";
        private const string XmlNodeNameProductDescription = "Product/Description";
        private const string XmlNodeNameProductVersion = "Product/Version";
        private const string XmlNodeNameUseSpecificVersion = "UseSpecificVersion";
        /// <summary>
        /// Path used on load; the writer produces the matching structure from the two names below.
        /// </summary>
        private const string XmlNodeNameRemoveSoftDependencyNodes = "RemovedSoftDependencies/SoftDependency";

        private const string XmlNodeNameSoftDependeciesToRemove = "RemovedSoftDependencies";
        private const string XmlNodeNameDependency = "SoftDependency";
        private const string XmlNodeNameDependencyKey = "DependencyKey";
        private const string XmlNodeNameSoftDependencyDescription = "Description";
        private const string XmlNodeNameSoftDependencyCorePartUpgradeCode = "CorePartUpgradeCode";
        private const string XmlNodeNameName = "Name";
        internal const string XmlNodeNameProductSelection = "ProductSelection";
        private const string XmlNodeNameProductFlavor = "Product";
        private const string XmlNodeNameProperties = "Properties";
        private const string XmlNodeNameProperty = "Property";
        private const string XmlNodeNameKeyAttribute = "Key";
        private const string XmlNodeNameValueAttribute = "Value";

        #endregion

        #region Messages
        /// <summary>
        /// Set on the SerializationValidator whenever the flavor can't be resolved, a stored soft
        /// dependency has no match, or loading throws.
        /// </summary>
        private const string InstallerMissingMessage = "Installer is missing.";
        /// <summary>
        /// Placeholder values that stay in use only if reading throws before they are overwritten.
        /// </summary>
        private const string UnknownMessage = "Unknown";
        #endregion

        /// <summary>
        /// Constructs a default ProductSelection
        /// </summary>
        internal ProductSelection()
        {
        }

        /// <summary>
        /// Constructor for the ProductSelection object.
        /// </summary>
        /// <param name="product"><see cref="IProduct"/></param>
        /// <exception cref="System.ArgumentNullException">If the argument is null.</exception>
        /// <exception cref="System.ArgumentException">If the argument does not have any flavors.</exception>
        public ProductSelection(IProduct product)
        {
            Validator.ThrowIfNullArgument(product, "product");
            Validator.ThrowIfNullArgument(product.Flavors, "product.Flavors");
            // An empty flavor list throws only while no serialization error is recorded; otherwise
            // construction goes on with no flavor chosen.
            if (!SerializationValidator.IsContainsError)
            {
                // We are not throwing exception on failureloading, since, we can't fix it from a GUI anyway.
                Validator.ThrowIfEmptyCollection(product.Flavors, "product.Flavors");
            }
            if (product.Flavors.Count > 0)
            {
                // The first flavor is the default choice; callers wanting another flavor use the
                // IProductFlavor constructor.
                _productFlavor = product.Flavors[0];
            }
        }

        /// <summary>
        /// Constructor for the ProductSelection object.
        /// </summary>
        /// <param name="productFlavor"><see cref="IProductFlavor"/></param>
        /// <exception cref="System.ArgumentNullException">
        /// If the argument is null or if the argument's Product and the Product's Flavors
        /// property return null.
        /// </exception>
        /// <exception cref="System.ArgumentException">If the argument does not belong to its product's flavors.</exception>
        public ProductSelection(IProductFlavor productFlavor)
        {
            Validator.ThrowIfNullArgument(productFlavor, "productFlavor");
            Validator.ThrowIfNullArgument(productFlavor.Product, "productFlavor.Product");
            // Requires the flavor's product to have at least one flavor, so a detached flavor with
            // an empty list is rejected.
            Validator.ThrowIfEmptyCollection(productFlavor.Product.Flavors, "productFlavor.Product.Flavors");
            _productFlavor = productFlavor;
        }

        /// <summary>
        /// Gets or sets the Product flavor that has been selected for installation.
        /// </summary>
        /// <remarks>
        /// <see cref="IProductFlavor"/>
        /// </remarks>
        public IProductFlavor ProductFlavor
        {
            get { return _productFlavor; }
        }

        /// <summary>
        /// The Product associated with the flavor that has been selected.
        /// </summary>
        /// <remarks>
        /// <see cref="IProduct"/>
        /// </remarks>
        public IProduct Product
        {
            get { return _productFlavor.Product; }
        }

        /// <summary>
        /// List of all the soft dependencies that should be removed from the system before installing the product.
        /// </summary>
        public IList<ISoftDependency> SoftDependenciesToRemove
        {
            get
            {
                // The handler is attached once, when the collection is first created, so every
                // later Add or Replace goes through the null check.
                if (_removedProducts == null)
                {
                    _removedProducts = new ObservableCollection<ISoftDependency>();
                    _removedProducts.CollectionChanged += OnSoftDependeciesToRemoveCollectionChanged;
                }
                return _removedProducts;
            }
        }

        /// <summary>
        /// Flag to indicate if an updated version of the product should be sought when installing this product.
        /// </summary>
        public bool UseSpecificVersion
        {
            get { return _useSpecificVersion; }
            set
            {
                if (_useSpecificVersion != value)
                {
                    _useSpecificVersion = value;
                    // Raising the event only on an actual change keeps repeated assignments of the
                    // same value silent.
                    OnPropertyChanged(UseSpecificVersionProperty);
                }
            }
        }

        /// <summary>
        /// List of all the features to be selected/deselected.
        /// </summary>
        public IList<ProductFeature> Features
        {
            // Returns the live collection, so callers add and remove features directly.
            get { return _features; }
        }

        /// <summary>
        /// Dictionary of list of properties of the product selection
        /// </summary>
        public Dictionary<String, String> PropertyTable
        {
            get
            {
                if (_properties == null)
                {
                    _properties = new Dictionary<string, string>();
                }
                return _properties;
            }
        }

        /// <summary>
        /// Throws when a null dependency is added or put in by replacement, so the collection never
        /// holds null and the writer can dereference each item.
        /// </summary>
        private void OnSoftDependeciesToRemoveCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove and Reset actions carry no new items and are not checked.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (ISoftDependency dependency in e.NewItems)
                {
                    if (dependency == null)
                    {
                        Validator.ThrowIfNullArgument(dependency, "SoftDependeciesToRemove");
                    }
                }
            }
        }

        /// <summary>
        /// Releases all resources
        /// </summary>
        /// <param name="disposing">
        /// <b>True</b>: release both managed and unmanaged resources.
        /// <b>False</b>: release unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // _disposed comes from the base class; the early return makes a second Dispose a
            // no-op.
            if (_disposed)
            {
                return;
            }
            // Unsubscribes only on an explicit dispose and only if the collection was ever
            // created.
            if (disposing && _removedProducts != null)
            {
                _removedProducts.CollectionChanged -= OnSoftDependeciesToRemoveCollectionChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads the class from the xml given
        /// </summary>
        /// <param name="node"></param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                String productFlavorId = UnknownMessage;
                String productName = UnknownMessage;
                String productFlavorProductFlavorId = UnknownMessage;
                // Guid.Empty and null stand for "not read" until the try block overwrites them.
                Guid productFlavorProductUpgradeCode = Guid.Empty;
                String productFlavorProductDescription = UnknownMessage;
                Version productFlavorProductVersion = null;
                try
                {
                    productFlavorId = ProjectFileReader.GetInnerText(node, XmlNodeNameProductId, String.Empty);
                    productName = ProjectFileReader.GetInnerText(node, XmlNodeNameProductName, String.Empty);
                    productFlavorProductFlavorId = ProjectFileReader.GetInnerText(node, XmlNodeNameProductFlavorId, String.Empty);
                    productFlavorProductUpgradeCode = ProjectFileReader.GetGuidFromXmlNode(node, XmlNodeNameProductUpgradeCode, Guid.Empty);
                    productFlavorProductDescription = ProjectFileReader.GetInnerText(node, XmlNodeNameProductDescription, String.Empty);
                    // A missing Version element yields new Version(), that is 0.0, rather than
                    // null.
                    productFlavorProductVersion = ProjectFileReader.GetVersionFromXmlNode(node, XmlNodeNameProductVersion, new Version());

                    try
                    {
                        // Any exception from the lookup is caught below so a project whose
                        // installer is absent still loads with a placeholder flavor.
                        _productFlavor = InstallerBuilderHelper.GetInstalledProductById(productFlavorId, productFlavorProductFlavorId);
                    }
                    catch
                    {
                        SerializationValidator.Message = InstallerMissingMessage;
                        // The dummy flavor is built from the values just read, so saving the
                        // project again keeps the product's identity.
                        _productFlavor = Internal.ProductFlavor.CreateDummyProductFlavor(productFlavorId, productName, productFlavorProductDescription, productFlavorProductVersion, productFlavorProductUpgradeCode, productFlavorProductFlavorId);
                    }
                    // Options and soft dependencies are read only when the validator reports no
                    // error, since matching soft dependencies needs the resolved flavor's list.
                    if (!SerializationValidator.IsContainsError)
                    {
                        // A missing UseSpecificVersion element reads as false.
                        _useSpecificVersion = ProjectFileReader.GetBoolean(node, UseSpecificVersionProperty, false);
                        foreach (var property in ProjectFileReader.GetStringDictionary(node, XmlNodeNameProperties + "/" + XmlNodeNameProperty, XmlNodeNameKeyAttribute, XmlNodeNameValueAttribute))
                        {
                            // Uses the indexer, so a key repeated in the XML keeps its last value
                            // instead of throwing.
                            PropertyTable[property.Key] = property.Value;
                        }

                        XmlNodeList softDependencyNodes = node.SelectNodes(XmlNodeNameRemoveSoftDependencyNodes);
                        foreach (XmlNode softDependencyNode in softDependencyNodes)
                        {
                            bool foundNode = false;
                            foreach (ISoftDependency dependency in ProductFlavor.SoftDependecies)
                            {
                                string dependencyKey = ProjectFileReader.GetInnerText(softDependencyNode, XmlNodeNameDependencyKey, String.Empty);
                                Guid corePartUpgradeCode = ProjectFileReader.GetGuidFromXmlNode(softDependencyNode, XmlNodeNameSoftDependencyCorePartUpgradeCode, Guid.Empty);
                                // A match needs the key equal ignoring case under the invariant
                                // culture and an equal CorePartUpgradeCode; a missing code reads
                                // as Guid.Empty and matches only a dependency with an empty code.
                                if (dependency.DependencyKey.Equals(dependencyKey, StringComparison.InvariantCultureIgnoreCase) && dependency.CorePartUpgradeCode == corePartUpgradeCode)
                                {
                                    foundNode = true;
                                    // Every matching dependency in the flavor's list is added, not
                                    // only the first, and each add goes through the null-check
                                    // handler.
                                    SoftDependenciesToRemove.Add(dependency);
                                }
                            }
                            // A stored soft dependency with no counterpart in the current flavor
                            // is dropped and only reported through the message.
                            if (foundNode == false)
                            {
                                SerializationValidator.Message = InstallerMissingMessage;
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure leaves whatever fields were already assigned and records the
                    // message instead of propagating.
                    SerializationValidator.Message = InstallerMissingMessage;
                }
            }
        }

        #region Write Xml Functions

        private void WriteProductFlavorToXml(XmlWriter writer, object sender, object propertyValue)
        {
            // Writes under the Product element, which the Product/... paths read back on load.
            ProjectFileWriter.WriteProductFlavorDetailsToXml(writer, XmlNodeNameProductFlavor, ProductFlavor);
        }

        void WritePropertyTableToXml(XmlWriter writer, object sender, object propertyValue)
        {
            // Emits Properties/Property elements with Key and Value attributes, the same layout
            // GetStringDictionary reads on load.
            ProjectFileWriter.WriteDictionaryToXml(writer,
                XmlNodeNameProperties,
                XmlNodeNameProperty,
                XmlNodeNameKeyAttribute,
                XmlNodeNameValueAttribute,
                PropertyTable);
        }

        /// <summary>
        /// Left empty so the Product property produces no output.
        /// </summary>
        void WriteProductToXml(XmlWriter writer, object sender, object propertyValue)
        {
            //We don't want to write the Product element in the xml, since we are writing the ProductFlavor element.
        }

        #endregion

        /// <summary>
        /// Write the object details to the xml
        /// </summary>
        /// <param name="writer">Represents the Xml</param>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // Selections whose flavor is not visible for deployment write nothing at all.
            if (writer != null && ProductFlavor.IsVisibleForDeployment)
            {
                // Each entry pairs one of this object's current property values with the callback
                // that writes it; the PropertyTable and SoftDependenciesToRemove getters create
                // their collections, so those keys are never null.
                Dictionary<object, WriteXmlForUnknownTypeCallBack> actionsTable = new Dictionary<object, WriteXmlForUnknownTypeCallBack>();
                actionsTable.Add(ProductFlavor, WriteProductFlavorToXml);
                actionsTable.Add(Product, WriteProductToXml);
                actionsTable.Add(PropertyTable, WritePropertyTableToXml);
                actionsTable.Add(SoftDependenciesToRemove, WriteSoftDependeciesToRemovePropertyToXml);
                // The root element name is the internal constant shared with other code in the
                // assembly.
                ProjectFileWriter.WriteObjectToXML(writer, XmlNodeNameProductSelection, GetType(), this, actionsTable);
            }
        }

        internal void WriteSoftDependeciesToRemovePropertyToXml(XmlWriter writer, object sender, object propertyValue)
        {
            if (writer != null)
            {
                // The wrapper element is written even when the list is empty.
                writer.WriteStartElement(XmlNodeNameSoftDependeciesToRemove);
                foreach (ISoftDependency dependency in SoftDependenciesToRemove)
                {

                    ProjectFileWriter.WriteStartElement(writer, XmlNodeNameDependency);
                    try
                    {
                        // If reading the dependency product's Id throws, an empty Id is written so
                        // the element stays complete.
                        ProjectFileWriter.WriteElementString(writer, XmlNodeNameId, dependency.DependencyProduct.Id);
                    }
                    catch
                    {
                        ProjectFileWriter.WriteElementString(writer, XmlNodeNameId, String.Empty);
                    }
                    ProjectFileWriter.WriteElementString(writer, XmlNodeNameName, dependency.Name);
                    // Of these fields, only CorePartUpgradeCode and DependencyKey are read back on
                    // load; the others are informational.
                    ProjectFileWriter.WriteElementString(writer, XmlNodeNameSoftDependencyCorePartUpgradeCode, Validator.GetGuidString(dependency.CorePartUpgradeCode));
                    ProjectFileWriter.WriteElementString(writer, XmlNodeNameDependencyKey, dependency.DependencyKey);
                    ProjectFileWriter.WriteElementString(writer, XmlNodeNameSoftDependencyDescription, dependency.Description);
                    ProjectFileWriter.WriteEndElement(writer);

                }
                // Closes the RemovedSoftDependencies element opened before the loop.
                ProjectFileWriter.WriteEndElement(writer);
            }
        }
    }
}
