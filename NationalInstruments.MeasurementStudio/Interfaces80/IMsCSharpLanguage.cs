namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The C# language service.
    /// </summary>
    public interface IMsCSharpLanguage : IMsLanguage
    {
    }
}
