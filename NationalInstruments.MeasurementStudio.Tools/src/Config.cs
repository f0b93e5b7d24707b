/*
 * Holds one shared constant: an alternative address for the support forum.
 */
namespace NationalInstruments.MeasurementStudio.Tools
{
    internal static class Config
    {
        public const string NiSupportAltUrlConst = "https://forums.vendor.example";
    }
}
