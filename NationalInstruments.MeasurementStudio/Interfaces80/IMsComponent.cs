using System;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// An installed component of the product.
    /// </summary>
    public interface IMsComponent
    {
        string Name { get; }
        Guid Guid { get; }
        IMsVersion Version { get; }
        string Description { get; }
        string InstallDate { get; }
        string Path { get; }
    }
}
