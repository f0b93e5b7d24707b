using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Interfaces90
{
    /// <summary>
    /// A class library with the editions that license it.
    /// </summary>
    public interface IMsDotNETClassLibrary2 : IMsDotNETClassLibrary
    {
        LicensedEdition LicensedEditions { get; }
        LicensedEdition LowestLicensedEdition { get; }
        bool IsLicensedEdition(LicensedEdition edition);
    }
}
