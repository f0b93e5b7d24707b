namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// What the product is and who installed it.
    /// </summary>
    public interface IMsProduct
    {
        string ProductName { get; }
        string PublicKey { get; }
        string PublicKeyToken { get; }
        string UserName { get; }
        string CompanyName { get; }
        string SerialNumber { get; }
        string Edition { get; }
        string Version { get; }
        bool Beta { get; }
    }
}
