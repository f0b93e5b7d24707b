/*
 * Declares read-only facts about the product and about the licence holder who installed it.
 */
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// What the product is and who installed it.
    /// </summary>
    [Guid("BE83BDAA-10ED-4F95-9FFD-851C0DE7869D")]
    public interface IMsProduct
    {
        string ProductName { get; }
        string PublicKey { get; }
        /// <summary>
        /// Both the key and its token are strings, not byte arrays.
        /// </summary>
        string PublicKeyToken { get; }
        string UserName { get; }
        string CompanyName { get; }
        string SerialNumber { get; }
        string Edition { get; }
        string Version { get; }
        /// <summary>
        /// Beta is a plain flag, apart from the Edition string.
        /// </summary>
        bool Beta { get; }
    }
}
