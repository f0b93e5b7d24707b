namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file or folder found by discovery, with the items it depends on.
    /// </summary>
    public interface ISourceItem
    {
        string Name { get; }

        string AbsolutePath { get; }

        void AddDependentItem(ISourceItem item);
    }
}
