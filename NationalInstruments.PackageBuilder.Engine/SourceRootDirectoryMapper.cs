namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The source root mapper handed to the plugins at Initialize; no caller maps a path through it.
    /// </summary>
    public class SourceRootDirectoryMapper : ISourceRootDirectoryMapper
    {
    }
}
