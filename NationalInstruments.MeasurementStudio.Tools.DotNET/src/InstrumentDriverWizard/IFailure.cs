/*
 * Declares a failure as description and severity text; Wizard forwards both into its error log.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Summary description for IFailure.
    /// </summary>
    internal interface IFailure
    {
        string Description
        {
            get;
        }
        string SeverityLevel
        {
            get;
        }
    }
}
