using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The language of a project's code files.
    /// </summary>
    [Guid("3163F6FE-02B8-4FD2-8FEE-E6FC2A2A7020")]
    public interface IMsLanguage
    {
        /// <summary>
        /// The extension of the language's code files with its dot, for example ".cs".
        /// </summary>
        string DottedDefaultExtension { get; }

        /// <summary>
        /// The language's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Whether the name can name a class in the language.
        /// </summary>
        bool IsValidClassName(string name);
    }
}
