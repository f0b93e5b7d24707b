/*
 * Holds wizard constants: the help keyword for the driver step window and a maximum length of 256.
 */
using NationalInstruments.MeasurementStudio;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal static class Config
    {
        public const string InstrumentDriverStepWindowKeyWord = "FInstrumentDriverWizard";
        public const  int MaxLength = 256;
    }
}
