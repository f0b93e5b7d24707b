using System;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Provides access to a set of read-only properties that describe a soft dependency. A soft dependency is any
    /// dependency that the distribution packages into the distribution, but run-time consistency checks are optional.
    /// </summary>
    public interface ISoftDependency
    {
        #region Properties
        /// <summary>
        ///  Gets an <see cref="IProductFlavor"/> object that represents the flavor that defines this soft
        ///  dependency.
        /// </summary>
        IProductFlavor Parent { get; }

        /// <summary>
        /// Gets an <see cref="IProduct"/> object that represents the product on which the soft dependency depends.
        /// </summary>
        IProduct DependencyProduct { get; }

        /// <summary>
        /// Gets a description of the software dependency.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the computer-readable identifier for the soft dependency.
        /// </summary>
        string DependencyKey { get; }

        /// <summary>
        /// Gets the upgrade code of the logical product.
        /// </summary>
        Guid CorePartUpgradeCode { get; }

        /// <summary>
        /// Gets the computer-readable name of the product flavor defining the soft dependency.
        /// </summary>
        string Name { get; }
        #endregion
    }
}
