/*
 * Declares a delegate type that maps one string to another.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal delegate string TransformString(string s);
}
