// Stand-in for the test executive's adapter interop library (NationalInstruments.TestStand.Interop.AdapterAPI):
// only the enumerations the VI support code uses.
namespace NationalInstruments.TestStand.Interop.AdapterAPI
{
    /// <summary>
    /// How a step calls its code: a plain VI or a member of a class.
    /// </summary>
    public enum TellaVioCallTypes
    {
        TellaVioCallType_VI,
        TellaVioCallType_ClassMemberCall
    }
}
