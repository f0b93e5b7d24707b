using System;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The installed components of the product.
    /// </summary>
    public interface IMsInstall
    {
        IMsComponent GetComponent(Guid component);
        List<IMsComponent> Components { get; }
    }
}
