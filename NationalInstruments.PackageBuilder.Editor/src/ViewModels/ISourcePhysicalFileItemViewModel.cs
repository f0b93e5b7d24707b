namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a file in the physical (on-disk) view.
    /// </summary>
    public interface ISourcePhysicalFileItemViewModel : ISourcePhysicalItemViewModel, ISourceFileItemViewModel
    {
    }
}
