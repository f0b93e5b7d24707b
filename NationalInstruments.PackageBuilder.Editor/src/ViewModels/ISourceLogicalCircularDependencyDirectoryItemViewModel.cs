namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a directory in the logical view that would close a dependency cycle; it has no children.
    /// </summary>
    public interface ISourceLogicalCircularDependencyDirectoryItemViewModel : ISourceLogicalItemViewModel
    {
    }
}
