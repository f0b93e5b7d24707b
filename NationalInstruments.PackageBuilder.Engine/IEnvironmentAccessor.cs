namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Facts about the running process and machine.
    /// </summary>
    public interface IEnvironmentAccessor
    {
        bool Is64BitProcess { get; }
    }
}
