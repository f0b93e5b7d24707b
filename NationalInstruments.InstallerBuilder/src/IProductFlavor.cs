using System.Collections.ObjectModel;
using NationalInstruments.InstallerBuilder.Internal;
namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Provides access to a set of read-only properties that describe a product flavor. A product flavor identifies a
    /// particular packaging of a product such as "debug," "demo," or "full development."
    /// </summary>
    public interface IProductFlavor
    {
        #region Properties
        /// <summary>
        /// Gets a description of the product. This property is helpful when you want to present users with a detailed 
        /// description of a product prior deployment of the distribution.
        /// </summary>
        string Description {get;}

        /// <summary>
        /// Gets the name of the product. This is the name that appears in the user interface of the installer.
        /// </summary>
        string DisplayName {get;}

        /// <summary>
        /// Gets the computer-readable identifier of the product flavor. This property is helpful when you want a unique
        /// identifier that is less verbose than <see cref="DisplayName"/>
        /// </summary>
        string Id {get;}

        /// <summary>
        /// Gets a value that indicates whether the product is visible during product selection/deselection. A
        /// <b>true</b> value indicates the product is visible; a <b>false</b> value indicates the product is visible
        /// only if it is required by products you directly select to include in the distribution.
        /// </summary>
        bool IsVisibleForDeployment {get;}

        /// <summary>
        /// Gets a value that indicates whether the .NET installer creation engine excludes the product from the
        /// Products.xml file.
        /// </summary>
        bool ExcludeFromRuntimeProductsList {get;}

        /// <summary>
        /// Gets the content of the product sizes in megabytes.
        /// </summary>
        uint MediaCostInMegaBytes {get;}

        /// <summary>
        /// Gets a value that indicates whether the product requires activation. A value of <b>true</b> indicates the
        /// product requires activation. A value of <b>false</b> indicates the product does not require activation.
        /// </summary>
        bool RequiresActivation {get;}

        /// <summary>
        /// Gets the <see cref="IProduct"/> object that represents the product that returns this object as its
        /// <see cref="IProduct.DefaultFlavor"/>.
        /// </summary>
        IProduct Product {get;}

        /// <summary>
        /// Gets the collection of objects, each of which define a hard dependency for the product flavor. A 
        /// <b>hard dependency</b> is a dependency that the distribution packages into the distribution, and the product
        /// flavor requires integration and consistency checks.
        /// </summary>
        ReadOnlyCollection<IProductFlavor> Dependecies {get;}

        /// <summary>
        /// Gets the collection of objects, each of which define a soft dependency for the product flavor. A
        /// <b>soft dependency</b> is a dependency that the distribution packages into the distribution, but runtime
        /// consistency checks and integration are optional.
        /// </summary>
        ReadOnlyCollection<ISoftDependency> SoftDependecies {get;}
        #endregion
    }
}
