using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The installed components of the product.
    /// </summary>
    [Guid("7513B4FF-FA60-4ED8-B7C6-2E99FF23A21A")]
    public interface IMsInstall
    {
        IMsComponent GetComponent(Guid component);
        List<IMsComponent> Components { get; }
    }
}
