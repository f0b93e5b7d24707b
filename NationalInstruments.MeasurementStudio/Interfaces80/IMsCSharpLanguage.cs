using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The C# language service.
    /// </summary>
    [Guid("A86237D6-A162-424D-8557-708378541AAA")]
    public interface IMsCSharpLanguage : IMsLanguage
    {
    }
}
