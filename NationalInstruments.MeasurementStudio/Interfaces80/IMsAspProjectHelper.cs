namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The project helper of web site and web application projects.
    /// </summary>
    public interface IMsAspProjectHelper : IMsProjectHelper
    {
    }
}
