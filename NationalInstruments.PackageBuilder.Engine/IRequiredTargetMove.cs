namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A move of a target item that a plugin requires to honor a requested file move.
    /// </summary>
    public interface IRequiredTargetMove
    {
    }
}
