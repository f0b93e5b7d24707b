using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces85
{
    /// <summary>
    /// The product, with the identifier of the licensed edition.
    /// </summary>
    [Guid("11B05C16-BD5C-46A2-A921-8F7EBB769063")]
    public interface IMsProduct2 : Interfaces80.IMsProduct
    {
        string EditionInstalled { get; }
    }
}
