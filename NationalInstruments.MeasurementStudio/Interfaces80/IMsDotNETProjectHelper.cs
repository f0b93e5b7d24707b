namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The project helper of C# and Visual Basic projects.
    /// </summary>
    public interface IMsDotNETProjectHelper : IMsProjectHelper
    {
    }
}
