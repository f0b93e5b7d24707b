using System.Runtime.InteropServices;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Interfaces90
{
    /// <summary>
    /// A class library with the editions that license it.
    /// </summary>
    [Guid("1A21EFEB-390B-4BA9-90BB-D462F631790A")]
    public interface IMsDotNETClassLibrary2 : IMsDotNETClassLibrary
    {
        LicensedEdition LicensedEditions { get; }
        LicensedEdition LowestLicensedEdition { get; }
        bool IsLicensedEdition(LicensedEdition edition);
    }
}
