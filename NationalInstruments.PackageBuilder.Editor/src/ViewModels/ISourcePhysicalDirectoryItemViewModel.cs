namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a directory in the physical (on-disk) view.
    /// </summary>
    public interface ISourcePhysicalDirectoryItemViewModel : ISourcePhysicalItemViewModel, ISourceDirectoryItemViewModel
    {
    }
}
