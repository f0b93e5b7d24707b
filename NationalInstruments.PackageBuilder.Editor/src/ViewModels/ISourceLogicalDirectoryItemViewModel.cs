namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a directory in the logical (dependency) view.
    /// </summary>
    public interface ISourceLogicalDirectoryItemViewModel : ISourceLogicalItemViewModel, ISourceDirectoryItemViewModel
    {
    }
}
