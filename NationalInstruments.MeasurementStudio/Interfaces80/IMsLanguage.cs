namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The language of a project's code files.
    /// </summary>
    public interface IMsLanguage
    {
        /// <summary>
        /// The extension of the language's code files with its dot, for example ".cs".
        /// </summary>
        string DottedDefaultExtension { get; }
    }
}
