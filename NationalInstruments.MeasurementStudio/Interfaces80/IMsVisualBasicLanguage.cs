namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The Visual Basic language service.
    /// </summary>
    public interface IMsVisualBasicLanguage : IMsLanguage
    {
    }
}
