namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a file in the logical (dependency) view.
    /// </summary>
    public interface ISourceLogicalFileItemViewModel : ISourceLogicalItemViewModel, ISourceFileItemViewModel
    {
    }
}
