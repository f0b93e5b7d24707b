// Stand-in for the test executive's adapter interop library (NationalInstruments.TestStand.Interop.AdapterAPI):
// only the enumerations the VI support code uses.
namespace NationalInstruments.TestStand.Interop.AdapterAPI
{
    /// <summary>
    /// The kind of VI a code file is. The support code only carries the value.
    /// </summary>
    public enum TellaVioVITypes
    {
    }
}
