namespace NationalInstruments.MeasurementStudio.Interfaces85
{
    /// <summary>
    /// The product, with the identifier of the licensed edition.
    /// </summary>
    public interface IMsProduct2 : Interfaces80.IMsProduct
    {
        string EditionInstalled { get; }
    }
}
