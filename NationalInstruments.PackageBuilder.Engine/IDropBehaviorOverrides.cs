namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Paths where the default drop rules are overridden.
    /// </summary>
    public interface IDropBehaviorOverrides
    {
        bool AllowDrop(string path);
    }
}
