/*
 * Declares two ways to open the product's help: a topic found by its F1 keyword, or the help as a
 * whole.
 */
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Opens the product's help.
    /// </summary>
    [Guid("2C8C78C1-8B64-4138-B612-653D42444C7F")]
    public interface IMsHelp
    {
        void DisplayTopicFromF1Keyword(string keyword);
        void Show();
    }
}
