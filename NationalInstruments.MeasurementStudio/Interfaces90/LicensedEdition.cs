using System;

namespace NationalInstruments.MeasurementStudio.Interfaces90
{
    /// <summary>
    /// Editions a licence can grant and a class library can need; a set of them is a combination.
    /// Unlicensed, no flag at all, is what the licence manager reports when nothing is granted.
    /// </summary>
    [Flags]
    public enum LicensedEdition
    {
        Unlicensed = 0,
        Base = 0x1,
        Standard = 0x2,
        Professional = 0x4,
        Enterprise = 0x8,
        Application = 0x10,
        Development = 0x20,
        Full = 0x40,
        Interactive = 0x80,
        Evaluation = 0x100,
        Trial = 0x200,
        Paid = 0x400,
        Beta = 0x800,
        NextRelease = 0x1000,
        OemProtect = 0x2000
    }
}
