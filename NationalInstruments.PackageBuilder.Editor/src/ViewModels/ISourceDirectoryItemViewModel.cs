namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a directory in the source tree.
    /// </summary>
    public interface ISourceDirectoryItemViewModel : ISourceItemViewModel
    {
    }
}
