namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The kinds of project the project helpers tell apart. Several names are kept for one kind
    /// because the helpers of different versions used them.
    /// </summary>
    public enum ProjectType
    {
        None = 0,
        Undefined,
        Unknown,
        UnknownProject,
        NotSupported,
        CSharp,
        VisualBasic,
        Vb,
        Json,
        Rpn,
        DotNET,
        DotNETLicenseEnabledProject,
        CppCliLicenseEnabledProject,
        ASP,
        ASPDotNET,
        AspProject,
        Website,
        WebApplicationProject
    }
}
