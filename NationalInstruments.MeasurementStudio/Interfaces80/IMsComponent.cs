/*
 * Declares one installed component of the product.
 */
using System.Runtime.InteropServices;
using System;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// An installed component of the product.
    /// </summary>
    [Guid("0A45D07A-7860-45AA-905E-C9F5F22CE37D")]
    public interface IMsComponent
    {
        string Name { get; }
        /// <summary>
        /// Version is an IMsVersion rather than a string, and InstallDate stays a plain string.
        /// </summary>
        Guid Guid { get; }
        IMsVersion Version { get; }
        string Description { get; }
        string InstallDate { get; }
        string Path { get; }
    }
}
