using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Interfaces86
{
    /// <summary>
    /// The project helper for Visual C++ projects.
    /// </summary>
    public interface IMsVCProjectHelper2008 : IMsProjectHelper
    {
    }
}
