using System;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Project kinds a class library can be added to; a library can support several.
    /// </summary>
    [Flags]
    public enum SupportedProjectType
    {
        None = 0,
        DotNET = 0x1,
        ASP = 0x2
    }
}
