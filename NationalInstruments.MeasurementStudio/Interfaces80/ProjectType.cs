namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The kinds of project the project helpers tell apart.
    /// </summary>
    public enum ProjectType
    {
        UnknownProject = 0,
        CSharp,
        VisualBasic,
        Json,
        Rpn,
        ASPDotNET,
        WebApplicationProject,
        CppCliLicenseEnabledProject
    }
}
