namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Maps the logical names of the source root directories to physical paths.
    /// </summary>
    public interface ISourceRootDirectoryMapper
    {
    }
}
