/*
 * Pairs a character code string with its decimal code string.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal struct HtmlReplacementCode
    {
        public string characterCode;
        public string decimalCode;
    }
}
