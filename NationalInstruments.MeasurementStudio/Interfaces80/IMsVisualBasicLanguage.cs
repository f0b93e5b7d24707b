using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The Visual Basic language service.
    /// </summary>
    [Guid("E155A08D-97EB-4864-AA76-152A21E31B07")]
    public interface IMsVisualBasicLanguage : IMsLanguage
    {
    }
}
