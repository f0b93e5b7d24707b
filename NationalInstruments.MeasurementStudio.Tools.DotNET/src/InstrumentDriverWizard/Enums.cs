/*
 * Declares wizard enumerations; ControlType and RingType number their members from 1, so a
 * zero-initialized value of either matches no named member.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal enum ParameterDirection
    {
        In, Out
    }

    internal enum ControlType
    {
        Input = 1,
        Output = 2,
        Ring = 3,
        Binary = 4,
        Slide = 5,
        ReturnValue = 6,
        Global = 7,
        Message = 8
    }

    internal enum RingType
    {
        Assoc = 1,
        Int = 2,
        Real = 3
    }
}
