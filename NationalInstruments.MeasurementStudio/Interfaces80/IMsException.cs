using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// An exception that carries what the user can do about it and how it is reported.
    /// </summary>
    [Guid("F1D00AC3-8FD6-4905-B3D3-7E307B68BCFB")]
    public interface IMsException
    {
        string Suggestion { get; }
        ErrorType ErrorType { get; }
    }
}
