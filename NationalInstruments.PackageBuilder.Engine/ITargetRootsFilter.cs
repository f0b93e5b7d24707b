namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A filter of target root directories, for a collection view.
    /// </summary>
    public interface ITargetRootsFilter
    {
        bool Filter(object item);
    }
}
