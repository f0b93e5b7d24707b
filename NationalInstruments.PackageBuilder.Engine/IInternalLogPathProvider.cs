namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Where the internal log is written.
    /// </summary>
    public interface IInternalLogPathProvider
    {
        string InternalLogFolderPath { get; }
    }
}
