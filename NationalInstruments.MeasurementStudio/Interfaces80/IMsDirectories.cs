namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The folders of the product and of its host.
    /// </summary>
    public interface IMsDirectories
    {
        string InstallationDirectory { get; }
        string CommonDirectory { get; }
        string VisualStudioEnvironmentDirectory { get; }
        string VisualStudioProductDirectory { get; }
        string ApplicationData { get; }
    }
}
