using System;
using System.Diagnostics.CodeAnalysis;
using NationalInstruments.Mdf;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Defines methods that you can use to update a soft dependency object.
    /// </summary>
    internal interface ISoftDependencyInternal : ISoftDependency
    {
        /// <summary>
        /// Gets the version of the target product required by the soft dependency.
        /// </summary>
        Version Version { get; }
    }
}
