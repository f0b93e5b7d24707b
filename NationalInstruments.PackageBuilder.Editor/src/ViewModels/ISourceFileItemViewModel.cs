namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a file in the source tree.
    /// </summary>
    public interface ISourceFileItemViewModel : ISourceItemViewModel
    {
    }
}
